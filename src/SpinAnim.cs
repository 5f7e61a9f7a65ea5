/*
 * Notifies the parent object by SendMessage; a parentless object throws here.
 */
using UnityEngine;

public class SpinAnim : MonoBehaviour {
	public void OnComplete()
	{
		gameObject.transform.parent.SendMessage("OnEffectConplete");
	}
}
