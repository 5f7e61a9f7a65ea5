/*
 * Floating number popup that plays its animation and shows damage as "-N" or experience as "+N
 * Exp". A zero value destroys it at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class vDamageShootBoss : MonoBehaviour
{
	public Text LabelDam;
	public Animation Anim;

	public void SetDam(int Dam) {
		if (Dam == 0) {
			OnDestroy ();
			return;
		}
		Anim.Play ();
		LabelDam.text = "-" + Dam;
	}

	public void SetExp(int Exp) {
		if (Exp == 0) {
			OnDestroy ();
			return;
		}
		Anim.Play ();
		LabelDam.text = "+" + Exp + " Exp";
	}

	public void OnDestroy() {
		Destroy (this.gameObject);
	}
}
