using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.torlabex;

public class DailyBonusView : MonoBehaviour
{
    /// <summary>
    /// Link gameObject item gold
    /// </summary>
    public GameObject goIconGoldTop;

    /// <summary>
    /// link timer to open save box
    /// </summary>
    public TextMesh TimeCoundown;

    /// <summary>
    /// link text day open save box
    /// </summary>
    public TextMesh DayCoundown;

    /// <summary>
    /// link text money after open save box
    /// </summary>
    public TextMesh MoneyTreasure;

    /// <summary>
    /// link text time can click free daily
    /// </summary>
    public TextMesh TimeFreeDaily;

    /// <summary>
    /// link text in card daily bonus
    /// </summary>
    public TextMesh Text;

    /// <summary>
    /// link Animator save box
    /// </summary>
    public Animator AnimTreasure;

    /// <summary>
    /// link Animation card
    /// </summary>
    public Animator AnimCard;

    /// <summary>
    /// link list card
    /// </summary>
    public SpriteRenderer[] Cards;

    /// <summary>
    /// link list lock in save box
    /// </summary>
    public GameObject[] Locks;

    /// <summary>
    /// current card player choose
    /// </summary>
    private GameObject _currentCard;

    /// <summary>
    /// is can click on card
    /// </summary>
    private bool _hasReady;

    /// <summary>
    /// type result
    /// </summary>
    private PlayType _playType;

    public void Start()
    {
        // Refreshes the free-play label whenever the free-flip count changes.
        GameModel.Api.Me.FreeDailyBonus.AddLsn(OnFreeDailyChange, false);
        // The same timer name "timeBonus" is started again in OnShowFinish and after a daily flip.
        Timer.Api.NewTimer("timeBonus", GameModel.Api.Me.GetTimerDailyBonus(), OnTimeUpdate, OnTimeStop);
        InitView();
        Text.text = LanguageManager.api.GetKey("ID_LAT_BAI");
    }

    void OnDestroy()
    {
        GameModel.Api.Me.FreeDailyBonus.RemoveLsn(OnFreeDailyChange);
    }

    /// <summary>
    /// Call back when free daily change
    /// </summary>
    /// <param name="val"></param>
    private void OnFreeDailyChange(int val)
    {
        InitFreeDaily();
    }

    /// <summary>
    /// Stop timer daily bonus
    /// </summary>
    private void OnTimeStop()
    {
        // As in OnTimeUpdate, a destroyed view's text is left alone.
        if (this != null) GameUtils.SetTextReady(TimeCoundown);
        GameModel.Api.NotifyNotifyChange();
    }

    /// <summary>
    /// Run timer daily bonus
    /// </summary>
    /// <param name="val"></param>
    private void OnTimeUpdate(float val)
    {
        // Unity's == reports a destroyed object as null. The timer callback can outlive this view,
        // so it stops here before touching its text.
        if (this == null)
        {
            return;
        }
        TimeCoundown.text = Utils.GetTimeFormat(val);
    }

