/*
 * Runs the boss-fight screen. LoadMe builds it under the "2dui" canvas, and Start subscribes to
 * GameModel events, caches prefabs and loads the boss asynchronously. When the boss arrives,
 * OnLoadBossBundleComplete fills the labels, resumes any saved shield and starts the target loop.
 * In that loop CreteNoteButton waits a random delay and asks the server for a target; the reply
 * schedules the next target and spawns a note button. Tapping a target sends a shoot request, and
 * that reply drives the effect, the damage and rank labels and the reward items. A running shield
 * (_isShieldExit) pauses the loop, and EndEvent or BossDie show the reward board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This calss manager when user play San Boss
/// </summary>
public class SanBossController : MonoBehaviour
{
	/// <summary>
	/// Static handle to the instance whose Start ran last.
	/// </summary>
	public static SanBossController Api;

	public RectTransform RectTransform;
	public BarHealthBossView BarHealthBossView;
	public ShieldControler ShieldView;
	public TimeShieldHunterBossView TimeShieldHunterBossView;
	public RawImage AvatarImage;
	public Button BtnClose;
	public Button BtnBreakShielByGem;
	public Text LabelDamageUser;
	public Text LabelRankUser;
	public Text LabelNameBoss;
	public Text LabelCostForShoot;
	public Text LabelGoldForUser;
	public Text LabelCostForBreakShield;

    /// <summary>
    /// Set once the reward board opens. While it is true, ShowRewardBoard returns early and
    /// ShieldControler ignores shield taps.
    /// </summary>
    public bool IsPopupOpen;
    /// <summary>
    /// Set by EndEvent or BossDie. It stops target requests and makes OnCompleteReceiveResult drop
    /// later replies.
    /// </summary>
    public bool IsBossDie;

	/// <summary>
	/// The idle animation to go back to after a laugh. OnEvent updates it when a hit animation
	/// completes with loop count 3.
	/// </summary>
	private string _lastAnim = "idle";
	private GameObject _objBoss;
	private GameObject _objPrefabEffectBossBad;
	private GameObject _objPrefabEffectBossCool;
	private GameObject _objPrefabEffectBossPerfect;
	private GameObject _objPrefabDamHunterBoss;
	private GameObject _objPrefabItemRewardFlyIntoRewardList;
	private GameObject _objPrefabNoteButton;
	private Transform _transform3D;
	private List<NoteButtonView> _listObjNoteButton;
	private SkeletonAnimation _bossSkeletonAnimation;

	/// <summary>
	/// World position of the last tapped target. Hit effects and reward items start from here.
	/// </summary>
	private Vector3 _posEffectResult;
	private Vector3 _destinyPosForItemReward;
	/// <summary>
	/// Damage value the next PlusDam count-up starts from. PlusDam sets it to its target when it
	/// finishes.
	/// </summary>
	private int _startDam;
	/// <summary>
	/// Set only by EndEvent. It keeps OnEvent from returning from the laugh to an idle animation.
	/// </summary>
	private bool _isOutTime;
	/// <summary>
	/// True while a shield countdown runs. It blocks new target requests and shoot results.
	/// </summary>
	private bool _isShieldExit;
	/// <summary>
	/// Keeps the reward coroutine looping until every id in its list has been spawned.
	/// </summary>
	private bool _isStillCreate;
	private Coroutine _coroutineCreateRewardItem;
	/// <summary>
	/// Minimum and maximum wait between targets in seconds, converted from millisecond config
	/// values.
	/// </summary>
	private float _minDelayTarget;
	private float _maxDelayTarget;

	/// <summary>
	/// Builds the screen from its prefab, parents it under the object tagged "2dui" and wires the
	/// close button to DestroyMe.
	/// </summary>
	public static SanBossController LoadMe()
	{
		BundleData bundleData = new BundleData();
		GameObject prefab = bundleData.GetPrefabSanBossView();
		GameObject obj = Instantiate(prefab);

		SanBossController sanBossController = obj.GetComponent<SanBossController>();

		RectTransform rt = GameObject.FindGameObjectWithTag ("2dui").GetComponent<RectTransform> ();

		if (rt == null) {
			Debug.Log ("rt is null");
		}

		// Passing false keeps the prefab's local layout instead of its world position.
		sanBossController.RectTransform.SetParent (rt, false);
		sanBossController.BtnClose.onClick.AddListener(delegate {
			sanBossController.DestroyMe();
		});

		return sanBossController;
	}

	private void Start()
	{
        // Each handler added here is removed again in OnCompleteDestroyMe.
        Api = this;
        GameModel.Api.OnEnableShield += OnOpenShield;
        GameModel.Api.OnGoldChange += OnNotifyGoldChange;
        GameModel.Api.OnUpdateBossLife += BarHealthBossView.UpdateLife;
		// The avatar URL is the configured format string filled with the player's Facebook id.
		ResourceUtils.SetTextureFromUrl (AvatarImage, string.Format (GameModel.Api.Config.UrlAvatarFacebook, GameModel.Api.Me.BaseData.FacebookId));

		BundleData bundleData = new BundleData();
		_objPrefabNoteButton = bundleData.GetPrefabNoteButton();
		_objPrefabEffectBossBad = bundleData.GetPrefabEffectBossBad();
		_objPrefabEffectBossCool = bundleData.GetPrefabEffectBossCool();
		_objPrefabEffectBossPerfect = bundleData.GetPrefabEffectBossPerfect();
		_objPrefabDamHunterBoss = bundleData.GetPrefabDamageHunterBoss();
		_objPrefabItemRewardFlyIntoRewardList = bundleData.GetPrefabItemRewardFlyIntoRewardList();

		// The boss loads asynchronously, so the boss object, 3D parent, skeleton and target list
		// are only set once OnLoadBossBundleComplete runs.
		AssetBundleLoader.Api.LoadBoss("boss", OnLoadBossBundleComplete);
        // Replaces any inspector value with the Shield child of the island camera object.
        ShieldView = GameObject.Find("Cam_HunterBoss_Island").transform.FindChild("Shield").GetComponent<ShieldControler>();
		_destinyPosForItemReward = GameObject.Find ("DestinyPosForItemReward").transform.position;
	}

	/// <summary>
	/// Runs once the boss asset arrives. Everything that needs the boss skeleton or the 3D parent
	/// starts here, ending with the first target request.
	/// </summary>
	private void OnLoadBossBundleComplete(GameObject bundle)
	{
		this._transform3D = GameObject.Find ("Cam_HunterBoss_Island").transform;
		this._objBoss = Instantiate (bundle);
		this._objBoss.transform.SetParent (_transform3D);
		this._objBoss.transform.localPosition = new Vector3 (0f, -0.3f, 6.41f);
		this._bossSkeletonAnimation = _objBoss.GetComponent<SkeletonAnimation> ();
		// OnEvent runs every time a boss animation completes.
		_bossSkeletonAnimation.state.Complete += OnEvent;

        HunterBossEventInfo info = GameModel.Api.hunterBossEventInfo;

        this.BarHealthBossView.Init(info.LifeBossLeft, info.LifeBossTotal);
        this.BarHealthBossView.SetTimeCoundDown(info.TimeBossLeft);

        this.LabelNameBoss.text = info.BossName;
        // The cost is shown in thousands with a K suffix, so 25000 becomes "25K".
        this.LabelCostForShoot.text = info.CostForShoot / 1000 + "K";
        this.LabelCostForBreakShield.text = info.CostForBreakShield + " GEM";

		_startDam = info.DamUser;
        this.LabelDamageUser.text = _startDam + " " + com.torlabex.LanguageManager.api.GetKey ("ID_MAU");
        this.LabelRankUser.text = com.torlabex.LanguageManager.api.GetKey ("ID_HANG") + info.RankUser;
		this.LabelGoldForUser.text = Utils.GetMoneyFormat (GameModel.Api.Me.Gold.Data);

		// Chooses the idle animation from the boss's current health share.
		SetAnimOfBoss ();

		// The list is created before the shield restore below. OnContinueOpenShield reaches
		// ShieldExit, which calls RemoveNoteButton and reads this list.
		_listObjNoteButton = new List<NoteButtonView>();

		// check if have shield left
		if (PlayerPrefs.HasKey ("PrefsKeyTimeShieldCoundDown")) {
			int totalTime = PlayerPrefs.GetInt ("PrefsKeyTimeShieldTotal");
			int curTime = PlayerPrefs.GetInt ("PrefsKeyTimeShieldCoundDown");
			int startTime = PlayerPrefs.GetInt ("PrefsKeyTimeShieldStart");

			if (totalTime > 0) {
				OnContinueOpenShield (totalTime, curTime, startTime);
			}
		}

        // For example, config values of 1500 and 3000 give a random wait of 1.5 to 3 seconds.
        _minDelayTarget = GameModel.Api.hunterBossEventInfo.MinDelayTarget / 1000f;
        _maxDelayTarget = GameModel.Api.hunterBossEventInfo.MaxDelayTarget / 1000f;

		CreteNoteButton ();
	}

	/// <summary>
	/// The server is asked to let the player leave first; the screen is torn down only in the reply
	/// callback.
	/// </summary>
	public void DestroyMe() {
        GameService.Api.RequestLeaveHunterBoss(OnCompleteDestroyMe);
	}

    /// <summary>
    /// Returns to the home scene, removes the event handlers added in Start, pauses any running
    /// shield, then destroys the targets, the boss and this screen.
    /// </summary>
    public void OnCompleteDestroyMe(object[] obj) {
        GameService.Api.RequestLeaveHunterBoss (OnCompleteReceiveResult);
		BackgroundSoundController.instance.PlayBackgroundDefault ();
        GameController.Api.SetSceneState(SceneName.Home);
        GameModel.Api.OnEnableShield -= OnOpenShield;
        GameModel.Api.OnGoldChange -= OnNotifyGoldChange;
        GameModel.Api.OnUpdateBossLife -= BarHealthBossView.UpdateLife;
		// PauseShield acts only while a countdown runs. It stores the total time, the remaining
		// time and a wall-clock start, so a later load can resume the shield.
		TimeShieldHunterBossView.PauseShield ();

		RemoveNoteButton ();
		Destroy (this._objBoss);
        Destroy(gameObject);
    }
		
	public void ShowRewardBoard() {
        // Guards against stacking boards when both end paths or repeated calls reach here.
        if (IsPopupOpen) return;

        IsPopupOpen = true;
		BundleData bundleData = new BundleData();
		GameObject prefab = bundleData.GetPrefabRewardBoardSanBoss();
		GameObject obj = Instantiate(prefab);

		RectTransform rt = obj.GetComponent<RectTransform> ();
		rt.SetParent (this.transform, false);
		// The board is placed 2000 units above centre in local space before the reward list is
		// requested.
		obj.transform.localPosition = new Vector3 (0f, 2000f, 0f);

        GameService.Api.RequestListHunterItemReward();
	}
		
	private void OnNotifyGoldChange()
	{
		StartCoroutine (PlusGold ());
	}

	/// <summary>
	/// Counts the gold label from the previous value to the current one over 2 seconds, in step
	/// with elapsed time. For example, 1000 to 3000 shows 2000 after 1 second. The last frame can
	/// overshoot, so the final line writes the exact target.
	/// </summary>
	private IEnumerator PlusGold()
	{
		long startGold = GameModel.Api.Me.Gold.LastData;
		long target = GameModel.Api.Me.Gold.Data;
		float maxTime = 2f;
		float delTime = 0f;
		float startTime = Time.time;

		while (delTime < maxTime) {
			delTime = Time.time - startTime;
			LabelGoldForUser.text = Utils.GetMoneyFormat ( Mathf.RoundToInt(startGold + (target - startGold) * delTime / maxTime));
			yield return null;
		}

		LabelGoldForUser.text = Utils.GetMoneyFormat (target);
	}

    /// <summary>
    /// Schedules one target request after a random delay between the configured bounds.
    /// </summary>
    public void CreteNoteButton()
    {
        float waitTime = Random.Range(this._minDelayTarget, this._maxDelayTarget);
        StartCoroutine(DoCreteNoteButton(waitTime));
	}

	private IEnumerator DoCreteNoteButton(float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
        // Checked after the wait, so a boss death or a shield raised during the delay cancels this
        // request. The loop then stays stopped until FinishShield calls CreteNoteButton again.
        if (!this.IsBossDie && !_isShieldExit) {
            GameService.Api.RequestCreateTargetShootBoss(CreteNoteButtonComplete);
		}
	}

    private void CreteNoteButtonComplete(object[] objs) {
        // The next target is scheduled before this one is spawned, so the loop continues as long
        // as replies keep arriving.
        CreteNoteButton();

        GameObject gbNoteSelf = Instantiate(this._objPrefabNoteButton);
        gbNoteSelf.transform.SetParent(_transform3D, false);
        NoteButtonView noteBtView = gbNoteSelf.GetComponent<NoteButtonView>();
        noteBtView.EnableButtonNote(1f, this, _transform3D);

        // random position for this object
        noteBtView.transform.localPosition = new Vector3(Random.Range(-3f, 3f), Random.Range(-1f, 4f), 5f);

        // Tracked so that RemoveNoteButton and OnOpenShield can reach every live target.
        _listObjNoteButton.Add(noteBtView);
    }

	/// <summary>
	/// A target calls this when it ends. Only a touch sends a shoot request, but the target leaves
	/// the list either way.
	/// </summary>
	public void OnClickButtonNote(Vector3 pos, bool isTouch, NoteButtonView buttonNote) {
		if (isTouch) {
            SoundFxController.Api.PlayTouchTarget();
			// Stored before the request so that the reply's effect and rewards appear where this
			// target was.
			this._posEffectResult = pos;
            GameService.Api.RequestShootBoss(OnCompleteReceiveResult);
        }

		this._listObjNoteButton.Remove (buttonNote);
	}

    /// <summary>
    /// Handles the shoot reply by reading the result, rewards, damage and rank from the first
    /// response element. Replies that arrive after the boss dies or while a shield runs are
    /// dropped.
    /// </summary>
    public void OnCompleteReceiveResult(object[] responseData) {
        if (this.IsBossDie || _isShieldExit) return;

        SetAnimOfBossBeShoot();

        List<string> listRewardId = new List<string>();
        Dictionary<string, object> data = (Dictionary<string, object>)responseData[0];
        // The value of rs picks the effect: 0 is perfect, 1 is cool, and anything else is bad,
        // which also plays the boss laugh once.
        int result = Utils.Get<int>(data, "rs", true);

        int goldReward = Utils.Get<int>(data, "grhb", true);
        if (goldReward > 0) {
            // Gold and gem rewards use fixed item ids, while an item reward uses its asset name
            // prefix.
            listRewardId.Add("item_1");
        }

        int gemReward = Utils.Get<int>(data, "gemrhb", true);
        if (gemReward > 0) {
            listRewardId.Add("item_gem");
        }

        Dictionary<string, object> itemReward = Utils.Get<Dictionary<string, object>>(data, "irhb", true);
        string assetNamePrefix = Utils.Get<string>(itemReward, "assetNamePrefix", true);
        if (assetNamePrefix != null) {
            listRewardId.Add(assetNamePrefix);
        }

        GameObject effect = null;
        switch (result) {
        case 0:
            effect = Instantiate(this._objPrefabEffectBossPerfect);
            SoundFxController.Api.PlayShootPefect();
            break;
        case 1:
            effect = Instantiate(this._objPrefabEffectBossCool);
            SoundFxController.Api.PlayShootCool();
            break;
        default:
            effect = Instantiate(this._objPrefabEffectBossBad);
            // Set to not loop so the laugh ends; OnEvent then returns to _lastAnim.
            _bossSkeletonAnimation.loop = false;
            _bossSkeletonAnimation.AnimationName = "laugh";
            SoundFxController.Api.PlayShootBossLaught();
            break;
        }

        effect.transform.SetParent(_transform3D);
        effect.GetComponent<EffectHunterBossView>().Play();
        if (effect != null) {
            effect.transform.position = this._posEffectResult;
        }

        int damage = Utils.Get<int>(data, "damage", true);
        // Counts from the last shown damage up to the reply's damage total.
        StartCoroutine(PlusDam(_startDam, damage, LabelDamageUser));

        GameObject gbDam = Instantiate(this._objPrefabDamHunterBoss);
        gbDam.transform.SetParent(this.transform);
        // The damage popup sits on this UI, so the boss's world position is converted to screen
        // space.
        gbDam.transform.position = Camera.main.WorldToScreenPoint(this._objBoss.transform.position);
        // SetDam destroys the popup when currentDamage is 0.
        gbDam.GetComponent<vDamageShootBoss>().SetDam(Utils.Get<int>(data, "currentDamage", true));

        int rank = Utils.Get<int>(data, "rank", true);
        this.LabelRankUser.text = com.torlabex.LanguageManager.api.GetKey ("ID_HANG") + rank;

        // Rewards are released one by one by the coroutine below.
        if (listRewardId.Count > 0) {
            _isStillCreate = true;
            _coroutineCreateRewardItem = StartCoroutine(CreateReward(listRewardId));
        }
    }

    /// <summary>
    /// Picks the hit animation by health: above 0.8 gives idle_hit, above 0.5 gives idle2_hit, and
    /// anything lower gives idle3_hit. For example, 0.6 gives idle2_hit. The animation loops until
    /// OnEvent sees it complete with loop count 3.
    /// </summary>
    private void SetAnimOfBossBeShoot()
    {
        _bossSkeletonAnimation.loop = true;
        if (this.BarHealthBossView.PercentHealth > 0.8f) {
            _bossSkeletonAnimation.AnimationName = "idle_hit";
        } 
        else if (this.BarHealthBossView.PercentHealth > 0.5f) {
            _bossSkeletonAnimation.AnimationName = "idle2_hit";
        } 
        else {
            _bossSkeletonAnimation.AnimationName = "idle3_hit";
        }
        SoundFxController.Api.PlayShootBossHit();
    }

	/// <summary>
	/// Uses the same health thresholds as SetAnimOfBossBeShoot, so 0.9 gives idle and 0.3 gives
	/// idle3.
	/// </summary>
	private void SetAnimOfBoss ()
	{
		if (this.BarHealthBossView.PercentHealth > 0.8f) {
            this._bossSkeletonAnimation.AnimationName = "idle";
        } 
        else if (this.BarHealthBossView.PercentHealth > 0.5f) {
            this._bossSkeletonAnimation.AnimationName = "idle2";
        } 
        else {
            this._bossSkeletonAnimation.AnimationName = "idle3";
        }
	}

	/// <summary>
	/// Spawns one reward item per id, 0.5 seconds apart, so three ids take 1.5 seconds. The loop
	/// ends after the last id.
	/// </summary>
	private IEnumerator CreateReward(List<string> listId)
	{
		int index = 0;

		while (_isStillCreate) {
			yield return new WaitForSeconds (0.5f) ;
			CreateReward (listId [index]);
			if (++index >= listId.Count) {
				_isStillCreate = false;
				StopCoroutine(_coroutineCreateRewardItem);
				yield return null;
			}
		}
	}

	/// <summary>
	/// Spawns one item at the last hit position and sends it toward the reward list point found in
	/// Start.
	/// </summary>
	public void CreateReward(string rewardId) {
		// create reward from button note
		GameObject gbRewardSelf = Instantiate(this._objPrefabItemRewardFlyIntoRewardList);
		gbRewardSelf.transform.SetParent(this._transform3D, false);
		ItemRewardHunterBossView rwView = gbRewardSelf.GetComponent<ItemRewardHunterBossView>();
		rwView.transform.position = this._posEffectResult;
		rwView.ChangeItem(rewardId, _destinyPosForItemReward);
	}

    /// <summary>
    /// Works like PlusGold but adds the localized ID_MAU word. For example, 100 to 300 shows 200
    /// after 1 second.
    /// </summary>
    private IEnumerator PlusDam(int start, int target, Text label)
    {
        float maxTime = 2f;
        float delTime = 0f;
        float startTime = Time.time;

        while (delTime < maxTime)
        {
            delTime = Time.time - startTime;
			label.text = Utils.GetMoneyFormat( Mathf.RoundToInt(start + (target - start) * delTime / maxTime)) + " " + com.torlabex.LanguageManager.api.GetKey ("ID_MAU");
            yield return null;
        }
		_startDam = target;
		label.text = target + " " + com.torlabex.LanguageManager.api.GetKey ("ID_MAU");
	}

	/// <summary>
	/// Runs on each animation completion. A hit animation switches to its matching idle, and
	/// records it in _lastAnim, when completed with loop count 3. After the laugh, _lastAnim plays
	/// again unless the event has ended.
	/// </summary>
	void OnEvent (Spine.AnimationState state, int trackindex, int loopcount)
	{
		this._bossSkeletonAnimation.loop = true;

		// The switch matches the string form of the animation state.
		switch(state.ToString()) {
		case "idle_hit":
			if (loopcount == 3) { 
				_lastAnim = "idle";	
				this._bossSkeletonAnimation.AnimationName = _lastAnim;
			}
			break;
		case "idle2_hit":
			if (loopcount == 3) { 
				_lastAnim = "idle2";
				this._bossSkeletonAnimation.AnimationName = _lastAnim;
			}
			break;
		case "idle3_hit":
			if (loopcount == 3) { 
				_lastAnim = "idle3";
				this._bossSkeletonAnimation.AnimationName = _lastAnim;
			}
			break;
		case "laugh":
			this._bossSkeletonAnimation.loop = true;
			if (!this._isOutTime)
				this._bossSkeletonAnimation.AnimationName = _lastAnim;
			break;
		}
	}

	/// <summary>
	/// Walks backwards so that RemoveAt does not shift the entries still to visit. Each target is
	/// told to remove itself before it leaves the list.
	/// </summary>
	private void RemoveNoteButton()
	{
		if (_listObjNoteButton.Count > 0) {
			for (int i = _listObjNoteButton.Count - 1; i >= 0; i--) {
				_listObjNoteButton [i].RemoveNoteButton ();
				_listObjNoteButton.RemoveAt (i);
			}
		}
	}

	/// <summary>
	/// Handler for GameModel's shield event. It blocks new targets, tells each live target it is
	/// out of time, and starts the countdown at its full length.
	/// </summary>
	public void OnOpenShield(int totalTime)
	{
		_isShieldExit = true;
		for (int i = 0; i < _listObjNoteButton.Count; i++) {
			_listObjNoteButton [i].OnOutTime ();
		}
		TimeShieldHunterBossView.SetTimeShield (totalTime, totalTime, this);
	}

	/// <summary>
	/// Resumes a saved shield at load, when the target list has just been created empty.
	/// </summary>
	public void OnContinueOpenShield(int totalTime, int curTime, int startTime)
	{
		_isShieldExit = true;
		TimeShieldHunterBossView.ContinueShield (totalTime, curTime, startTime, this);
	}

	/// <summary>
	/// Each shield tap removes one second from the countdown.
	/// </summary>
	public void OnClickOnShield ()
	{
        SoundFxController.Api.PlayShieldHit();
		TimeShieldHunterBossView.DecreseaTime ();
	}

	/// <summary>
	/// Called when the countdown ends. It lets targets spawn again and restarts the target loop.
	/// </summary>
	public void FinishShield ()
	{
		_isShieldExit = false;
		ShieldView.FinishShield ();
		CreteNoteButton ();
	}

	/// <summary>
	/// Called by the countdown view when a shield starts. It enables the gem button, slides the
	/// shield halves in and clears every target.
	/// </summary>
	public void ShieldExit () {
		BtnBreakShielByGem.interactable = true;
		ShieldView.ShieldExit (this);
		RemoveNoteButton ();
	}

	/// <summary>
	/// Runs after the slide-in ends; the countdown view then scales in and starts counting.
	/// </summary>
	public void ShieldExitComplete () {
		TimeShieldHunterBossView.ShieldExit ();
	}

	public void BreakShielByGem () {
		// Stays disabled until the next ShieldExit, so only one break request is sent per shield.
		// The remaining seconds are sent truncated to an int.
		BtnBreakShielByGem.interactable = false;
		GameService.Api.RequestBreakShield (OnBreakShieldComplete, (int)TimeShieldHunterBossView.RemainTime);
	}

	private void OnBreakShieldComplete (object[] objs) {
		// Ending the countdown leads back to FinishShield on this controller.
		TimeShieldHunterBossView.FinishShield ();
	}

    /// <summary>
    /// Called when event time runs out. It marks the boss dead so spawning and shoot replies stop,
    /// plays the laugh and the lose effect, stops the boss timer, ends any shield and shows the
    /// reward board after 3 seconds.
    /// </summary>
    public void EndEvent() {
        _isOutTime = true;
        this.IsBossDie = true;
		_bossSkeletonAnimation.loop = false;
		_bossSkeletonAnimation.AnimationName = "laugh";

        BundleData bundleData = new BundleData();
        GameObject prefab = bundleData.GetPrefabEffectLose();
        GameObject eff = Instantiate(prefab);
        eff.transform.SetParent(_transform3D.FindChild("Island"), false);
        eff.GetComponentInChildren<Animation>().Play();
        eff.SetActive(false);
        eff.SetActive(true);
		BarHealthBossView.StopTimeCoundDown ();

        this.TimeShieldHunterBossView.FinishShield();

        this.Invoke("DoBossDie", 3);
    }

	/// <summary>
	/// The winning path follows EndEvent with the fall animation and the win effect, but leaves
	/// _isOutTime unset.
	/// </summary>
	public void BossDie () {
        this.IsBossDie = true;
		_bossSkeletonAnimation.loop = false;
		_bossSkeletonAnimation.AnimationName = "fall";
		this.TimeShieldHunterBossView.FinishShield();

        BundleData bundleData = new BundleData();
        GameObject prefab = bundleData.GetPrefabEffectWin();
        GameObject eff = Instantiate(prefab);
        eff.transform.SetParent(_transform3D.FindChild("Island"), false);
		eff.SetActive(false);
		eff.SetActive(true);

        Animation anim = eff.GetComponentInChildren<Animation>();
        anim.Play();

        this.Invoke("DoBossDie", 3);
    }

    /// <summary>
    /// Invoked by name 3 seconds after EndEvent or BossDie.
    /// </summary>
    private void DoBossDie() {
        this.ShowRewardBoard();
    }
}
