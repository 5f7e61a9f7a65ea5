/*
 * Slides in a panel of nearby players and lets the user pick one to switch the attack target to.
 * Init clears the previous entries, registers the caller's callback, slides the panel in and asks
 * for the device location. The location result (or zeros when it fails) goes into a neighbour
 * request, and each returned entry becomes an Item_Friend element. A successful change-attack
 * request runs the registered callback and slides the panel out.
 */
using System.Collections.Generic;
using UnityEngine;

public class NeighborListView : MonoBehaviour
{
    public Transform Holder;
    public RectTransform MySelfTransform;
    private System.Action _onChangeAttack;
    public Transform Loading;
    private List<GameObject> _itemList;

    /// <summary>
    /// Removing before adding keeps the same delegate from being registered twice when Init runs
    /// again with it. A different delegate is added alongside earlier ones.
    /// </summary>
    public void Init(System.Action onChangeAttack)
    {
        if (_itemList == null) _itemList = new List<GameObject>();
        for (int i = 0; i < _itemList.Count; i++)
        {
            Destroy(_itemList[i]);
        }
        _itemList.Clear();
        gameObject.SetActive(true);

        _onChangeAttack -= onChangeAttack;
        _onChangeAttack += onChangeAttack;
        Show();
        WebService.Api.GetLocation(OnLocation);
    }

    /// <summary>
    /// On failure a message box appears, yet the neighbour request still goes out, with longitude
    /// and latitude both 0.
    /// </summary>
    private void OnLocation(bool status)
    {
        Loading.gameObject.SetActive(false);
        if (status == false)
        {
            GameController.Api.ShowMessageBox("ID_KIEM_TRA_DINH_VI");
        }
        float lng = (status == true) ? UnityEngine.Input.location.lastData.longitude : 0;
        float lat = (status == true) ? UnityEngine.Input.location.lastData.latitude : 0;
        GameService.Api.RequestGetNeighbor(OnGetNeighborComplete, lng, lat);
    }

    /// <summary>
    /// Expects the first response element to be a dictionary whose "list_near_by" entry is a list
    /// of per-player dictionaries. The elements created here are added to _itemList, so the next
    /// Init destroys them.
    /// </summary>
    private void OnGetNeighborComplete(object[] val)
    {
        Dictionary<string, object> dic = (Dictionary<string, object>)val[0];
        List<object> list = Utils.Get<List<object>>(dic, "list_near_by");
        foreach (Dictionary<string, object> d in list)
        {
            EnemyData data = new EnemyData(d);
            GameObject go = Instantiate(Resources.Load<GameObject>("General/Item_Friend"));
            ItemFriendView item = go.GetComponent<ItemFriendView>();
            go.transform.SetParent(Holder);
            go.transform.localScale = Vector3.one;
            item.Init(data, ElementOnclick, false);
            _itemList.Add(go);
        }
    }

    private void ElementOnclick(ItemFriendView val)
    {
        if (GameController.Api.IsReady == false)
        {
            return;
        }
        // The third argument is passed as the fixed value 3.
        GameService.Api.RequestChangeAttack(val.Data.PlayerId, OnChangeAttackComplete, 3);
    }

    public void CloseOnclick()
    {
        Hide();
    }

    /// <summary>
    /// The callback runs before the slide-out starts, and only when at least one is registered.
    /// </summary>
    private void OnChangeAttackComplete(object[] val)
    {
        if (_onChangeAttack != null)
        {
            _onChangeAttack();
        }
        Hide();
    }

    /// <summary>
    /// Show slides to y -1600 and Hide slides back to 0, each over 1 s. Both start from the current
    /// position, so reversing mid-slide continues from where the panel is; each cancels the other's
    /// slide first.
    /// </summary>
    private void Show()
    {
        Loading.gameObject.SetActive(true);
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, OnUpdatePos, MySelfTransform.anchoredPosition.y, -1600f, 1.0f).setEase(LeanTweenType.easeOutExpo);
    }

    private void Hide()
    {
        Loading.gameObject.SetActive(false);
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, OnUpdatePos, MySelfTransform.anchoredPosition.y, 0f, 1.0f).setEase(LeanTweenType.easeOutExpo);
    }

    /// <summary>
    /// The x coordinate is forced to 0 on every tween step.
    /// </summary>
    private void OnUpdatePos(float val)
    {
        MySelfTransform.anchoredPosition = new Vector2(0, val);
    }
}
