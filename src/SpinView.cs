/*
 * Runs the spin wheel: holding the spin button spins the wheel, asks the server for a result,
 * eases the wheel onto the returned slot and then plays that slot's reward. OnMouseDown clears
 * GameController.Api.IsReady and starts a looping rotation tween. After one second,
 * WaitAndRequestSpin asks GameService for a result, and OnSpinResponse stores the slot and clears
 * _isWaiting so RotateBeginFinish can replace the loop with a decelerating tween ending on that
 * slot. RotateFinish gives coin rewards at once and, while the button is still held, starts the
 * next spin; other slots release the hold and wait for OnEffectConplete. A named Timer separately
 * refills free spins and drives the countdown text.
 */
using UnityEngine;
using System.Collections;
using System;
using com.torlabex;

public class SpinView : MonoBehaviour
{
    /// <summary>
    /// Name of the single Timer entry used for the free-spin countdown; every start, stop and
    /// activity check goes through it.
    /// </summary>
    private const string TimerTag = "SpinTimer";

    public Animator SpinAnimator;
    public SpriteRenderer ImageBg;
    public SpriteRenderer ImageHeader;
    public SpriteRenderer ImageFooter;
    public SpriteRenderer ImageArrow;
    public GameObject EffectShield;
    public GameObject EffectSteal;
    public GameObject EffectSpin;
    public GameObject EffectTicket;
    public GameObject ObjSpin;
    public GameObject ObjSpinHaveTicket;
    public TextMesh SpinText;
    public TextMesh SpinTimeText;
    public SpriteRenderer SpinProgress;

    public SpriteRenderer AvatarCashking;
    public TextMesh NameCashking;
    public TextMesh GoldCasking;

    public GroupButtonEvent GroupButtonEvent;

    
    /// <summary>
    /// Last 36-degree sector the wheel passed, so one tick sound plays per sector crossed.
    /// </summary>
    private int lastSlot;
    /// <summary>
    /// Seconds added to the stopping tween for each step of the slot index.
    /// </summary>
    public float stopTime = 0.2f;
    /// <summary>
    /// Duration in seconds of one 360-degree turn of the idle loop.
    /// </summary>
    public float rotateSpeed = 0.15f;
    /// <summary>
    /// Slot index from the server reply; read by RotateBeginFinish, RotateFinish and
    /// OnEffectConplete.
    /// </summary>
    private int _resultSlot;
    private GameObject goSpinAnimation;
    private Animator spinAnimator;

    public Action OnSpinCompleted;

    /// <summary>
    /// True from the button press until the server reply arrives; while set, RotateBeginFinish
    /// leaves the loop running.
    /// </summary>
    private bool _isWaiting;
    /// <summary>
    /// True while the button is held; LoopSpining uses it to chain the next spin automatically.
    /// </summary>
    private bool _isSpining;
    /// <summary>
    /// Id of the looping tween, kept so RotateBeginFinish can cancel it.
    /// </summary>
    private int _tweenId;

    private TimeCounter _timeCounter;

    private float _timePlusSpin;

    public void Start()
    {
        ObjSpin.SetActive(true);
        ObjSpinHaveTicket.SetActive(false);
        GameModel.Api.OnSpinHaveTicket += OnOpenSpinHaveTicket;
        // The child named SpinAnimation holds the speed effect; it stays hidden until a spin
        // starts.
        goSpinAnimation = transform.FindChild("SpinAnimation").gameObject;
        spinAnimator = goSpinAnimation.GetComponent<Animator>();
        goSpinAnimation.gameObject.SetActive(false);

        GameModel.Api.OnChangeIslandComplete += OnChangeIslandComplete;
        // Changes to the spin count refresh the text, the progress fill and the refill timer
        // through OnSpinChange.
        GameModel.Api.Me.CurrentSpin.AddLsn(OnSpinChange, false);
        GameModel.Api.OnCashkingChange += OnCashkingChange;
        InitView();
        _timePlusSpin = GameModel.Api.Me.GetTimerFreeSpin();
        // Starts the countdown to the next free spin from the remaining time the player model
        // reports.
        Timer.Api.NewTimer(TimerTag, GameModel.Api.Me.GetTimerFreeSpin(), OnTimerSpinUpdate, OnTimerSpinStop);
    }

