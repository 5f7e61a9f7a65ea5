/*
 * Runs the news panel: it loads the news list or reuses it, stacks one Item_News element per
 * entry, marks entries read and slides the panel in from far above the screen. While the panel is
 * open it keeps GameController.IsReady false. Closing the panel restores IsReady when the
 * slide-out ends. News that arrives later through GameModel.OnNewsUpdate is appended as a new
 * element. A running tutorial forces the panel to hide.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewsView : MonoBehaviour
{
    private const float NewsItemHeight = 200;
    private const float NewsItemStartY = 20;

    public RectTransform Holder;
    public RectTransform MySelfTransform;
    private List<ItemNewsView> _listData;

    /// <summary>
    /// Three cases. With no news loaded yet, the list is requested and elements are built in
    /// OnGetNewsComplete. With news loaded but no elements built, elements are built directly from
    /// GameModel.Api.News. Otherwise the existing elements are only refreshed. Holder is reset to
    /// the top each time.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(true);
        if (GameModel.Api.News == null)
        {
            _listData = new List<ItemNewsView>();
            GameService.Api.RequestGetNews(OnGetNewsComplete);
            GameModel.Api.OnNewsUpdate -= OnNewsUpdate;
            GameModel.Api.OnNewsUpdate += OnNewsUpdate;
        }
        else if (_listData == null)
        {
            _listData = new List<ItemNewsView>();
            OnGetNewsComplete(null);
            GameModel.Api.OnNewsUpdate += OnNewsUpdate;
        }
        else
        {
            for (int i = 0; i < _listData.Count; i++)
            {
                _listData[i].Refresh();
            }
        }
        Show();

        Holder.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// Ignored until both the news list and the element list exist. The new item counts as read
    /// only while the current UI action is ShowNews.
    /// </summary>
    private void OnNewsUpdate(NewsInfo val)
    {
        if(GameModel.Api.News == null || _listData == null){
            return;
        }
        InitElement(val);
        
        if (GameController.Api.GetUiAction() == UiActionName.ShowNews)
        {
            val.IsRead = true;
        }
    }

    /// <summary>
    /// The response data is not read; elements are built from GameModel.Api.News, so the model must
    /// already hold the list.
    /// </summary>
    private void OnGetNewsComplete(object[] val)
    {
        for (int i = 0; i < GameModel.Api.News.Count; i++)
        {
            InitElement(GameModel.Api.News[i]);
            GameModel.Api.News[i].IsRead = true;
        }
        GameModel.Api.NotifyNotifyChange();
    }

    /// <summary>
    /// Lays elements out from the top: the item at index i sits 20 + 200·i units down. Three items
    /// give offsets 20, 220 and 420 and a Holder height of 620.
    /// </summary>
    private void InitView()
    {
        float total = NewsItemStartY;
        float y = NewsItemStartY;
        for (int i = 0; i < GameModel.Api.News.Count; i++)
        {
            InitElement(GameModel.Api.News[i], y);

            y += NewsItemHeight;
            total += NewsItemHeight;
        }

        Holder.sizeDelta = new Vector2(Holder.sizeDelta.x, total);
    }

    private void InitElement(NewsInfo data, float posY)
    {
        var go = Instantiate(Resources.Load<GameObject>("General/Item_News"));
        ItemNewsView item = go.GetComponent<ItemNewsView>();
        go.transform.SetParent(Holder);
        go.transform.localScale = Vector3.one;

        RectTransform rectTransform = item.GetComponent<RectTransform>();
        rectTransform.offsetMin = new Vector2(30, 0);
        // The negative y of offsetMax places the element's top posY units below the Holder's top.
        rectTransform.offsetMax = new Vector2(30, posY * -1);
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, NewsItemHeight);

        item.Init(data);
    }

    /// <summary>
    /// Runs every frame, so a tutorial starting while the panel is active triggers Hide repeatedly.
    /// While the panel is active, any IsReady set to true elsewhere is reset to false.
    /// </summary>
    public void Update()
    {
        if(GameController.Api.isTutorialRunning == true){
            this.Hide();
            return;
        }

        if (gameObject.activeSelf == true && GameController.Api.IsReady == true)
        {
            GameController.Api.IsReady = false;
        }
    }

    /// <summary>
    /// Appends without setting a position and records the element for later Refresh calls.
    /// </summary>
    private void InitElement(NewsInfo data)
    {
        var go = Instantiate(Resources.Load<GameObject>("General/Item_News"));
        ItemNewsView item = go.GetComponent<ItemNewsView>();
        go.transform.SetParent(Holder);
        go.transform.localScale = Vector3.one;

        item.Init(data);
        _listData.Add(item);
    }

    public void CloseOnclick()
    {
        GameController.Api.SetUiAction(UiActionName.CloseNews);
        Hide();
    }

    private void Show()
    {
        if(GameController.Api.isTutorialRunning == true){
            this.Hide();
            return;
        }

        if (GameModel.Api.News != null)
        {
            for (int i = 0; i < GameModel.Api.News.Count; i++)
            {
                GameModel.Api.News[i].IsRead = true;
            }
            GameModel.Api.NotifyNotifyChange();
        }
        // The slide starts at four screen heights, well above the visible area, and eases to 0
        // over 1 s.
        LeanTween.value(gameObject, OnUpdatePos, Screen.height * 4, 0, 1.0f).setEase(LeanTweenType.easeOutExpo);
    }

    /// <summary>
    /// During the slide-out, IsReady is true unless QuestTrialVip equals 2. onHideComplete sets it
    /// to true at the end regardless.
    /// </summary>
    private void Hide()
    {
        GameController.Api.IsReady = (GameModel.Api.Me.QuestTrialVip != 2);
        LeanTween.value(gameObject, OnUpdatePos, MySelfTransform.anchoredPosition.y, Screen.height * 4, 1.0f).setEase(LeanTweenType.easeOutExpo).setOnComplete(onHideComplete);
    }

    private void onHideComplete()
    {
        this.gameObject.SetActive(false);
        GameController.Api.IsReady = true;
    }
    
    /// <summary>
    /// Deactivates immediately with no tween, and IsReady is left as it is.
    /// </summary>
    public void ForceHide()
    {
        gameObject.SetActive(false);
    }

    private void OnUpdatePos(float val)
    {
        MySelfTransform.anchoredPosition = new Vector2(0, val);
    }
}
