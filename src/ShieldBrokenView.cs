/*
 * Plays the shield-break particles, then destroys its own object 2 seconds later.
 */
using UnityEngine;

public class ShieldBrokenView : MonoBehaviour 
{
	public ParticleSystem ShieldBroken;

	public void  Play () {
		ShieldBroken.Play ();
		Invoke ("Stop", 2f);
	}

	public void Stop() {
		Destroy (this.gameObject);
	}
}
