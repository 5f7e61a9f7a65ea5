using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sliding panel listing the players who attacked me (GET_ENEMY). Choosing one requests an attack
/// change (GATTACK, list source 2) and closes the panel.
/// </summary>
public class RevengeListView : MonoBehaviour
{
    public Transform Holder;
    public RectTransform MySelfTransform;
    private Action _onChangeAttack;
    private List<GameObject> _itemList = new List<GameObject>();

    /// <summary>
    /// The list is requested only while it is not loaded; ClearRevenge makes the next opening load
    /// it again.
    /// </summary>
    public void Init(Action onChangeAttack)
    {
        gameObject.SetActive(true);
        _onChangeAttack -= onChangeAttack;
        _onChangeAttack += onChangeAttack;
        if (GameModel.Api.Me.RevengeList == null)
        {
            GameService.Api.RequestRevengeList(OnGetRevengeComplete);
        }
        Show();
    }

    /// <summary>
    /// After an attack the list is stale: its rows go and the next opening asks the server again.
    /// </summary>
    public void ClearRevenge()
    {
        for (int i = 0; i < _itemList.Count; i++)
        {
            Destroy(_itemList[i]);
        }
        _itemList.Clear();
        GameModel.Api.Me.RevengeList = null;
    }

    private void OnGetRevengeComplete(object[] val)
    {
        foreach (var pair in GameModel.Api.Me.RevengeList)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("General/Item_Friend"));
            var item = go.GetComponent<ItemFriendView>();
            go.transform.SetParent(Holder);
            go.transform.localScale = Vector3.one;
            item.Init(pair.Value, ElementOnclick, false);
            _itemList.Add(go);
        }
    }

    private void ElementOnclick(ItemFriendView val)
    {
        if (!GameController.Api.IsReady)
        {
            return;
        }
        GameService.Api.RequestChangeAttack(val.Data.PlayerId, OnChangeAttackComplete, 2);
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
        LeanTween.value(gameObject, OnUpdatePos, MySelfTransform.anchoredPosition.y, -1600, 1).setEase(LeanTweenType.easeOutExpo);
    }

    private void Hide()
    {
        LeanTween.value(gameObject, OnUpdatePos, MySelfTransform.anchoredPosition.y, 0, 1).setEase(LeanTweenType.easeOutExpo);
    }

    private void OnUpdatePos(float val)
    {
        MySelfTransform.anchoredPosition = new Vector2(0, val);
    }
}