    public void OnOpenSpinHaveTicket()
    {
        // Swaps the plain wheel for the ticket wheel; RotateFinish checks ObjSpinHaveTicket to
        // decide what the 50K slot gives.
        ObjSpin.SetActive(false);
        ObjSpinHaveTicket.SetActive(true);
    }

    void OnChangeIslandComplete()
    {
        InitView();
    }

    void OnCashkingChange()
    {
        InitCashKing();
    }

    void OnSpinChange(int val)
    {
        // Animates the shader's _Fill from its current value to the new progress over 0.2 seconds
        // instead of jumping.
        LeanTween.value(gameObject, OnUpdateSpinProgress, SpinProgress.material.GetFloat("_Fill"), GameModel.Api.Me.GetSpinProgress(), 0.2f);
        SpinText.text = GameUtils.GetTextSpin(GameModel.Api.Me);
        // Below full with no countdown running, a fresh countdown starts; at full, the timer stops
        // and the text shows the full-spin message.
        if (!GameModel.Api.Me.IsSpinFull())
        {
            if (!Timer.Api.IsActiveTimer(TimerTag))
            {
                GameModel.Api.Me.ResetTimeSpin();
                Timer.Api.NewTimer(TimerTag, GameModel.Api.Me.TimeFreeSpin, OnTimerSpinUpdate, OnTimerSpinStop);
            }
        }
        else
        {
            Timer.Api.Stop(TimerTag);
            SpinTimeText.text = GameUtils.GetTextTimeWhenFullSpin(GameModel.Api.Me);
        }
    }

    void OnUpdateSpinProgress(float val)
    {
        SpinProgress.material.SetFloat("_Fill",val);
    }

    void OnTimerSpinStop()
    {
        // Countdown ended: when spins are already full nothing is granted; otherwise free spins
        // are added and the countdown restarts, so the timer keeps chaining until spins fill up.
        if (GameModel.Api.Me.IsSpinFull())
        {
            SpinTimeText.text = GameUtils.GetTextTimeWhenFullSpin(GameModel.Api.Me);
        }
        else
        {
            GameModel.Api.Me.AddFreeSpin(GameModel.Api.Me.GetFreeSpin(GameModel.Api.Config.FreeSpin));
            GameModel.Api.Me.ResetTimeSpin();
            Timer.Api.NewTimer(TimerTag, GameModel.Api.Me.TimeFreeSpin, OnTimerSpinUpdate, OnTimerSpinStop);
        }
    }

    void OnTimerSpinUpdate(float val)
    {
        // The text can be destroyed while the timer still runs.
        if (SpinTimeText == null)
        {
            return;
        }
        SpinTimeText.text = GameUtils.GetTimeSpinRemain(GameModel.Api.Me, val);
    }

    void InitView()
    {
        
        // Four sprites load asynchronously from the current island's bundle and each is assigned
        // when its coroutine delivers it, so the previous art can show briefly after an island
        // change.
        string BundleName = GameModel.Api.Me.BaseData.CurrentIsland.BundleName;
        StartCoroutine(AssetBundleLoader.Api.LoadSpriteIsland(BundleName, "spin_bg", (sp) =>
        {
            ImageBg.sprite = sp;
        }));

        StartCoroutine(AssetBundleLoader.Api.LoadSpriteIsland(BundleName, "spin_top", (sp) =>
        {
            ImageHeader.sprite = sp;
        }));

        StartCoroutine(AssetBundleLoader.Api.LoadSpriteIsland(BundleName, "spin_foot", (sp) =>
        {
            ImageFooter.sprite = sp;
        }));
        StartCoroutine(AssetBundleLoader.Api.LoadSpriteIsland(BundleName, "spin_arrow", (sp) =>
        {
            ImageArrow.sprite = sp;
        }));
        // Text and fill are set immediately, without the tween used in OnSpinChange.
        SpinText.text = GameUtils.GetTextSpin(GameModel.Api.Me);
        SpinProgress.material.SetFloat("_Fill", GameModel.Api.Me.GetSpinProgress());
        InitCashKing();
    }

