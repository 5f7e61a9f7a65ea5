/*
 * Keeps one background-music object alive across scene loads and destroys any later copy. It
 * switches between a default track and a boss track, and it can pause the default track for a set
 * number of seconds.
 */
using UnityEngine;
using System.Collections;

public class BackgroundSoundController : MonoBehaviour {

	[HideInInspector]
	public static BackgroundSoundController instance = null;
	
	
	public AudioSource Background;
	public AudioSource BackgroundHunterBoss;
	void Awake()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (this.gameObject);
		} else {
			Destroy (this.gameObject);
		}

		Background.volume = GameConfig.VolumeSoundBackground;
		BackgroundHunterBoss.volume = GameConfig.VolumeSoundBackground;
	}
	
	private float _pauseTime;
	public float MaxVolumn =0.35f;
	public void PauseMe(float pauseTime)
	{
		_pauseTime = pauseTime;
		
		// Stopping by name first cancels any pause still waiting, so a second call restarts the
		// timer instead of running two resumes.
		StopCoroutine("StartPause");
		StartCoroutine("StartPause");
	}


	IEnumerator StartPause() {
		Background.Pause();
		// After the wait, the default track resumes even if the boss track was started during the
		// pause.
		yield return new WaitForSeconds(_pauseTime);	
		Background.Play();
	}


	public void DestroyMe()
	{ 
		Destroy (this.gameObject);
	}

	public void PlayBackgroundHunterBoss(){
		Background.Stop ();
		BackgroundHunterBoss.Play ();
	}
	public void PlayBackgroundDefault(){
		Background.Play ();
		BackgroundHunterBoss.Stop ();
	}
}
