/*
 * Keeps the player's top info bar in step with the model: gold, stars, shield slots, VIP and
 * super-VIP state with a countdown label, the reflect-shield button and the super-VIP shield
 * cooldown. Start subscribes to model and controller events, and those callbacks rerun InitVip,
 * InitFlect or UpdateShieldUI to redraw. UI actions slide the bar in and out horizontally, and
 * _isCanMoveMenu lets only one slide run at a time. The super-VIP cooldown lives in
 * _timeShieldVipCurrent, _timeShieldVipTotal and _startTime. It is loaded from the model in
 * InitVip or from the server reply, then drained each frame in Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseInfoView : MonoBehaviour {
	
	/// <summary>
	/// Cooldown left at _startTime, measured in seconds like realtimeSinceStartup. The value 0
	/// means no cooldown is running, which is what re-enables the shield click.
	/// </summary>
	private int _timeShieldVipCurrent;
	private int _timeShieldVipTotal;
	private float _startTime;
	
	
	public RectTransform MCanvas;
	public Text GoldText;
	public Text StarText;
	public Text LabelTimeVipText;
	public Text LabelTimeSuperVipText; 
	public RectTransform MySelfTransform;

	
	public ImageUIHelper VipButton;
	public Image VipButtonBuyed;
	public ImageUIHelper FlectButton;
	public GameObject ObjSuperVip;
	public GameObject TrialVipObj;

	public GameObject ObjShieldSuperVipDisable;
	public Button ObjShieldSuperVipEnable;
	public Image ImgSuperVipShield;
	

	/// <summary>
	/// Points at either the VIP or the super-VIP label, whichever InitVip chose last. Timer ticks
	/// write into it.
	/// </summary>
	private Text _labelTime;

	private const int ShowPosX = 0;
	private const int ShowPosY = 0;
	/// <summary>
	/// Hide slides the bar's anchored x to 1000, and Show slides it back to 0.
	/// </summary>
	private const int HidePosX = 1000;
	
	
	private const float TimeTween = 1f;
	private const float TimeTweenClose = 0.3f;
	

	public List<ShieldItemView> lstShieldItem;	
	public Animator vipShieldAnimator;
	
	
	private bool _isCanMoveMenu = true;
	
	
	
	public void Start ()
	{
		GameModel.Api.Me.BaseData.Star.AddLsn(OnStarChange, true);
		
		GameController.Api.AddUiActionListener(OnUiActionChange);
		
		GameModel.Api.Me.Shield.AddLsn(OnShieldChange, true);
		GameModel.Api.OnGoldChange += OnNotifyGoldChange;
		GameModel.Api.OnFlectChange += OnFlectChange;
		GameModel.Api.OnVipChange += OnVipChange;
		GameController.Api.OnTrialVipChange += OnTrialVipChange;

		_labelTime = LabelTimeVipText;
		
		// The shield animator stays hidden until a reflect activation plays it.
		vipShieldAnimator.gameObject.SetActive(false);
		
		
		// Gold is set once here. Later changes arrive through OnNotifyGoldChange as a count-up.
		GoldText.text = Utils.GetMoneyFormat(GameModel.Api.Me.Gold.Data);

		
		InitVip();
	}


	public void Update()
	{
		if (_timeShieldVipCurrent > 0)
		{
			// Remaining time is the stored time minus the seconds elapsed. For example, stored 60,
			// total 120 and 30 s elapsed give 30, so the fill is 30/120 = 0.25.
			float currCountDown = _timeShieldVipCurrent - (UnityEngine.Time.realtimeSinceStartup - _startTime);
			float percent = currCountDown / _timeShieldVipTotal;
			ImgSuperVipShield.fillAmount = percent;
			// Run out: the click opens again, the stored time is spent, and the disabled icon shows as
			// InitVip would show it.
			if (currCountDown <= 0)
			{
				_timeShieldVipCurrent = 0;
				GameModel.Api.Me.BaseData.TimeShieldVipCurrent = 0;
				ObjShieldSuperVipDisable.SetActive(!ObjShieldSuperVipEnable.interactable);
			}
		}
	}
	
	

	void OnTrialVipChange(bool val)
	{
		TrialVipObj.SetActive(val);
		if(val)
		{
			// The trial icon pulses while the trial is active. Cancelling stops the loop when it
			// ends.
			LeanTween.scale(TrialVipObj, new Vector2(1.2f, 1.2f), 1).setLoopPingPong();
		}
		else
		{
			LeanTween.cancel(TrialVipObj);
		}
	}
	
	void OnVipChange()
	{
		InitVip();

		UpdateShieldUI();
	}
	
	
	void OnFlectChange()
	{
		InitFlect();
	}
	
	
	void InitVip()
	{
		bool isVip = GameModel.Api.Me.IsVip();


		ObjShieldSuperVipDisable.SetActive(false);
		
		if(isVip) {
			VipButton.gameObject.SetActive(true);
			bool isSuperVip = GameModel.Api.Me.IsSuperVip();
			if(isSuperVip) {
				VipButtonBuyed.enabled = true;
				// The model's cooldown is taken only when none is running locally, so rerunning
				// InitVip on a VIP change doesn't restart the countdown.
				if (_timeShieldVipCurrent == 0)
				{
					_timeShieldVipCurrent = GameModel.Api.Me.BaseData.TimeShieldVipCurrent;
					_timeShieldVipTotal = GameModel.Api.Me.BaseData.TimeShieldVipTotal;
					_startTime = Time.realtimeSinceStartup;
				}

				
				// The shield button is clickable only when the model says a shield is available.
				// The disabled overlay appears only when no cooldown is running either, and an
				// available button pulses.
				ObjShieldSuperVipEnable.interactable = GameModel.Api.Me.BaseData.IsHaveShieldVip;
				if (!ObjShieldSuperVipEnable.interactable)
				{
					if (_timeShieldVipCurrent == 0)
					{
						ObjShieldSuperVipDisable.SetActive(true);
					}
				}
				else
				{
					LeanTween.scale(ObjShieldSuperVipEnable.gameObject, new Vector2(1.2f, 1.2f), 1).setLoopPingPong();
				}

				ObjSuperVip.SetActive(true);
				_labelTime = LabelTimeSuperVipText;
			} else {
				ObjSuperVip.SetActive(false);
				VipButtonBuyed.enabled = true;
				_labelTime = LabelTimeVipText;
			}
			

			
			_labelTime.text = Utils.GetShortTimeFormat(GameModel.Api.Me.TimeVip);


			// The "timevip" timer updates the label through OnUpdateTimeVip and ends VIP through
			// OnTimeVipStop, which runs InitVip again. Losing VIP stops this timer.
			Timer.Api.NewTimer("timevip", GameModel.Api.Me.GetTimerVip(), OnUpdateTimeVip, OnTimeVipStop);
		} else {
			VipButtonBuyed.enabled = false;
			VipButton.gameObject.SetActive(false);
			Timer.Api.Stop("timevip", false);
			_labelTime.text = string.Empty;
		}
		
		FlectButton.gameObject.SetActive(isVip);
		
		InitFlect();
	}

	
	
	void InitFlect()
	{
		// Any earlier pulse is cancelled and the scale reset, so switching away from status 2
		// leaves the button at normal size.
		LeanTween.cancel(FlectButton.gameObject);
		
		// Status 2 is the only one FlectOnclick accepts, and the only one that pulses to invite a
		// click.
		switch(GameModel.Api.Me.ActiveFlectStatus) {
		case 0:
			FlectButton.SetSprite("btn_vip_shield_off", false);
			break;
		case 1:
			FlectButton.SetSprite("btn_vip_shield_on", false);
			break;
		case 2:
			FlectButton.SetSprite("btn_vip_shield", false);
			
			LeanTween.scale(FlectButton.gameObject, new Vector2(1.2f, 1.2f), 1).setLoopPingPong();
			break;
		}
		
		FlectButton.transform.localScale = Vector3.one;

		StartCoroutine(Waiting());
	}
	
	IEnumerator Waiting()
	{
		yield return null;
	}

	void OnTimeVipStop()
	{
		GameModel.Api.Me.UpdateEndVip();
		
		InitVip();
	}


	void OnUpdateTimeVip(float val)
	{
		if(_labelTime != null) {
			_labelTime.text = GameUtils.GetTextTime(val);
		}
	}

	void OnNotifyGoldChange()
	{
		StartCoroutine(PlusGold());
	}

	/// <summary>
	/// Counts linearly from LastData to Data over 2 s of game time. For example, going from 1000 to
	/// 3000, the label shows 1500 after 0.5 s.
	/// </summary>
	IEnumerator PlusGold()
	{
		long startGold = GameModel.Api.Me.Gold.LastData;
		long target = GameModel.Api.Me.Gold.Data;
		float maxTime = 2;
		float delTime = 0;
		float startTime = Time.time;
		while (delTime < maxTime)
		{
			delTime = Time.time - startTime;
			GoldText.text = Utils.GetMoneyFormat((long)System.Math.Round(startGold + (target - startGold)*delTime/maxTime ));
			yield return null;
		}
		// The last loop frame can pass 2 s and overshoot, so the exact target is written at the
		// end.
		GoldText.text = Utils.GetMoneyFormat(target);

	}


	/// <summary>
	/// The slots are always redrawn. Values below 1 skip the pop animation.
	/// </summary>
	void OnShieldChange(int val)
	{
		
		UpdateShieldUI();
		
		if (val < 1)
		{
			return;
		}
		
		// The slot holding the newest shield pops once, for example lstShieldItem[2] when val is
		// 3. Values larger than the slot list are ignored.
		if(GameModel.Api.IsPlusShield && val <= lstShieldItem.Count)
		{
			LeanTween.scale(lstShieldItem[val-1].gameObject, new Vector3(1.5f ,1.5f ,1) ,0.5f).setLoopPingPong(1);
		}
	}




	void OnUiActionChange(UiActionName val)
	{
		// The first group of actions slides the bar out and the second slides it back in.
		// ShowPetScreen also shows it, while ClosePetScreen only redraws VIP state, and other
		// actions leave it alone.
		switch (val) {
			
		case UiActionName.ShowMenu:		
		case UiActionName.HideAllUi:

		case UiActionName.ShowLeaderBoard:
		case UiActionName.ShowNews:
		case UiActionName.ShowInviteFriend:
		case UiActionName.ShowCashShopGold:
		case UiActionName.ShowCashShopSpin:
		case UiActionName.ShowCashShopGem:
		case UiActionName.ShowCashShopVip:
		case UiActionName.ShowCashShopItem:
		case UiActionName.ShowMission:
		case UiActionName.ShowVipInfo:
		case UiActionName.ShowFirstGift:
		case UiActionName.ShowFarm:
		case UiActionName.ShowSanBoss:
			Hide();
			break;
			
		case UiActionName.HideMenu:
		case UiActionName.ShowNormal:
		case UiActionName.ShowIslands:

		case UiActionName.CloseLeaderBoard:
		case UiActionName.CloseNews:
		case UiActionName.CloseInvifriend:
		case UiActionName.CloseCashShop:
		case UiActionName.CloseMission:
		case UiActionName.CloseVipInfo:
		case UiActionName.CloseFirstGift:
		case UiActionName.CloseFarm:
		case UiActionName.CloseSanBoss:
			Show();
			break;
			
		case UiActionName.ShowPetScreen:
			Show ();
			break;
			
		case UiActionName.ClosePetScreen:
			InitVip();
			break;
		}
	}


	void Hide()
	{
		// A call made while a slide is still running is dropped, not queued. Each slide starts
		// from the bar's current x.
		if (_isCanMoveMenu) {
			
			_isCanMoveMenu=false;
			
			LeanTween.value (gameObject, OnUpdatePos, MySelfTransform.anchoredPosition.x, HidePosX, TimeTween).setEase (LeanTweenType.easeOutExpo).setOnComplete(()=>{
				
				_isCanMoveMenu=true;
				
			});
			
		}
	}
	void Show()
	{
		
		if (_isCanMoveMenu) {
			
			_isCanMoveMenu=false;
			
			LeanTween.value (gameObject, OnUpdatePos, MySelfTransform.anchoredPosition.x, ShowPosX, TimeTweenClose).setEase (LeanTweenType.linear).setOnComplete(()=>{
				
				_isCanMoveMenu=true;
				
			});
			
		}
	}
	
	void OnUpdatePos(float val)
	{
		MySelfTransform.anchoredPosition = new Vector2 (val, 0);
	}
	
	public void OnStarChange(int val)
	{
		StarText.text = val.ToString ();
	}
	
	/// <summary>
	/// Works in three passes: hide every slot, mark slots up to MaxShield as empty, then fill slots
	/// up to the current count. With 5 slots, max 3 and current 1, slot 0 is full, slots 1-2 are
	/// empty and slots 3-4 are hidden, and counts above the slot count are clamped.
	/// </summary>
	public void UpdateShieldUI()
	{
		int currentShield = GameModel.Api.Me.Shield.Data;
		int maxShield = GameModel.Api.Me.MaxShield;
		
		for (int i = 0; i < lstShieldItem.Count; i++)
		{
			lstShieldItem[i].HideMe();
		}
		
		for (int i = 0; i < maxShield && i < lstShieldItem.Count; i++)
		{
			lstShieldItem[i].ShowEmpty();
		}
		
		for (int i = 0; i < currentShield && i < lstShieldItem.Count; i++)
		{
			lstShieldItem[i].ShowFull();
		}
	}

	// TrialVipButton On Clicked
	public void TrialVipOnclick()
	{
		if (!GameController.Api.IsReady)
			return;
		
		GameController.Api.SetUiAction(UiActionName.ShowMission);
        
    }


	public void OnBuyGoldClicked()
	{
		if (!GameController.Api.IsReady)
			return;
		
		GameController.Api.SetUiAction(UiActionName.ShowCashShopGold);
	}

	public void VipOnclick()
	{
		if (!GameController.Api.IsReady)
			return;
		SoundFxController.Api.PlayClickOnMenu();
		GameController.Api.SetUiAction(UiActionName.ShowCashShopVip);
	}
	
	public void FlectOnclick()
	{
		if (!GameController.Api.IsReady)
			return;
		
		// Only status 2 can be activated. Other states ignore the click.
		if(GameModel.Api.Me.ActiveFlectStatus != 2)
			return;
		
		SoundFxController.Api.PlayGetShield();
		GameService.Api.RequestActiveFlect(OnSubmitFlectComplete);
	}
	
	
	void OnSubmitFlectComplete(object[] obj)
	{
		vipShieldAnimator.gameObject.SetActive(true);
		vipShieldAnimator.Play("get_vip_shield");
		InitFlect();
	}

	public void ShieldVipOnClick()
	{
		// Clicks are ignored while a cooldown is counting down.
		if (_timeShieldVipCurrent > 0)
		{
			return;
		}

		GameService.Api.RequestActiveShieldSuperVip(OnShieldVipOnClickComplete);
	}

	public void OnShieldVipOnClickComplete(object[] obj)
	{
		LeanTween.cancel(ObjShieldSuperVipEnable.gameObject);
		LeanTween.scale(ObjShieldSuperVipEnable.gameObject, Vector3.one * 3, 0.1f)
			.setLoopPingPong(1)
			.setOnComplete(() =>
			{
				LeanTween.scale(ObjShieldSuperVipEnable.gameObject, Vector3.one, 0);
			});
		// The server reply's first element carries the new cooldown. _startTime is reset so Update
		// drains it from now.
		Dictionary<string, object> data = (Dictionary<string, object>)obj [0];
		_timeShieldVipCurrent = Utils.Get<int>(data, "TimeShieldVipCurrent", true);
		_timeShieldVipTotal = Utils.Get<int>(data, "TimeShieldVipTotal", true);
		_startTime = Time.realtimeSinceStartup;
	}
	
	
	public void AnimActiveShieldComplete()
	{
		vipShieldAnimator.gameObject.SetActive(false);
		
	}



}