    void InitCashKing()
    {
        // The avatar address comes from the configured format string with the cash king's Facebook
        // id inserted.
        ResourceUtils.SetTextureFromUrl(AvatarCashking, string.Format(GameModel.Api.Config.UrlAvatarFacebook, GameModel.Api.Cashking.FacebookId));
        GoldCasking.text = Utils.GetMoneyFormat(GameModel.Api.Cashking.Gold);
        NameCashking.text = GameModel.Api.Cashking.Name;
    }

    public void ShowTimer(bool status)
    {
        SpinText.gameObject.SetActive(status);
        SpinTimeText.gameObject.SetActive(status);
    }

    public void OnMouseUp()
    {
		// Releases count only on the spin scene; clearing the hold flag stops RotateFinish from
		// chaining another spin.
		if (GameController.Api.GetSceneState() != SceneName.Spin)
			return;

        _isSpining = false;
        GroupButtonEvent.ButtonClose();
        SpinAnimator.Play("spin_btn_release");
    }

    public void OnMouseDown()
    {
		// Presses are ignored when busy, off the spin scene, behind other UI, during the island or
		// gacha tutorials, or during the spin tutorial until it allows spinning.
		if (!GameController.Api.IsReady
                    || GameController.Api.GetSceneState() != SceneName.Spin
                    || GameController.Api.IsShowUi()
                    || GameController.Api.isRunTutorialGotoMyIsland
                    || GameController.Api.isRunTutorialGacha
                    || (GameController.Api.isRunTutorialSpin && !GameController.Api.tutorialSpinAllowSpin))
			return;

        // With no spins left, the cash-spin message box appears instead of a spin.
        if (GameModel.Api.Me.IsEmptySpin())
        {
            GameController.Api.ShowMessageBox(MessageBoxType.CashSpin, null);
            return;
        }

        // Blocks other input until a reward path sets IsReady back to true.
        GameController.Api.IsReady = false;
        SpinAnimator.Play("spin_btn_hold");
        SoundFxController.Api.PlayButtonRotate();
        _isWaiting = true;
        _isSpining = true;

        // Rotation starts at once so the wheel moves while the request is pending.
        StartRotate();

        StartCoroutine(WaitAndRequestSpin());
    }

    IEnumerator WaitAndRequestSpin()
    {
        // The request goes out only after one second, so the wheel loops for at least that long
        // before a result can arrive.
        yield return new WaitForSeconds(1);

		GameService.Api.RequestSpin(OnSpinResponse);
    }

    void StartSpinAnimation()
    {
        goSpinAnimation.gameObject.SetActive(true);
        spinAnimator.Play("spin_speed_start");
    }

    void StopSpinAnimation()
    {
        spinAnimator.Play("spin_speed_stop");
    }

    void LoopSpining()
    {
        // Auto-repeat: if the button is still held, the next spin starts through the same checks
        // as a fresh press, which also ends the chain when spins run out.
        if (_isSpining)
        {
            OnMouseDown();
        }
    }
    
    void OnSpinResponse(object[] val)
    {
        // The first reply element is the slot index; each slot spans 36 degrees of the wheel.
        _resultSlot = (int)val[0];
        _isWaiting = false;
        // IsReady stays false until a reward path restores it.
        GameController.Api.IsReady = false;
        // Exceptions from OnSpinCompleted subscribers are caught and ignored here.
        try
        {
            if (OnSpinCompleted != null)
            {
                OnSpinCompleted();
            }
        }
        catch
        {
            /*DO NOT*/
        }
    }

    void StartRotate()
    {
        // Loops from 0 to 360 degrees every rotateSpeed seconds with clamp looping; whenever
        // RotateBeginFinish is invoked, it returns early until the reply has arrived.
        _tweenId = LeanTween.value(gameObject, UpdateRotateValue, 0, 360, rotateSpeed).setOnComplete(RotateBeginFinish).setLoopClamp().id;
        StartSpinAnimation();
    }

