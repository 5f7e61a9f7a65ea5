/*
 * Forwards three steal-sequence calls to the assigned StealIslandUiView, adding an On prefix to
 * two.
 */
using UnityEngine;

public class StealAnim : MonoBehaviour {

	public StealIslandUiView 	Obj;
	
	public void StealComplete()
	{
		Obj.OnStealComplete();
	}
	
	public void StealFinish()
	{
		Obj.OnStealFinish();
	}
	
	public void StealIntroComplete()
	{
		Obj.StealIntroComplete();
	}
}
