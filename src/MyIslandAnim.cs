/*
 * Passes three island-transition completion calls to the assigned HomeView and plays the
 * island-completed sound.
 */
using UnityEngine;

public class MyIslandAnim : MonoBehaviour {

	public HomeView	AnimListener;
	
	public void OnAnimNextIslandPart1Complete()
	{
		AnimListener.OnAnimNextIslandPart1Complete();
	}
	
	public void OnAnimNextIslandPart2Complete()
	{
		AnimListener.OnAnimNextIslandPart2Complete();
	}
	
	public void OnAnimNextIslandPart3Complete()
	{
		AnimListener.OnAnimNextIslandPart3Complete();
	}
	
	public void PlaySoundCongratulation()
	{
		// Background sound is paused, with 5, before the completion sound starts.
		BackgroundSoundController.instance.PauseMe(5);
		SoundFxController.Api.PlayIslandCompleted();
	}
}
