/*
 * Forwards a single shield-activation completion call to the assigned BaseInfoView.
 */
using UnityEngine;

public class ShieldAnim : MonoBehaviour {

	public BaseInfoView		InfoObj;
	
	public void AnimActiveShieldComplete()
	{
		InfoObj.AnimActiveShieldComplete();
	}
}
