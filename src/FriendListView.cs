using System;
using UnityEngine;

public class FriendListView : MonoBehaviour
{
	public Transform Holder;
	public RectTransform MySelfTransform;
	private Action _onChangeAttack;

	public void Init(Action onChangeAttack)
	{
		gameObject.SetActive(true);
		// The request happens only while the friend list is unloaded; the callback is registered on
		// every call. The -= before += keeps the same delegate from being subscribed twice.
		_onChangeAttack-= onChangeAttack;
		_onChangeAttack+=onChangeAttack;
		if (GameModel.Api.Me.FriendList == null)
		{
			GameService.Api.RequestGetFriend(OnGetFriendComplete);
		}
		Show();
	}

	private void OnGetFriendComplete(object[] val)
	{
		InitView();
	}

	private void InitView()
	{
		foreach (var pair in GameModel.Api.Me.FriendList)
		{
			GameObject go = Instantiate(Resources.Load<GameObject>("General/Item_Friend"));
			var item = go.GetComponent<ItemFriendView>();
			// SetParent keeps world scale by default, so the local scale is reset to 1.
			go.transform.SetParent(Holder);
			go.transform.localScale = Vector3.one;
			item.Init(pair.Value, ElementOnclick, false);
		}
	}

	private void ElementOnclick(ItemFriendView val)
	{
		// Clicks are ignored until the game controller reports ready.
		if (!GameController.Api.IsReady)
		{
			return;
		}
		GameService.Api.RequestChangeAttack(val.Data.PlayerId,OnChangeAttackComplete,1);
	}

	public void CloseOnclick()
	{
		Hide();
	}

	private void OnChangeAttackComplete(object[] val)
	{
		if (_onChangeAttack != null)
		{
			_onChangeAttack();
		}
		Hide();
	}

	private void Show()
	{
		// Slides the panel to y = -1600 over 1s; Hide slides it back to 0. Each cancels the other's
		// slide first.
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, OnUpdatePos, MySelfTransform.anchoredPosition.y, -1600, 1).setEase(LeanTweenType.easeOutExpo);
	}
	private void Hide()
	{
		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, OnUpdatePos,  MySelfTransform.anchoredPosition.y,0, 1).setEase(LeanTweenType.easeOutExpo);
	}

	private void OnUpdatePos(float val)
	{
		MySelfTransform.anchoredPosition = new Vector2(0, val);
	}
}