    /// <summary>
    /// Show daily bonus dialog
    /// </summary>
    public void Show()
    {
        AnimCard.Play("card_waiting");
        // Cards ignore clicks until OnShowComplete sets this back to true.
        _hasReady = false;
        TimeCoundown.transform.parent.gameObject.SetActive(true);
        InitFreeDaily();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hide daily bonus dialog
    /// </summary>
    public void Hide()
    {
        AnimCard.Play("card_end");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Set view daily bonus
    /// </summary>
    private void InitView()
    {
        InitTreasureView();
        // Faces are dealt 1, 2, 3… in card order without shuffling. More than 5 cards would make
        // temp[0] throw.
        List<int> temp = new List<int> { 1, 2, 3, 4, 5 };
        for (int i = 0; i < Cards.Length; i++)
        {
            int slot = temp[0];
            Cards[i].sprite = GetSprite(slot);
            temp.Remove(slot);
        }
    }

    /// <summary>
    /// Set free daily view
    /// </summary>
    private void InitFreeDaily()
    {
        // For example, Data = 2 shows "2 x " plus the ID_MIEN_PHI text. When Data is 0, the gem
        // price is shown instead.
        TimeFreeDaily.text = GameModel.Api.Me.FreeDailyBonus.Data > 0 ? GameModel.Api.Me.FreeDailyBonus.Data + " x " + LanguageManager.api.GetKey("ID_MIEN_PHI") : GameModel.Api.Me.GemRequirePlayMiniGameCard + " gem";
    }

    /// <summary>
    /// Set save box view
    /// </summary>
    private void InitTreasureView()
    {
        DayCoundown.text = GameUtils.GetTimeTreasure(GameModel.Api.Me);
        for (int i = 0; i < Locks.Length; i++)
        {
            // The last TimeTreasure locks are shown. With 5 locks and TimeTreasure 2, locks 3 and
            // 4 are active. With 0, none are active.
            Locks[i].SetActive(i >= Locks.Length - GameModel.Api.Me.TimeTreasure);
        }
        if (GameModel.Api.Me.TimeTreasure > 0)
        {
            AnimTreasure.Play("bonus_bottle_idle");
        }
        else
        {
            AnimTreasure.Play("bonus_bottle");
        }
    }

    /// <summary>
    /// Call back when runt time end
    /// </summary>
    public void OnShowComplete()
    {
        _hasReady = true;
    }

    /// <summary>
    /// Call back when animation end
    /// </summary>
    public void OnShowFinish()
    {
        Timer.Api.NewTimer("timeBonus", GameModel.Api.Me.GetTimerDailyBonus(), OnTimeUpdate, OnTimeStop);
        Show();
    }

    /// <summary>
    /// Click on card
    /// </summary>
    /// <param name="card"></param>
    public void CardOnclick(CardView card)
    {
        // Both the global input flag and this view's flag must be set. _hasReady is cleared before
        // the request goes out, so a second tap cannot send a second request.
        if (!GameController.Api.IsReady || !_hasReady)
        {
            return;
        }
        _hasReady = false;
        _currentCard = card.gameObject;
        WebService.Api.GetResultDailyBonus(OnGetDailyBonusComplete, _playType);
        SoundFxController.Api.PlayChooseCard();
    }

    /// <summary>
    /// Click on save box
    /// </summary>
    public void TreasureOnclick()
    {
        // The box can only be opened once TimeTreasure has counted down to 0.
        if (!GameController.Api.IsReady || GameModel.Api.Me.TimeTreasure > 0)
        {
            return;
        }
        WebService.Api.GetResultTreasure(OnGetTreasureComplete);
        SoundFxController.Api.PlayOpenBigDailybonus();
    }

    /// <summary>
    /// Click on DailyBonus
    /// </summary>
    public void DailyBonusOnclick()
    {
        // The free daily flip is accepted only after its countdown has finished.
        if (!GameController.Api.IsReady || GameModel.Api.Me.GetTimerDailyBonus() > 0)
        {
            return;
        }
        TimeCoundown.transform.parent.gameObject.SetActive(false);
        AnimCard.Play("card_ready");
        _playType = PlayType.Daily;
        SoundFxController.Api.PlayUIClick();
    }

    /// <summary>
    /// Click on DailyFree button
    /// </summary>
    public void DailyFreeOnclick()
    {
        if (!GameController.Api.IsReady)
        {
            return;
        }
        // Gems are only compared here. The confirm dialog leads to OnAcceptBuyBonus, which only
        // arms the cards.
        if (GameModel.Api.Me.Gem < GameModel.Api.Me.GemRequirePlayMiniGameCard)
        {
            GameController.Api.ShowMessageBox(MessageBoxType.CashGem, null);
            return;
        }
        GameController.Api.ShowMessageBox("ID_THONG_BAO", "ID_BAN_CO_MUON_LAT_BAI", "ID_LAT_BAI", OnAcceptBuyBonus);
    }

    /// <summary>
    /// Call when accept to buy daily free
    /// </summary>
    private void OnAcceptBuyBonus()
    {
        AnimCard.Play("card_ready");
        _playType = PlayType.Item;
        SoundFxController.Api.PlayUIClick();
    }

    /// <summary>
    /// Call back when complete animation move gold to top
    /// </summary>
    public void OnOpenTreasureComplete()
    {
        GameModel.Api.NotifyGoldChange();
        InitTreasureView();
    }

    /// <summary>
    /// Call back when receive save box complete
    /// </summary>
    /// <param name="val"></param>
    private void OnGetTreasureComplete(Dictionary<string, object> val)
    {
        if (val == null)
        {
            return;
        }
        DayCoundown.text = string.Empty;
        GameModel.Api.Me.UpdateOpenTreasure(val);
        MoneyTreasure.text = Utils.GetMoneyFormat(GameModel.Api.Me.GetDifGold());
        AnimTreasure.Play("bonus_bottle_open");
        GameModel.Api.NotifyNotifyChange();
    }

    /// <summary>
    /// Call back when receive daily bonus complete
    /// </summary>
    /// <param name="val"></param>
    private void OnGetDailyBonusComplete(Dictionary<string, object> val)
    {
        // On a failed request nothing is updated, and _hasReady stays false.
        if (val == null)
        {
            return;
        }

        // The chosen card gets the server's slot, and the remaining values are shuffled onto the
        // other cards. Each of 1–5 then appears once, assuming 5 cards and a slot within 1–5.
        List<int> temp = new List<int> { 1, 2, 3, 4, 5 };
        temp.Shuffle();
        int index = Utils.Get<int>(val, "slot");
        for (int i = 0; i < Cards.Length; i++)
        {
            // Cards are matched by their parent's name, so card object names must be unique.
            if (Cards[i].transform.parent.name == _currentCard.name)
            {
                Cards[i].sprite = GetSprite(index);
                temp.Remove(index);
                break;
            }
        }
        for (int i = 0; i < Cards.Length; i++)
        {
            if (Cards[i].transform.parent.name != _currentCard.name)
            {
                int otherSlot = temp[0];
                Cards[i].sprite = GetSprite(otherSlot);
                temp.Remove(otherSlot);
            }
        }

        // The animator needs a state named exactly like each card object.
        AnimCard.Play(_currentCard.name);
        // Flight time is slot × 0.5 s. Slot 4 gives 2 s, which is about 20 coins at one per 0.1 s.
        StartCoroutine(RunMoveGold(Utils.Get<long>(val, "gold"), index * 0.5f, _currentCard.transform.position));
        // TimeTreasure is read before UpdateDailyBonus/UpdateDailyFree change it, so the effect
        // marks the lock about to open. With 5 locks and TimeTreasure 2, that is Locks[3].
        if (GameModel.Api.Me.TimeTreasure > 0)
        {
            Transform fx = Instantiate(Resources.Load<Transform>("Effect/FX_Unlock"));
            // Subtracting (0, -0.1, 0.1) raises the effect by 0.1 and moves it 0.1 back on z.
            fx.position = Locks[Locks.Length - GameModel.Api.Me.TimeTreasure].transform.position - new Vector3(0f, -0.1f, 0.1f);
        }
        // Only a daily flip restarts the countdown. A paid flip just refreshes the free-count
        // label.
        if (_playType == PlayType.Daily)
        {
            GameModel.Api.Me.UpdateDailyBonus(val);
            TimeCoundown.transform.parent.gameObject.SetActive(true);
            InitFreeDaily();
            Timer.Api.NewTimer("timeBonus", GameModel.Api.Me.GetTimerDailyBonus(), OnTimeUpdate, OnTimeStop);
        }
        else
        {
            GameModel.Api.Me.UpdateDailyFree(val);
            InitFreeDaily();
        }
        InitTreasureView();
        GameModel.Api.NotifyNotifyChange();
    }

    /// <summary>
    /// get sprite card drop
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public Sprite GetSprite(int index)
    {
        // The index is the server's slot number and must stay in step with these sprite names.
        string spriteName = string.Empty;
        switch (index)
        {
            case 1:
                spriteName = "card_front_50k";
                break;
            case 2:
                spriteName = "card_front_150k";
                break;
            case 3:
                spriteName = "card_front_500k";
                break;
            case 4:
                spriteName = "card_front_1m";
                break;
            case 5:
                spriteName = "card_front_5m";
                break;
        }
        return Resources.Load<Sprite>("General/Texture/" + spriteName);
    }

    /// <summary>
    /// Get Coroutines Move gold
    /// </summary>
    /// <param name="totalGold"></param>
    /// <param name="time"></param>
    /// <param name="cardPos"></param>
    /// <returns></returns>
    private IEnumerator RunMoveGold(long totalGold, float time, Vector3 cardPos)
    {
        float totalTimeRun = time;
        float remainTimeRun = totalTimeRun;
        float delay = 0.1f;
        bool isNotRunFirstItem = true;

        // One coin is spawned every 0.1 s until the time is used up. A time of 0 spawns no coin.
        while (remainTimeRun > 0)
        {
            yield return new WaitForSeconds(delay);
            remainTimeRun -= delay;

            CreateFlyingGold(cardPos, isNotRunFirstItem);

            // Only the first coin carries true, so only its arrival triggers NotifyGoldChange.
            isNotRunFirstItem = false;
        }
    }

    /// <summary>
    /// Call move gold
    /// </summary>
    /// <param name="cardPos"></param>
    /// <param name="isNotRunFirstItem"></param>
    private void CreateFlyingGold(Vector3 cardPos, bool isNotRunFirstItem)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("MyIsland/FlyingGold"));
        go.transform.SetParent(goIconGoldTop.transform);
        // The card's world position is converted to screen pixels for the coin, which sits under
        // the top gold icon.
        go.transform.position = Camera.main.WorldToScreenPoint(cardPos);
        go.transform.localScale = new Vector3(1, 1, 1);
        go.SetActive(true);
        MyIsland.FlyingGold fg = go.GetComponent<MyIsland.FlyingGold>();
        fg.PlayAnimationMove();
        SoundFxController.Api.PlayCollectCoin();
        LeanTween.move(go, goIconGoldTop.transform.position, 1f).setOnComplete(() =>
        {
            fg.PlayAnimationCollect();
            // The delay lets the collect animation play before the coin is removed.
            Destroy(go, 0.4f);
            if (isNotRunFirstItem)
            {
                GameModel.Api.NotifyGoldChange();
            }
        });
    }
}
