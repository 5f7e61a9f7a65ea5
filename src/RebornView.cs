/*
 * Slides a panel vertically with LeanTween. Show tweens its anchored y to ShowPos. Hide, wired to
 * the close button, tweens it to ClosePos, then calls HandleRebornComplete and destroys the parent
 * object. Each tween starts from the current y, so a call made mid-slide continues from where the
 * panel is.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class RebornView : MonoBehaviour
{

	private const int ShowPos = 1588;
	private const int ClosePos = -200;
	private const float TimeTween = 0.5f;
	public Button ButtonClose;
	public Action HandleRebornComplete;

	private RectTransform _mySelfTransform;

	public void Awake ()
	{
		ButtonClose.onClick.AddListener (Hide);
		ButtonClose.interactable = false;
		_mySelfTransform = GetComponent<RectTransform> ();
	}

	public void Show ()
	{
		LeanTween.value (gameObject, OnUpdatePos, _mySelfTransform.anchoredPosition.y, ShowPos, TimeTween)
		         .setEase (LeanTweenType.easeOutExpo)
		         .setOnComplete (ShowComplete);
	}

	private void Hide ()
	{
		LeanTween.value (gameObject, OnUpdatePos, _mySelfTransform.anchoredPosition.y, ClosePos, TimeTween)
		         .setEase (LeanTweenType.easeOutExpo)
		         .setOnComplete (HideComplete);
	}

	private void OnUpdatePos (float val)
	{
		// x is forced to 0 on every step, so only the vertical position is animated.
		_mySelfTransform.anchoredPosition = new Vector2 (0f, val);
	}

	private void ShowComplete ()
	{
	}

	private void HideComplete ()
	{
        // This is invoked without a null check, so it must be assigned before the close tween
        // ends.
        HandleRebornComplete();
		Destroy (transform.parent.gameObject);
	}
}