    void UpdateRotateValue(float val)
    {
        // The cast applies before the integer division, so sectors are 36 degrees wide and centred
        // on multiples of 36: val 17 gives 35/36 = 0, val 18 gives 36/36 = 1, val 350 gives 368/36
        // = 10.
        int slot = (int)(val + 18) / 36;
        if (lastSlot != slot)
        {
            lastSlot = slot;
            SoundFxController.Api.PlayCircleRotate();
        }
        ImageBg.transform.localEulerAngles = new Vector3(0, 0, val);
    }

    void RotateBeginFinish()
    {
        if (_isWaiting)
            return;

        StopSpinAnimation();
        float extendSpinRotate = 1;
        // The idle loop is cancelled before the stopping tween starts so the two do not both drive
        // the angle.
        LeanTween.cancel(gameObject, _tweenId);
        // Example: slot 3 with stopTime 0.2 tweens from 0 to 3*36 + 360 = 468 degrees over 0.2*3 +
        // 1 = 1.6 seconds, one extra turn ending on slot 3's angle; higher slots take longer to
        // stop.
        float rotateAngle = (_resultSlot*36) + (360*extendSpinRotate);
        LeanTween.value(gameObject, UpdateRotateValue, 0, rotateAngle, (stopTime*_resultSlot) + extendSpinRotate).setEase(LeanTweenType.easeOutExpo).setOnComplete(RotateFinish);
    }

