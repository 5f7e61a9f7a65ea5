/*
 * Forwards presses on this object's collider to the shield controller.
 */
using UnityEngine;

public class ShieldView : MonoBehaviour
{
	public ShieldControler ShieldControler;

	private void OnMouseDown()
	{
		ShieldControler.OnClickOnShield ();
	}
}
