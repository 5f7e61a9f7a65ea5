/*
 * Forwards a mouse press on this object's collider to GachaControler.GetRewardGacha.
 */
using UnityEngine;

public class ButtonGachaView : MonoBehaviour
{
	public GachaControler GachaControler;

	void OnMouseDown()
	{
		this.GachaControler.GetRewardGacha();
	}
}
