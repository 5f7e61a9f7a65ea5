/*
 * Spins the object about its vertical axis while the mouse drags it, lowering the yaw xDeg by
 * horizontal mouse movement times speed and friction.
 */
using UnityEngine;

public class DragMinion : MonoBehaviour 
{
	public float yDeg;
	public Quaternion fromRotation;
	public Quaternion toRotation;
	public int speed = 12;
	public float friction = 0.5f;
	public float lerpSpeed = 1.5f;

	public float xDeg = 180f;

	void Start () 
	{
		
	}

	void OnMouseDrag()
	{
		xDeg -= Input.GetAxis ("Mouse X")*speed*friction;
		fromRotation = transform.rotation;
		toRotation = Quaternion.Euler (transform.rotation.eulerAngles.x, xDeg, transform.rotation.eulerAngles.z);
		// A Lerp weight of 1 returns toRotation, so the yaw is set at once.
		transform.rotation = Quaternion.Lerp (fromRotation, toRotation, 1);
	}
}
