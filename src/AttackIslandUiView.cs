/*
 * Runs the attack screen. It loads the player's active pet as the gun model, shows the enemy's
 * avatar and island, and offers one target button for each island item the enemy owns. It sends
 * the chosen target to the server, then plays the fly, defend or reflect sequence and shows the
 * result. Most steps continue in callbacks: the pet load ends in OnLoadPetComplete, island loading
 * raises LoadingIslandComplete, and the island animation ends in AnimChangeIslandNewComplete.
 * GameController.Api.IsReady gates every button handler. ChangeIsland clears it, and this class
 * sets it again only in AnimChangeIslandNewComplete or when the spin-attack tutorial ends.
 * _currentSelect and _goldAttack carry the last chosen item and the gold it won from the submit
 * step into the animation, result and share steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttackIslandUiView : MonoBehaviour
{
	public GameObject ShipObj;
	public GameObject TreeObj;
	public GameObject HouseObj;
	public GameObject PetObj;
	public GameObject IconObj;
	public Animator AnimIslandChange;
	public CameraPathAnimator AnimSpinToAttack;
	public Animator GunAnimator;
	public IslandView AttackIsland;
	public GameObject InfoObj;
	public GameObject TopControlObj;
	public GameObject GunObj;
	public Transform TargetObj;
	public Transform MinionObj;
	public Transform CameraObj;
	
	
	public Transform Holder;
	public Transform HolderGun;
	
	
	
	public RawImage AvatarImage;
	public ImageUIHelper BorderAvatar;
	public Text InfoAttack;
	public Text TextName;
	
	
	
	public Text2 LoadingIsland;
	public Canvas c;

	/// <summary>
	/// The item chosen by the last *Onclick handler. AnimGunAttackComplete and
	/// AnimGunAttackInitEffect read it later to find the hit position and the item's new state.
	/// </summary>
	private ItemType _currentSelect;
	private bool _isLoaded;
	/// <summary>
	/// Gold won by the last submitted attack, taken from GetDifGold when the server replies. It
	/// stays set until the next reply and feeds both the result text and the share message.
	/// </summary>
	private long _goldAttack;
	/// <summary>
	/// The pet instance currently under HolderGun. It is destroyed before a new one is created, so
	/// repeated loads leave a single model.
	/// </summary>
	private GameObject _goPetDetail;
	


	public FriendListView FriendsView;
	public RevengeListView RevengeView;
	public NeighborListView NeighborView;

	public ManageTut tutSpinAttack;

	public void Awake()
	{
		// The canvas is cached so that ShowUi can toggle it after moving the buttons.
		c = this.GetComponent<Canvas>();
	}




    public void ShowAttackBegin()
    {
		// Target buttons from the previous enemy are hidden so they can't be clicked while the pet
		// and island load.
		_isLoaded = false;
		HideAllUi();
		
		gameObject.SetActive(true);
		// The load is asynchronous, and setup continues in OnLoadPetComplete once the prefab
		// arrives.
		LoadPet();
	}




	void LoadPetComplete()
	{
		// The gun is switched on here because ShowViewSpaceBegin, AnimGunAttackHideComplete and
		// Close switch it off.
		GunAnimator.gameObject.SetActive(true);
		GunAnimator.Play("minion_load");
		
		InitAvatar();
	}


	
	public void LoadPet()
	{
		AssetBundleLoader.Api.StartLoadModelMinion(GameModel.Api.Me.BaseData.activePet.petAsset, OnLoadPetComplete);
		
	}

	void OnLoadPetComplete(GameObject petPrefab)
	{
		// Clears the previous pet first, so a next-attack reload through OnGetNextAttackComplete
		// doesn't stack models.
		RemovePetDetail();
		
		_goPetDetail = Instantiate (petPrefab);
		_goPetDetail.name = "PetOnAttackIslandUiView";

		// The prefab must contain a direct child named bone_bullet and an AttackAnim component, or
		// the following lines throw. GunObj now points at the pet's own bullet, which
		// AnimGunAttackComplete hides.
		GunObj = _goPetDetail.transform.FindChild ("bone_bullet").gameObject;
		
		Transform trans = _goPetDetail.GetComponent<Transform> ();

		AttackAnim attackAnim = _goPetDetail.GetComponent<AttackAnim> ();
		attackAnim.AttackUi = this;

		// The pet is parented under HolderGun and given zero local rotation and position and unit
		// scale, so it sits exactly at the holder.
		trans.SetParent (HolderGun);
		trans.localEulerAngles = Vector3.zero;
		trans.localPosition = Vector3.zero;
		trans.localScale = new Vector3 (1f, 1f, 1f);

		// GunAnimator and MinionObj are replaced with the new instance's parts. Later Play calls
		// and reparenting therefore act on the loaded pet, not on the inspector values.
		GunAnimator = _goPetDetail.GetComponent<Animator> ();
		MinionObj = trans;

		LoadPetComplete ();


	}

	void RemovePetDetail()
	{
		if (_goPetDetail == null) {
			return;
		}

		try{
			Destroy(_goPetDetail);
		}catch{
			
		}
	}


	
	public void ShowAttackAfter()
    {
        // Only the top controls are shown while the island loads. The target buttons return in
        // ShowUi.
        HideBotAndTargetUi();
		TopControlObj.SetActive(true);
        AnimChangeIslandLoadComplete();

    }
	
	
	/// <summary>
	/// Does the same reset as ShowAttackBegin but hides this view and the gun and loads no pet. The
	/// avatar is still filled from AttackPlayer.Enemy.
	/// </summary>
	public void ShowViewSpaceBegin()
	{
		_isLoaded = false;
		
		HideAllUi();
		
		gameObject.SetActive(false);
		
		GunAnimator.gameObject.SetActive(false);
		
		InitAvatar();
	}
	
	
	public void ShowViewSpaceAfter()
	{

		AnimChangeIslandLoadComplete();
	}

	
	
	public void ChangeIsland()
	{
		// Blocks all button handlers until the island animation reaches
		// AnimChangeIslandNewComplete.
		GameController.Api.IsReady = false;

		AnimIslandChange.Play("island_opponent_load");
	}
	

	void HideTargetUi()
	{
		ShipObj.SetActive(false);
		TreeObj.SetActive(false);
		HouseObj.SetActive(false);
		PetObj.SetActive(false);
	}

	void HideBotAndTargetUi()
	{
		HideTargetUi();
		IconObj.SetActive(false);
	}



	void HideAllUi()
	{
		HideBotAndTargetUi();
		

		
		TopControlObj.SetActive(false);
	}



	/// <summary>
	/// Each button is moved to the island's screen position for its item and shown only when the
	/// enemy's level for it is above 0. For example, LevelTree 0 hides the tree button.
	/// </summary>
	void ShowUi()
	{

		BasePlayerData attackData = GameModel.Api.AttackPlayer.Enemy;

        HouseObj.transform.position = AttackIsland.GetPosUi(ItemType.House);
        ShipObj.transform.position = AttackIsland.GetPosUi(ItemType.Ship);
        TreeObj.transform.position = AttackIsland.GetPosUi(ItemType.Tree);
        PetObj.transform.position = AttackIsland.GetPosUi(ItemType.Pet);
        IconObj.transform.position = AttackIsland.GetPosUi(ItemType.Icon);

		ShipObj.SetActive (attackData.LevelShip > 0);
		TreeObj.SetActive (attackData.LevelTree > 0);
		HouseObj.SetActive (attackData.LevelHouse > 0);
		PetObj.SetActive (attackData.LevelPet > 0);
		IconObj.SetActive (attackData.LevelIcon > 0);

		// Switching the canvas off and on again after the moves makes Unity rebuild it with the
		// new positions.
		c.enabled = false;
		c.enabled = true;
	}


	void InitAvatar()
	{
		BasePlayerData attackData = GameModel.Api.AttackPlayer.Enemy;
		
		// The enemy's FacebookId is formatted into the configured avatar URL, and the border is
		// picked by the enemy's VIP flag.
		ResourceUtils.SetTextureFromUrl(AvatarImage, string.Format(GameModel.Api.Config.UrlAvatarFacebook, attackData.FacebookId));
		BorderAvatar.SetSprite(GameUtils.GetBorderAvatarImage(attackData.IsVip), false);
		
		
		
		TextName.text = attackData.PlayerName;

		InitBackground (attackData.Decoration);
		
	}


	public void InitBackground(string skyboxBG){
	}

	/// <summary>
	/// With a null bundle the skybox stays unchanged. Otherwise the bundle's first asset is loaded
	/// as a Material, so it must hold at least one asset.
	/// </summary>
	public void OnLoadComplete(AssetBundle bundle)
	{
		if (bundle == null) 
			return;
		
		string[] assetNames = bundle.GetAllAssetNames ();
				
		Material mat = bundle.LoadAsset<Material>(assetNames[0]);
		
		RenderSettings.skybox = mat;
	}



	/// <summary>
	/// Hides every target button and the top controls right after a submit, so a second item can't
	/// be sent while the request is pending.
	/// </summary>
	void Hide()
	{
		ShipObj.SetActive(false);
		TreeObj.SetActive(false);
		HouseObj.SetActive(false);
		PetObj.SetActive(false);
		IconObj.SetActive(false);

		TopControlObj.SetActive(false);


	}
	
	
	


	/// <summary>
	/// The gold difference is read as soon as the server accepts the attack, before the fire
	/// animation starts.
	/// </summary>
	void OnSubmitComplete(object[] val)
	{

		_goldAttack = GameModel.Api.Me.GetDifGold();
		
		
		
		GunAnimator.Play("minion_fire");


		RevengeView.ClearRevenge();
	}




	/// <summary>
	/// Every item handler follows the same pattern: ignore the click while not ready, remember the
	/// item, send its ItemType as an int, then hide the buttons.
	/// </summary>
	public void ShipOnclick()
	{
		if (!GameController.Api.IsReady) {
			
			return;

		}
		
		_currentSelect = ItemType.Ship;
		
		GameService.Api.RequestSubmitAttack ((int)_currentSelect, OnSubmitComplete);
		
		Hide ();
		
	}


	public void TreeOnclick()
	{
		if (!GameController.Api.IsReady) {
			
			return;
			
		}
		
		_currentSelect = ItemType.Tree;
		
		GameService.Api.RequestSubmitAttack ((int)_currentSelect, OnSubmitComplete);
		
		Hide ();
		
	}




	public void PetOnclick()
	{
		if (!GameController.Api.IsReady) {
			
			return;
			
		}
		
		_currentSelect = ItemType.Pet;
		
		GameService.Api.RequestSubmitAttack ((int)_currentSelect, OnSubmitComplete);
		
		Hide ();
		
	}


	
	public void HouseOnclick()
	{
		if (!GameController.Api.IsReady) {
			
			return;
			
		}
		
		_currentSelect = ItemType.House;
		
		
		GameService.Api.RequestSubmitAttack ((int)_currentSelect, OnSubmitComplete);
		
		Hide ();
		
	}



	public void IconOnclick()
	{
		if (!GameController.Api.IsReady) {
			
			return;
			
		}
		
		_currentSelect = ItemType.Icon;
		
		GameService.Api.RequestSubmitAttack ((int)_currentSelect, OnSubmitComplete);
		
		Hide ();
		
	}



	public void FinishOnclick()
	{
		if (!GameController.Api.IsReady) {
			
			return;
			
		}
		// Notifies gold listeners (BaseInfoView counts its gold label up) before the result panel
		// slides back to y -200 over 0.2 s.
		GameModel.Api.NotifyGoldChange();
		
		
		// With a double attack the next enemy is requested and the view reloads on reply.
		// Otherwise the scene switches only after the slide ends.
		if (GameModel.Api.AttackPlayer.IsX2) {
			
			GameService.Api.RequestGetNextAttack(OnGetNextAttackComplete);
			
			LeanTween.value (gameObject, OnTweenUpdate, 0f, -200f, 0.2f);
			
		} else {
			
			LeanTween.value (gameObject, OnTweenUpdate, 0f, -200f, 0.2f).setOnComplete (OnReadyComeback);
			
		}
		
	}

	/// <summary>
	/// Reruns the whole begin sequence for the next enemy: pet reload, top controls and island
	/// change.
	/// </summary>
	void OnGetNextAttackComplete(object[] obj)
	{
		ShowAttackBegin();
		ShowAttackAfter();
		ChangeIsland();
	}

	
	
	/// <summary>
	/// Each list handler opens its list with OnChangeAttackTarget as the callback and closes the
	/// other two, so only one list is open.
	/// </summary>
	public void FriendOnclick()
	{
		if (!GameController.Api.IsReady) {
			
			return;
			
		}

		FriendsView.Init (OnChangeAttackTarget);
		RevengeView.CloseOnclick();
        NeighborView.CloseOnclick();
	}
	
	
	public void RevengeOnclick()
	{
		if (!GameController.Api.IsReady) {
			
			return;
			
		}


		RevengeView.Init (OnChangeAttackTarget);
		FriendsView.CloseOnclick();
        NeighborView.CloseOnclick();
	}


	public void LocationOnclick()
	{
		if (!GameController.Api.IsReady) {
			
			return;
			
		}
		
		NeighborView.Init (OnChangeAttackTarget);
		FriendsView.CloseOnclick();
		RevengeView.CloseOnclick();
	}



	public void ShareOnclick()
	{
		if (!GameController.Api.IsReady) {
			return;
		}
		
		GameController.Api.ShareFacebook(GameUtils.GetBaseTextResultAttack(GameModel.Api.AttackPlayer, _goldAttack));
	}
	
	/// <summary>
	/// Runs after a new target is picked from a list. It refreshes the avatar, hides the buttons
	/// and starts the island change, which blocks input again.
	/// </summary>
	void OnChangeAttackTarget()
	{
		InitAvatar();
		
		HideBotAndTargetUi();
		ChangeIsland ();
	}





	public void AnimChangeIslandLoadComplete()
	{
		_isLoaded = true;

		// Removing the handler before adding it keeps exactly one subscription, even though this
		// runs on every island change.
		AttackIsland.LoadingIslandComplete -= LoadingIslandComplete;
		AttackIsland.LoadingIslandComplete += LoadingIslandComplete;

		AttackIsland.gameObject.SetActive(true);

		// The loading text stays on until LoadingIslandComplete switches it off.
		LoadingIsland.enabled = true;
		AttackIsland.Init(GameModel.Api.AttackPlayer.Enemy, IslandType.Attack);
	}

	public void LoadingIslandComplete()
	{
		LoadingIsland.enabled = false;

		AnimIslandChange.enabled = true;
		AnimIslandChange.Play("island_opponent_new");
	}

	
	
	/// <summary>
	/// Outside the attack scene only input is restored. On a player's first spin-attack, the
	/// buttons and input wait for the tutorial to end.
	/// </summary>
	public void AnimChangeIslandNewComplete()
	{
		SceneName state = GameController.Api.GetSceneState();

		if (state != SceneName.Attack) 
		{
			GameController.Api.IsReady = true;
			return;
		}


		if (GameModel.Api.Me.isFirstSpinAttack)
		{
			StartTutorialAttack();
		}
		else
		{
			ShowUi();
			GameController.Api.IsReady = true;
		}
	}

	private void StartTutorialAttack()
	{
		tutSpinAttack.gameObject.SetActive(true);
		tutSpinAttack.SetData(GameModel.Api.Config.tutorialData);
		tutSpinAttack.RequestTutorial(GameModel.Api.Config.tutorialIdSpinAttack);
		// The end handler unsubscribes itself and clears isFirstSpinAttack, so the tutorial runs
		// once and later arrivals go straight to ShowUi.
		tutSpinAttack.OnEndTutorials += OnEndTutorialSpinAttack;
	}

	private void OnEndTutorialSpinAttack()
	{
		GameModel.Api.Me.isFirstSpinAttack = false;
		tutSpinAttack.OnEndTutorials -= OnEndTutorialSpinAttack;
		tutSpinAttack.gameObject.SetActive(false);
		ShowUi();
		GameController.Api.IsReady = true;
	}

	
	public void AnimGunAttackComplete()
	{

		GunObj.SetActive(false);
		
		
		// The camera and minion are parented under TargetObj at the chosen item's position, with
		// zeroed rotations, so their clips play relative to the target.
		TargetObj.position = AttackIsland.GetPosItem (_currentSelect);
		CameraObj.SetParent(TargetObj);
		MinionObj.SetParent(TargetObj);


		CameraObj.localEulerAngles = Vector3.zero;
		MinionObj.localEulerAngles = Vector3.zero;
		MinionObj.localPosition = Vector3.zero;
		
		
		Animator animator = MinionObj.GetComponent<Animator>();
		PlayerAttack attackInfo = GameModel.Api.AttackPlayer;
		
		Animation camAnim = CameraObj.GetComponent<Animation>();
		
		camAnim.enabled = true;
		
		// Each status plays a matching minion and camera clip pair. A status outside these three
		// plays nothing, leaving both parented at the target.
		switch (attackInfo.Status) {
		case AttackStatus.Normal:
			
			animator.Play("minion_fly");
			
			camAnim.Play("cam_fly");
			
			
			break;
			
		case AttackStatus.Shield:
			
			
			animator.Play("minion_defend");
			camAnim.Play("cam_defend");
			
			
			
			break;

		case AttackStatus.Flect:

			animator.Play("minion_reflect");
			camAnim.Play("cam_reflect");

			break;
		}
	}
	

	/// <summary>
	/// For a normal hit, an item whose Status field is 0 is shown destroyed at level 0, and any
	/// other value keeps its current level. For example, StatusHouse 0 gives Attack(House, 0,
	/// Destroy), while StatusHouse 1 with LevelHouse 3 gives Attack(House, 3, Normal).
	/// </summary>
	public void AnimGunAttackInitEffect()
	{
		PlayerAttack attackInfo = GameModel.Api.AttackPlayer;
		BasePlayerData player = attackInfo.Enemy;

		switch (attackInfo.Status) {
			
		case AttackStatus.Normal:
			int levelItem = 0;
			
			ItemStatus status = ItemStatus.Normal;
			
			
			
			switch (_currentSelect) {
				
			case ItemType.House:
				
				status = player.StatusHouse == 0 ? ItemStatus.Destroy : ItemStatus.Normal;
				levelItem = status == ItemStatus.Destroy ? 0 : player.LevelHouse;
				
				break;
				
				
			case ItemType.Icon:
				
				status = player.StatusIcon == 0 ? ItemStatus.Destroy : ItemStatus.Normal;
				levelItem = status == ItemStatus.Destroy ? 0 : player.LevelIcon;
				
				
				break;
				
				
			case ItemType.Pet:
				status = player.StatusPet == 0 ? ItemStatus.Destroy : ItemStatus.Normal;
				levelItem = status == ItemStatus.Destroy ? 0 : player.LevelPet;
				
				break;
				
				
			case ItemType.Ship:
				
				status = player.StatusShip == 0 ? ItemStatus.Destroy : ItemStatus.Normal;
				levelItem = status == ItemStatus.Destroy ? 0 : player.LevelShip;
				
				break;
				
				
			case ItemType.Tree:
				
				status = player.StatusTree == 0 ? ItemStatus.Destroy : ItemStatus.Normal;
				levelItem = status == ItemStatus.Destroy ? 0 : player.LevelTree;
				
				break;
			}
			
			if (GameModel.Api.AttackPlayer.Enemy.CurrentIsland.BundleName != GameModel.Api.Me.BaseData.CurrentIsland.BundleName)
			{
				AttackIsland.Attack(_currentSelect, levelItem, status);
			}
			else
			{
				AttackIsland.Attack(_currentSelect, levelItem, status);
			}



			break;
			
			
		// Shield and reflect outcomes leave the island unchanged and spawn an effect prefab from
		// Resources at the island's position.
		case AttackStatus.Shield:

			
			GameObject shieldEffect = Instantiate(Resources.Load<GameObject>("Effect/Defend"));
			
			shieldEffect.transform.position = AttackIsland.transform.position;
			
			
			break;

		case AttackStatus.Flect:
			
			
			GameObject flectEffect = Instantiate(Resources.Load<GameObject>("Effect/Flect"));
			
			flectEffect.transform.position = AttackIsland.transform.position;


			break;
		}
	}




	public void AnimGunAttackComeback()
	{
		// The minion is returned under HolderGun so the next shot starts from the gun holder.
		MinionObj.SetParent (HolderGun);
		welralia.gcTransform.ResetTransform (MinionObj);
	}
	
	public void AnimGunAttackHideComplete()
	{
		GunAnimator.gameObject.SetActive(false);
		
		// The result panel starts at y -200 and tweens to 0 over 0.2 s. FinishOnclick tweens it
		// back the opposite way.
		InfoObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200f);
		
		InfoObj.SetActive(true);
		
		InfoAttack.text = GameUtils.GetTextResultAttack(GameModel.Api.AttackPlayer, _goldAttack);

		LeanTween.value (gameObject, OnTweenUpdate, -200f, 0f, 0.2f);
	}
	
	
	/// <summary>
	/// Shared by both panel tweens. Only y moves, and x is held at 0.
	/// </summary>
	void OnTweenUpdate(float val)
	{
		InfoObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, val);
	}


	public void Close()
	{
		GunAnimator.gameObject.SetActive(false);
		
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Runs when the slide-out tween finishes. If input is blocked at that moment, the return to
	/// the spin scene is skipped.
	/// </summary>
	void OnReadyComeback()
	{
		if (!GameController.Api.IsReady) {
			
			return;
			
		}

		GameController.Api.SetSceneState (SceneName.Spin, UiActionName.ShowNormal, false);

		InitBackground(GameConfig.CurSkyboxBackground);
	}

	
}
