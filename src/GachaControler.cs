/*
 * Runs a gacha panel in three modes: a normal gacha, a VIP gacha and a ticket spin wheel. Each
 * Open method runs only while GameController.Api.IsReady is true, and then clears it. Update keeps
 * it false every frame while the panel is active, and CloseComplete gives it back. The two gacha
 * modes load a prefab through AssetBundleLoader and create it once per kind. GetRewardGacha sends
 * a request, and OnGetRewardGachaComplete reads the reward and the next cost. Spin mode chains
 * SpinRewardGacha, OnSpinResponse (a looping wheel tween), RotateBeginFinish (an eased stop on the
 * result segment) and RotateFinish. Both paths end in CreateReward, which shows the item and turns
 * the buttons back on after delays.
 */
using System.Collections;
using System.Collections.Generic;
using com.torlabex;
using UnityEngine;
using UnityEngine.UI;

public class GachaControler : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of one full 360° loop of the wheel, so a smaller value spins faster.
    /// </summary>
    private const float RotateSpeed = 0.15f;
    /// <summary>
    /// Duration of every slide tween here. It is also the per-segment part of the stopping spin's
    /// duration.
    /// </summary>
    private const float StopTime = 0.2f;

    public GameObject ObjShadow;
    public GameObject ObjGacha;
    public GameObject ObjGachaSpin;
    public GameObject ObjButtonGachaSpinRewardCard;
    public Transform ContentGacha;

    public Text LabelCostForOpenGacha;
    public Text LabelQuantityGacha;
    public Text LabelQuantityTicket;

    public Text2 LabelTitleGacha;

    public Button ButtonGetReward;
    public Button ButtonShowHistotyReward;
    public Button ButtonSpinGacha;
    public Button ButtonCloseGacha;

    public Image ImageBg;
    public Image ImageBgGacha;
    public Image ImageBgSpeed;
    /// <summary>
    /// Id of the looping wheel tween, kept so RotateBeginFinish can cancel it.
    /// </summary>
    int _tweenId;
    /// <summary>
    /// Segment index sent by the server as "id". Each segment spans 36°.
    /// </summary>
    int _resultSegment;
    /// <summary>
    /// Last segment index seen by UpdateRotateValue, so the tick sound plays once per segment
    /// crossed rather than every frame.
    /// </summary>
    int _lastSegment;
    /// <summary>
    /// RotateBeginFinish returns early while this is set. OnSpinResponse sets it and clears it
    /// within the same call.
    /// </summary>
    bool _isWaiting;
    /// <summary>
    /// Chooses which prefab callback branch, request and cost label are used. It is set by the two
    /// gacha Open methods.
    /// </summary>
    bool _isGachaVip;
    /// <summary>
    /// Set by OpenSpinGacha and cleared by CloseComplete. While it is set, the info button opens
    /// the spin info board.
    /// </summary>
    bool _isGachaSpin;

    /// <summary>
    /// Both pumb instances are created on their first load and then reused, with only the current
    /// kind left active.
    /// </summary>
    GameObject _objGachaPumb;
    GameObject _objGachaPumbVip;

    GameObject _objBoardHistoryRewardItem;
    GameObject _objBoardGachaSpinInfo;
    GameObject _objPrefabItemRewardFlyIntoRewardList;
    /// <summary>
    /// Latest reward item from CreateReward. CloseComplete destroys it if it still exists.
    /// </summary>
    ItemRewardGachaView _objItemRewardFlyIntoRewardList;
    /// <summary>
    /// Reward chosen by OnSpinResponse and used by RotateFinish once the wheel stops.
    /// </summary>
    string _rewardId = string.Empty;
    string _quantity = "1";

    /// <summary>
    /// Animator of the pumb currently shown. It is set when the prefab loads and triggered when a
    /// reward arrives.
    /// </summary>
    Animator _animatorGacha;

    /// <summary>
    /// Subscribes to ticket changes and shows the current count. It also fetches the reward item
    /// prefab once, for later use by CreateReward.
    /// </summary>
    public void Awake()
    {
        GameModel.Api.OnTicketChange += UpdateTicket;

        UpdateTicket();

        BundleData bundleData = new BundleData();
        _objPrefabItemRewardFlyIntoRewardList = bundleData.GetPrefabItemRewardGacha();
    }
    /// <summary>
    /// Shared setup for all three Open methods. It shows the panel and shadow, takes IsReady, and
    /// hides the spin UI, which OpenSpinGacha then turns back on.
    /// </summary>
    private void PrepareBackground()
    {
        gameObject.SetActive(true);
        GameController.Api.IsReady = false;
        ObjShadow.SetActive(true);
        ButtonGetReward.interactable = true;
        ObjGachaSpin.SetActive(false);
        ObjButtonGachaSpinRewardCard.SetActive(false);
    }

    public void OpenGacha()
    {
        // A closed gate ignores the call. Since Update holds IsReady false while the panel is
        // open, repeated taps do nothing.
        if (!GameController.Api.IsReady)
        {
            return;
        }

        PrepareBackground();
        LabelTitleGacha.SetLocalize("ID_GACHA_TITLE");

        ContentGacha.gameObject.SetActive(true);
        ButtonGetReward.gameObject.SetActive(true);

        UpdateGemGacha();

        // Set before the load starts so that OnLoadBundelGachaPumbComplete picks the normal
        // branch.
        _isGachaVip = false;

        StartCoroutine(StartLoadGacha("pumb"));
    }

    public IEnumerator StartLoadGacha(string nameGacha)
    {
        // Waits for the loader coroutine, which hands the prefab to OnLoadBundelGachaPumbComplete.
        yield return StartCoroutine(AssetBundleLoader.Api.LoadGacha(nameGacha, OnLoadBundelGachaPumbComplete));
    }

    public void OpenGachaVip()
    {
        if (!GameController.Api.IsReady)
        {
            return;
        }

        PrepareBackground();
        LabelTitleGacha.SetLocalize("ID_GACHA_TITLE_VIP");
        
        ContentGacha.gameObject.SetActive(true);
        ButtonGetReward.gameObject.SetActive(true);

        UpdateGemGachaVip();

        _isGachaVip = true;
        StartCoroutine(StartLoadGacha("pumbvip"));
    }

    public void OpenGachaInfoReward()
    {
        // The spin check comes first because _isGachaVip keeps its last value while spin mode is
        // open.
        if (_isGachaSpin)
        {
            OpenGachaSpinInfo();
        }
        else
            if (_isGachaVip)
            {
                BundleData bundleData = new BundleData();
                GameObject prefabBoardGachaVipInfo = bundleData.GetPrefabBoardGachaVipInfo();
                // The board is parented with worldPositionStays false so it keeps its own layout.
                // It is placed at y 2000, and ShowGachaSpinInfo slides it down to 0.
                _objBoardGachaSpinInfo = Instantiate(prefabBoardGachaVipInfo);
                RectTransform boardInfoDialog = _objBoardGachaSpinInfo.GetComponent<RectTransform>();
                boardInfoDialog.SetParent(transform, false);
                _objBoardGachaSpinInfo.transform.localPosition = new Vector3(0, 2000, 0);
                _objBoardGachaSpinInfo.GetComponent<GachaSpinInfo>().ShowGachaSpinInfo(null);
            }
            else
            {
                BundleData bundleData = new BundleData();
                GameObject prefabBoardGachaInfo = bundleData.GetPrefabBoardGachaInfo();
                _objBoardGachaSpinInfo = Instantiate(prefabBoardGachaInfo);
                RectTransform boardInfoDialog = _objBoardGachaSpinInfo.GetComponent<RectTransform>();
                boardInfoDialog.SetParent(transform, false);
                _objBoardGachaSpinInfo.transform.localPosition = new Vector3(0, 2000, 0);
                _objBoardGachaSpinInfo.GetComponent<GachaSpinInfo>().ShowGachaSpinInfo(null);
            }

    }
    public void UpdateGemGacha()
    {
        // The cost is a config string with " (Gem)" added, so "50" shows as "50 (Gem)". The VIP
        // version writes to the same label.
        LabelCostForOpenGacha.text = GameConfig.CostForOpenGacha + " (Gem)";
    }

    public void UpdateGemGachaVip()
    {
        LabelCostForOpenGacha.text = GameConfig.CostForOpenGachaVip + " (Gem)";
    }

    public void OpenSpinGacha()
    {
        if (!GameController.Api.IsReady)
        {
            return;
        }

        PrepareBackground();

        _isGachaSpin = true;
        LabelTitleGacha.SetLocalize("ID_GACHA_SPIN_TITLE_VIP");
        ButtonSpinGacha.interactable = true;

        // Spin mode hides the pumb content and the get button and shows the wheel instead.
        ContentGacha.gameObject.SetActive(false);
        ButtonGetReward.gameObject.SetActive(false);
        ObjGachaSpin.SetActive(true);
        ObjButtonGachaSpinRewardCard.SetActive(true);

        // LoadImageComplete sets the background sprite and slides ObjGacha back into view.
        AssetBundleLoader.Api.LoadImageGacha("gacha_item", LoadImageComplete);
    }
    void LoadImageComplete(Sprite sprite)
    {
        LeanTween.moveLocalY(ObjGacha, 0f, StopTime);
        ImageBgGacha.sprite = sprite;
    }

    void OnLoadBundelGachaPumbComplete(GameObject prefab)
    {
        if (!_isGachaVip)
        {
            if (_objGachaPumb == null)
            {
                _objGachaPumb = Instantiate(prefab);
                _objGachaPumb.name = "Pumb";
                // The instance is parented under ContentGacha. SetAsFirstSibling draws it behind
                // the other children there.
                _objGachaPumb.transform.SetParent(ContentGacha);
                _objGachaPumb.transform.localPosition = new Vector3(0, 260f, 0);
                _objGachaPumb.transform.localScale = Vector3.one;
                _objGachaPumb.transform.SetAsFirstSibling();
            }
            // Only one pumb kind is visible at a time. The other kind is hidden if it has already
            // been created.
            if (_objGachaPumbVip != null)
            {
                _objGachaPumbVip.SetActive(false);
            }

            _animatorGacha = _objGachaPumb.GetComponent<Animator>();
            _animatorGacha.enabled = true;
            _objGachaPumb.SetActive(true);

        }
        else
        {
            if (_objGachaPumbVip == null)
            {
                _objGachaPumbVip = Instantiate(prefab);
                _objGachaPumbVip.name = "PumbVip";
                _objGachaPumbVip.transform.SetParent(ContentGacha);
                _objGachaPumbVip.transform.localPosition = new Vector3(0, 260f, 0);
                _objGachaPumbVip.transform.localScale = Vector3.one;
                _objGachaPumbVip.transform.SetAsFirstSibling();
            }
            _animatorGacha = _objGachaPumbVip.GetComponent<Animator>();
            _animatorGacha.enabled = true;
            _objGachaPumbVip.SetActive(true);

            if (_objGachaPumb != null)
            {
                _objGachaPumb.SetActive(false);
            }
        }
        _animatorGacha.SetTrigger("pumbkin_idle");
        // ObjGacha is snapped back to the origin because CloseGacha left it two screen heights up.
        ObjGacha.transform.localPosition = Vector3.zero;

    }

    public void CloseGacha()
    {
        // Slides the gacha up by twice the screen height, then CloseComplete tears the panel down.
        LeanTween.moveLocalY(ObjGacha, Screen.height * 2, StopTime).setOnComplete(CloseComplete);
    }

    public void CloseComplete()
    {
        // Deactivating the panel first stops Update from clearing IsReady again right after it is
        // set true below.
        gameObject.SetActive(false);
        GameController.Api.IsReady = true;
        ObjShadow.SetActive(false);

        _isGachaSpin = false;


        if (_objItemRewardFlyIntoRewardList != null)
        {
            _objItemRewardFlyIntoRewardList.Destroy();
        }
    }

    public void GetRewardGacha()
    {

        if (!_isGachaVip)
        {
            GameService.Api.RequestOpenGacha(OnGetRewardGachaComplete);
            // The close button stays usable only when gems are below the cost, checked before the
            // reply arrives. For example, with 40 gems and cost "50", 40 < 50 is true, so close
            // stays enabled. With 80 gems it is disabled until CreateReward enables it.
            ButtonCloseGacha.interactable = GameModel.Api.Me.Gem.Data < welralia.gcString.ToInt(GameConfig.CostForOpenGacha, -1);
        }
        else
        {
            GameService.Api.RequestOpenGachaVip(OnGetRewardGachaComplete);
            ButtonCloseGacha.interactable = GameModel.Api.Me.Gem.Data < welralia.gcString.ToInt(GameConfig.CostForOpenGachaVip, -1);
        }

        // Blocks repeated requests until CreateReward turns this button back on.
        ButtonGetReward.interactable = false;
    }

    public void Update()
    {

        // While this component is active, any other code that sets IsReady true is overridden on
        // the next frame.
        if (GameController.Api.IsReady)
        {
            GameController.Api.IsReady = false;
        }
    }

    public void OpenHistoryReward()
    {
        // Disabled so that only one history board exists at a time, until
        // CloseHistoryRewardComplete enables it again.
        ButtonShowHistotyReward.interactable = false;

        BundleData bundleData = new BundleData();
        GameObject prefabRewardBoard = bundleData.GetPrefabRewardBoardGacha();
        _objBoardHistoryRewardItem = Instantiate(prefabRewardBoard);
        //get reward history.
        RectTransform boardInfoDialog = _objBoardHistoryRewardItem.GetComponent<RectTransform>();
        boardInfoDialog.SetParent(transform, false);
        // The board waits off-screen until the history reply fills it and ShowHistoryReward slides
        // it in.
        _objBoardHistoryRewardItem.transform.localPosition = new Vector3(0, 2000, 0);
        GameService.Api.RequestGachaHistoryReward(GetListRewardItemHistoryComplete);
    }

    public void GetListRewardItemHistoryComplete(object[] res)
    {
        // The reply is res[0] as a dictionary, and the entries are in its "gshr" list.
        Dictionary<string, object> data = res[0] as Dictionary<string, object>;
        List<object> hisoryRewards = Utils.Get<List<object>>(data, "gshr", true);
        BundleData bundleData = new BundleData();
        GameObject prefabItemsHistotyReward = bundleData.GetPrefabItemHistoryGacha();
        // Content and close button are found by global name, so they resolve to the board created
        // in OpenHistoryReward.
        Transform historyContent = GameObject.Find("ContentHistoryRewardGacha").transform;
        for (int i = 0; i < hisoryRewards.Count; i++)
        {
            Dictionary<string, object> oHistoryReward = hisoryRewards[i] as Dictionary<string, object>;
            string assetNamePrefix = Utils.Get<string>(oHistoryReward, "assetNamePrefix", true);
            string name = Utils.Get<string>(oHistoryReward, "name", true);
            string desc = Utils.Get<string>(oHistoryReward, "desc", true);
            GameObject gameObjectItem = Instantiate(prefabItemsHistotyReward);
            RectTransform itemHistory = gameObjectItem.GetComponent<RectTransform>();
            itemHistory.SetParent(historyContent, false);
            // Rows are numbered from 1, so entry i=0 shows as "1. name".
            gameObjectItem.GetComponent<HistoryRewardItemGachaView>().SetData(i + 1, name, desc, assetNamePrefix);
        }
        GameObject btnCloseHistoryRewardGacha = GameObject.Find("BtnCloseHistoryRewardGacha");
        Button close = btnCloseHistoryRewardGacha.GetComponent<Button>();
        close.onClick.AddListener(CloseHistoryReward);
        ShowHistoryReward();
    }

    public void ShowHistoryReward()
    {
        LeanTween.moveLocalY(_objBoardHistoryRewardItem, 0, StopTime);
    }

    void CloseHistoryReward()
    {
        // Slides the board up by three screen heights, then destroys it and re-enables the history
        // button.
        LeanTween.moveLocalY(_objBoardHistoryRewardItem, Screen.height * 3, StopTime).setOnComplete(CloseHistoryRewardComplete);
    }

    void CloseHistoryRewardComplete()
    {
        ButtonShowHistotyReward.interactable = true;
        Destroy(_objBoardHistoryRewardItem);

    }

    public void SpinRewardGacha()
    {
        // The wheel does not move until the server replies in OnSpinResponse.
        GameService.Api.RequestSpinGacha(OnSpinResponse);
    }

    public void OnSpinResponse(object[] responseData)
    {
        ButtonSpinGacha.interactable = false;
        _isWaiting = true;
        ImageBgSpeed.enabled = true;
        // Loops 0→360 every RotateSpeed seconds. Because 360° looks the same as 0°, the restart
        // shows no jump. RotateBeginFinish is its completion handler.
        _tweenId = LeanTween.value(gameObject, UpdateRotateValue, 0, 360, RotateSpeed).setOnComplete(RotateBeginFinish).setLoopClamp().id;
        Dictionary<string, object> data = (Dictionary<string, object>)responseData[0];

        _resultSegment = Utils.Get<int>(data, "id", true);

        _rewardId = string.Empty;
        _quantity = "1";
        // Later positive fields overwrite earlier ones, in the order gold, gem, spin, then
        // assetNamePrefix. With gold 100 and gem 5 the reward is item_gem "5". With gold 100 and a
        // prefix, the reward is that prefix with quantity "100".
        int gold = Utils.Get<int>(data, "gold", true);
        if (gold > 0)
        {
            _rewardId = "item_gold";
            _quantity = gold.ToString();
        }
        int gem = Utils.Get<int>(data, "gem", true);
        if (gem > 0)
        {
            _rewardId = "item_gem";
            _quantity = gem.ToString();
        }
        int spin = Utils.Get<int>(data, "spin", true);
        if (spin > 0)
        {
            _rewardId = "item_spin";
            _quantity = spin.ToString();
        }

        string assetNamePrefix = Utils.Get<string>(data, "assetNamePrefix", true);
        if(!string.IsNullOrEmpty(assetNamePrefix))
        {
            _rewardId = assetNamePrefix;
        }


        _isWaiting = false;

        GameController.Api.IsReady = false;
    }

    void UpdateRotateValue(float val)
    {
        // The cast happens before the integer division, and the +18 centres each boundary on a
        // half segment. Values 0–17 give 0, 18–53 give 1, and 342–359 give 10, which sits where 0
        // does. The stopping spin can go past 360, so indexes grow beyond 10.
        int index = (int)(val + 18f) / 36;

        if (_lastSegment != index)
        {
            _lastSegment = index;

            SoundFxController.Api.PlayCircleRotate();
        }

        // The wheel angle is set straight from the tween value, and Euler angles wrap past 360 on
        // their own.
        ImageBg.transform.localEulerAngles = new Vector3(0, 0, val);
    }

    void RotateBeginFinish()
    {
        if (_isWaiting) return;
        ImageBgSpeed.enabled = false;

        float randAmountRound = 1f;

        // The loop is cancelled, then a single eased tween starts from 0, which is the angle the
        // loop visually rests at.
        LeanTween.cancel(gameObject, _tweenId);


        // Lands on segment _resultSegment after one extra turn. For 3 that is 3*36 + 360 = 468°
        // (108° shown) over 0.2*3 + 1 = 1.6 s.
        float toVal = _resultSegment * 36 + 360f * randAmountRound;
        // easeOutExpo slows the wheel to a stop. Segment 0 takes 1 s, and every further segment
        // adds StopTime.
        LeanTween.value(gameObject, UpdateRotateValue, 0, toVal, StopTime * _resultSegment + randAmountRound).setEase(LeanTweenType.easeOutExpo).setOnComplete(RotateFinish);
    }

    void RotateFinish()
    {
        // The spin button comes back now, and the reward shows after CreateReward's delay.
        ButtonSpinGacha.interactable = true;
        StartCoroutine(CreateReward(_rewardId, _quantity));

    }

    public void UpdateTicket()
    {
        LabelQuantityTicket.text = GameModel.Api.Me.Ticket.ToString();
    }

    public void OpenGachaSpinInfo()
    {

        // Passes an empty array, which ShowGachaSpinInfo does not read.
        OnOpenGachaSpinInfo(new object[0]);
    }
    public void OnOpenGachaSpinInfo(object[] obj)
    {

        BundleData bundleData = new BundleData();
        GameObject prefabGacha = bundleData.GetPrefabBoardGachaSpinInfoTicket();
        _objBoardGachaSpinInfo = Instantiate(prefabGacha);
        RectTransform boardInfoDialog = _objBoardGachaSpinInfo.GetComponent<RectTransform>();
        boardInfoDialog.SetParent(transform, false);
        _objBoardGachaSpinInfo.transform.localPosition = new Vector3(0, 2000, 0);
        _objBoardGachaSpinInfo.GetComponent<GachaSpinInfo>().ShowGachaSpinInfo(obj);
    }
    public void OnGetRewardGachaComplete(object[] responseData)
    {
        GameController.Api.IsReady = false;
        // The boom animation plays while CreateReward waits 1 s before showing the item.
        _animatorGacha.SetTrigger("pumbkin_boom");
        string rewardGachaId = string.Empty;
       
        string quantity = "1";
        Dictionary<string, object> data = (Dictionary<string, object>)responseData[0];
        int gold = Utils.Get<int>(data, "gold", true);
        if (gold > 0)
        {
            rewardGachaId = "item_gold";
            quantity = gold.ToString();
        }
        int gem = Utils.Get<int>(data, "gem", true);
        if (gem > 0)
        {
            rewardGachaId = "item_gem";
            quantity = gem.ToString();
        }
        // An item in the nested "irog" dictionary overrides gold and gem and brings its own
        // quantity. Here a null prefix is checked, whereas the spin path also skips an empty one.
        var itemRewardGacha = Utils.Get<Dictionary<string, object>>(data, "irog", true);
        string assetNamePrefix = Utils.Get<string>(itemRewardGacha, "assetNamePrefix", true);

        if (assetNamePrefix != null)
        {
            rewardGachaId = assetNamePrefix;
            quantity = Utils.Get<int>(itemRewardGacha, "quantity", true).ToString();
        }

        if (_isGachaVip)
        {
            // The reply carries the next cost, which is stored back into GameConfig as a string
            // and shown at once.
            GameConfig.CostForOpenGachaVip = Utils.Get<int>(data, "cogv", true).ToString();
            UpdateGemGachaVip();
        }
        else
        {
            GameConfig.CostForOpenGacha = Utils.Get<int>(data, "cog", true).ToString();
            UpdateGemGacha();
        }

        StartCoroutine(CreateReward(rewardGachaId, quantity));
    }

    IEnumerator CreateReward(string rewardId, string quantity)
    {
        // After 1 s the item is shown, and 2 s later both buttons are enabled again, about 3 s
        // after the reply.
        yield return new WaitForSeconds(1.0f);
        GameObject obj = Instantiate(_objPrefabItemRewardFlyIntoRewardList);
        obj.transform.SetParent(transform, false);
        // Each call replaces this reference, so CloseComplete only destroys the most recent item.
        _objItemRewardFlyIntoRewardList = obj.GetComponent<ItemRewardGachaView>();
        _objItemRewardFlyIntoRewardList.ChangeItem(rewardId, quantity);
        yield return new WaitForSeconds(2.0f);
        ButtonGetReward.interactable = true;
        ButtonCloseGacha.interactable = true;
    }

}
