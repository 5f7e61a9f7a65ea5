/*
 * Sends two completion messages to ListenerObj by SendMessage, with OnFinish sending OnShowFinish,
 * and plays card-sorting and card-rotating sounds.
 */
using UnityEngine;

public class CardAnim : MonoBehaviour {

	public GameObject	ListenerObj;
	
	public void OnShowComplete()
	{
		ListenerObj.SendMessage("OnShowComplete");
	}

	public void OnFinish()
	{
		ListenerObj.SendMessage("OnShowFinish");
	}
	
	public void PlaySoundSortCards()
	{
		SoundFxController.Api.PlaySortCards();
	}
	
	public void playSoundRotateCards()
	{
		SoundFxController.Api.PlayRotateCards();
	}
}