    void RotateFinish()
    {
        // Hides the speed effect; each case then either rewards at once or hands off to an effect.
        goSpinAnimation.SetActive(false);
        switch ((SpinValue)_resultSlot)
        {
            // Coin slots spawn the matching effect prefab under the wheel and play a sound. They
            // then restore input, chain the next spin if the button is still held and tell
            // listeners that gold changed.
            case SpinValue.Money100K:
                GameObject go1 = Resources.Load<GameObject>("Effect/Money100K");
                GameObject effectNeo1 = GameObject.Instantiate(go1);
                Transform effectTransform1 = effectNeo1.transform;
                SoundFxController.Api.PlayRewardCoinFromSpinLvl5();
                effectTransform1.SetParent(transform);
                effectTransform1.localPosition = Vector3.zero;
                GameController.Api.IsReady = true;
                LoopSpining();
                GameModel.Api.NotifyGoldChange();
                break;
            case SpinValue.Money1K:
                GameObject go2 = Resources.Load<GameObject>("Effect/Money1K");
                GameObject effectNeo2 = GameObject.Instantiate(go2);
                Transform effectTransform2 = effectNeo2.transform;
                SoundFxController.Api.PlayRewardCoinFromSpinLvl1();
                effectTransform2.SetParent(transform);
                effectTransform2.localPosition = Vector3.zero;
                GameController.Api.IsReady = true;
                LoopSpining();
                GameModel.Api.NotifyGoldChange();
                break;
            case SpinValue.Money25K:
                GameObject go3 = Resources.Load<GameObject>("Effect/Money25K");
                GameObject effectNeo3 = GameObject.Instantiate(go3);
                Transform effectTransform3 = effectNeo3.transform;
                SoundFxController.Api.PlayRewardCoinFromSpinLvl4();
                effectTransform3.SetParent(transform);
                effectTransform3.localPosition = Vector3.zero;
                GameController.Api.IsReady = true;
                LoopSpining();
                GameModel.Api.NotifyGoldChange();
                break;
            case SpinValue.Money5K:
                GameObject go4 = Resources.Load<GameObject>("Effect/Money5K");
                GameObject effectNeo4 = GameObject.Instantiate(go4);
                Transform effectTransform4 = effectNeo4.transform;
                SoundFxController.Api.PlayRewardCoinFromSpinLvl2();
                effectTransform4.SetParent(transform);
                effectTransform4.localPosition = Vector3.zero;
                GameController.Api.IsReady = true;
                LoopSpining();
                GameModel.Api.NotifyGoldChange();
                break;
            case SpinValue.Money50K:
                // With tickets on and the ticket wheel shown, this slot plays the ticket effect
                // instead of coins. Input comes back in OnEffectConplete.
                if (!GameConfig.IsHaveTicket || !ObjSpinHaveTicket.activeSelf)
                {
                    GameObject go5 = Resources.Load<GameObject>("Effect/Money50K");
                    GameObject effectNeo5 = GameObject.Instantiate(go5);
                    Transform effectTransform5 = effectNeo5.transform;
                    SoundFxController.Api.PlayRewardCoinFromSpinLvl5();
                    effectTransform5.SetParent(transform);
                    effectTransform5.localPosition = Vector3.zero;
                    GameController.Api.IsReady = true;
                    LoopSpining();
                    GameModel.Api.NotifyGoldChange();
                }
                else
                {
                    //ticket code
                    if (GameConfig.IsHaveTicket && ObjSpinHaveTicket.activeSelf)
                    {
                        OnMouseUp();
                        EffectTicket.SetActive(true);
                        SoundFxController.Api.PlaySteal();
                    }
                }
                break;
            case SpinValue.Money10K:
                GameObject go6 = Resources.Load<GameObject>("Effect/Money10K");
                GameObject effectNeo6 = GameObject.Instantiate(go6);
                Transform effectTransform6 = effectNeo6.transform;
                SoundFxController.Api.PlayRewardCoinFromSpinLvl3();
                effectTransform6.SetParent(transform);
                effectTransform6.localPosition = Vector3.zero;
                GameController.Api.IsReady = true;
                LoopSpining();
                GameModel.Api.NotifyGoldChange();
                break;
            case SpinValue.Steal:
                // Steal, Spins and Defend end the hold and show an effect; input stays blocked
                // until OnEffectConplete.
                OnMouseUp();
                EffectSteal.SetActive(true);
                SoundFxController.Api.PlaySteal();
                break;
            case SpinValue.Spins:
                OnMouseUp();
                EffectSpin.SetActive(true);
                SoundFxController.Api.PlayGetMoreSpin();
                break;
            case SpinValue.Defend:
                OnMouseUp();
                EffectShield.SetActive(true);
                Animator ani = EffectShield.GetComponent<Animator>();
                // Which shield animation plays depends on GameModel.Api.IsPlusShield.
                if (GameModel.Api.IsPlusShield)
                    ani.Play("get_item_shield");
                else
                    ani.Play("get_item_shield_full");
                SoundFxController.Api.PlayGetShield();
                break;
            case SpinValue.Attack:
                OnMouseUp();
                // Attack leaves the spin scene directly, with no effect step.
                GameController.Api.SetSceneState(SceneName.Attack, UiActionName.HideAllUi);
                _isSpining = false;
                break;
        }

        // Runs after every case: running out of spins ends the hold so no further chaining
        // happens; OnMouseUp does nothing once the scene has switched away.
        if (GameModel.Api.Me.IsEmptySpin())
        {
            OnMouseUp();
        }
    }

    /// <summary>
    /// Finishes the slots whose effects paused input: hides the effect, applies the deferred step
    /// and restores IsReady, except for Steal, which moves to the Steal scene instead.
    /// </summary>
    public void OnEffectConplete()
    {
        _isSpining = false;
        switch ((SpinValue)_resultSlot)
        {
            case SpinValue.Money50K:
                EffectTicket.SetActive(false);
                GameController.Api.IsReady = true;
                break;
            case SpinValue.Steal:
                EffectSteal.SetActive(false);
                GameController.Api.SetSceneState(SceneName.Steal, UiActionName.HideAllUi);
                break;
            case SpinValue.Spins:
                // Re-sets the spin count with its own current data, and Defend below does the same
                // for the shield, so these updates happen only once the effect has ended.
                GameModel.Api.Me.CurrentSpin.SetData(GameModel.Api.Me.CurrentSpin.Data,true);
                EffectSpin.SetActive(false);
                GameController.Api.IsReady = true;
                break;
            case SpinValue.Defend:
                GameModel.Api.Me.Shield.SetData(GameModel.Api.Me.Shield.Data,true);
                EffectShield.SetActive(false);
                GameController.Api.IsReady = true;
                break;
        }
    }
}
