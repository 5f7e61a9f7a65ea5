/*
 * Runs the pet screen. InitMe requests the user's pets, builds one avatar per pet in a horizontal
 * list and selects the active pet, or the first one when none is active. Selecting an egg shows
 * the hatch price. Selecting a hatched pet fetches its detail, draws level icons and exp, and
 * starts a one-second coroutine that adds exp locally until the next level, which reveals the
 * level-up button. Hatch, activate, feed and level-up replies are parsed into whichever pet
 * currentPetAvatar holds when the reply arrives. A single unhatched pet starts the tutorial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torlabex;
using UnityEngine;
using UnityEngine.UI;

namespace SOLNEVO.Pet
{
	public class PetManager : MonoBehaviour
	{
		/// <summary>
		/// The content width is count × (204 + 15); for example, 3 pets give 657.
		/// </summary>
		private const float AvatarBlockWidth = 204.0f;
		private const float AvatarBlockSpacing = 15.0f;

		public RectTransform rectTransform;

		//content view
		public RectTransform scrollRectContentPetAvatar;
		public HomeView HomeView;
		public IslandView islandView;
		public GameObject minionInfoContainer;
		public GameObject breakEggInfoContainer;
		public GameObject ContainLevel;
		public Image[] listIconLevelPet;

		public Button btnBreakEgg;
		public Button btnChoosePet;
		public Button btnLevelUp;
		public Button btnEatBanana;
		public Text txtBreakEggPrice;

		public Text txtBanana;

		//minion Info
		public Text txtPetInfoTitle;
		public Text txtPetInfoShortInfo;
		public Text txtPetInfoExpPerSeconds;
		public Text txtPetInfoExpValue;
		public Slider expBar;

		public Button btnPetBonusDetail; //so hiểu, chi tiết bonus của minion
		public Button btnClose;

		private List<PetInfo> _lstPetInfo = new List<PetInfo>();
		private List<PetAvatar> _lstPetAvatar = new List<PetAvatar>();
		public PetAvatar currentPetAvatar;


		/// <summary>
		/// Holds the quantity of the player's Banana special item, or 0 when the player has none.
		/// </summary>
		long banana {
			get {
				SpecialItemInfo itemInfo = GameModel.Api.Me.GetSpecialItemByType (SpecialItemType.Banana);
				if (itemInfo != null) {
					return itemInfo.Quantity;
				}

				return 0;
			}
		}

		BundleData bd;

		/// <summary>
		/// While goPetBonusManager is non-null, the bonus panel is treated as open and is not
		/// created again.
		/// </summary>
		GameObject prefPetBonusManager;
		GameObject goPetBonusManager;

		GameObject prefFxFeedPet;
		GameObject prefFxExpPlusPet;
		GameObject prefFxBreakEgg;
		GameObject prefFxPetLevelUp;

	//tut
		public ManageTut manageTut;

		public void Awake ()
		{
			bd = new BundleData ();
			// The level-up button stays hidden until local exp reaches the next level.
			btnLevelUp.gameObject.SetActive (false);
			manageTut.TutorialPref.gameObject.SetActive (false);
		}

		public void Start ()
		{
			txtPetInfoExpValue.text = string.Empty;
			expBar.value = 0;
		}

		public void InitMe ()
		{
			// The coroutine is stopped before reloading so it does not keep adding exp to the
			// previously selected pet.
			StopCoroutine ("RunAutoAddExp");
			LoadDataFromServer ();
		}

		public void LoadDataFromServer ()
		{
			LoadPetList ();
		}

		/// <summary>
		/// Static, so the loaded prefab is shared by every PetManager instance.
		/// </summary>
		public static GameObject prefPetAvatar;

		void LoadPetList ()
		{
			GameService.Api.RequestGetUserPet (OnRequestGetUserPetConplete);
		}

		void OnRequestGetUserPetConplete (object[] responseData)
		{
			var objData = (Dictionary<string, object>)responseData [0];
			var lstPetDic = Utils.Get<List<object>> (objData, "pets");
			// Every load replaces the pet list entirely, rather than merging into the old one.
			_lstPetInfo = new List<PetInfo> ();
			for (int i = 0; i < lstPetDic.Count; i++) {
				var data = lstPetDic [i] as Dictionary<string, object>;
				var petinfo = new PetInfo ();
				petinfo.ParseData (data);
				_lstPetInfo.Add (petinfo);
			}

			// The tutorial starts only when the user has exactly one pet and that pet is still an
			// egg.
			if (_lstPetInfo.Count == 1 && _lstPetInfo [0].isEgg) {
				RunTutorial ();
			}


			DisplayDataToUI ();
			InitEvent ();
		}

		//tut
		public void RunTutorial ()
		{
			// Sets a global flag, shows the tutorial and subscribes the end handler; OnEndTutorial
			// unsubscribes, so the handler runs once per tutorial.
			GameController.Api.isRunTutorialPetManager = true;		

			manageTut.TutorialPref.gameObject.SetActive (true);
			manageTut.SetData (GameModel.Api.Config.tutorialData);
			manageTut.RequestTutorial (GameModel.Api.Config.tutorialIdPetManager);
			manageTut.OnEndTutorials += OnEndTutorial;
		}

		public void OnEndTutorial ()
		{
			GameController.Api.isRunTutorialPetManager = false;
			manageTut.OnEndTutorials -= OnEndTutorial;
			//tut
			HomeView.RunTutorialGoBackSpin ();

			// After handing off to the home view's next tutorial step, the whole pet screen is
			// hidden.
			gameObject.SetActive (false);
		}

		void InitEvent ()
		{
			// Runs on each pet list load, so the earlier listeners go first and a click runs its
			// handler once.
			btnBreakEgg.onClick.RemoveAllListeners ();
			btnBreakEgg.onClick.AddListener (OnBreakEggClick);
			btnChoosePet.onClick.RemoveAllListeners ();
			btnChoosePet.onClick.AddListener (OnActivePetClick);
			btnEatBanana.onClick.RemoveAllListeners ();
			btnEatBanana.onClick.AddListener (OnFeedPetClick);
			btnPetBonusDetail.onClick.RemoveAllListeners ();
			btnPetBonusDetail.onClick.AddListener (OnPetBonusDetailClick);
			btnLevelUp.onClick.RemoveAllListeners ();
			btnLevelUp.onClick.AddListener (OnLevelUpClick);

			// Removing before adding keeps a single subscription, even though InitEvent runs on
			// every load.
			GameController.Api.OnSpecialItemChange -= OnSpecialItemChange;
			GameController.Api.OnSpecialItemChange += OnSpecialItemChange;
		}

		void OnDestroy ()
		{
			GameController.Api.OnSpecialItemChange -= OnSpecialItemChange;
		}

		void OnSpecialItemChange ()
		{
			// Any special item change clears the current item selection and refreshes the banana
			// count.
			GameModel.Api.CurrentItemSelect = SpecialItemType.None;
			UpdateBanana ();
		}

		void UpdateBanana ()
		{
			txtBanana.text = "x" + banana;
		}

		/// <summary>
		/// Returns the first avatar whose pet is marked active, or null if none is.
		/// </summary>
		public PetAvatar GetActivePet ()
		{
			for (int i = 0; i < _lstPetAvatar.Count; i++) {
				if (_lstPetAvatar [i].petInfo.isActive) {
					return _lstPetAvatar [i];
				}
			}

			return null;
		}

		PetAvatar CreatePetAvatar ()
		{
			if (prefPetAvatar == null) {
				prefPetAvatar = bd.GetPrefabPetAvatar ();
			}

			var go = GameObject.Instantiate (prefPetAvatar);

			return go.GetComponent<PetAvatar> ();
		}

		/// <summary>
		/// Old avatars are destroyed and rebuilt. petAvaFirt starts as the first pet and is
		/// replaced by each active pet, so if several are marked active, the last one is selected.
		/// </summary>
		void DisplayDataToUI ()
		{
			PetAvatar petAvaFirt = null;
			//reset list
			for (int i = 0; i < _lstPetAvatar.Count; i++) {
				Destroy (_lstPetAvatar [i].gameObject);
			}
			_lstPetAvatar = new List<PetAvatar> ();
			for (int i = 0; i < _lstPetInfo.Count; i++) {
				var petAva = CreatePetAvatar ();
				if (i == 0) {
					petAvaFirt = petAva;
				}
				var petInfo = _lstPetInfo [i];
				petAva.rectTransform.SetParent (scrollRectContentPetAvatar, false);
				petAva.InitMe (petInfo);

				if (petInfo.isActive) {
					petAvaFirt = petAva;
				}

				// petAva is declared inside the loop body, so each click handler captures its own
				// avatar.
				petAva.btnPet.onClick.AddListener (() => {
					OnPetAvatarClick (petAva);
				});

				_lstPetAvatar.Add (petAva);
			}

			//change scrlview content width
			scrollRectContentPetAvatar.sizeDelta = new Vector2 (AvatarBlockWidth * _lstPetInfo.Count + AvatarBlockSpacing * _lstPetInfo.Count, scrollRectContentPetAvatar.sizeDelta.y);
			//set default petAva select
			OnPetAvatarClick (petAvaFirt);
		}

		void OnPetAvatarClick (PetAvatar pa)
		{
			// Every panel, level icon and avatar selection is reset first, so only the chosen
			// pet's state is shown.
			minionInfoContainer.gameObject.SetActive (false);
			breakEggInfoContainer.gameObject.SetActive (false);
			btnLevelUp.gameObject.SetActive (false);


			currentPetAvatar = pa;
			for (int i = 0; i < listIconLevelPet.Length; i++) {
				listIconLevelPet [i].enabled = false;
			}
			for (int i = 0; i < _lstPetAvatar.Count; i++) {
				_lstPetAvatar [i].UnSelectMe ();
			}

			if (pa.petInfo.isEgg) {
				// Stopped here so exp does not keep ticking for a previously selected hatched pet.
				StopCoroutine ("RunAutoAddExp");
				breakEggInfoContainer.gameObject.SetActive (true);
				ContainLevel.gameObject.SetActive (false);
				txtBreakEggPrice.text = LanguageManager.api.GetKey ("ID_DAP_TRUNG", Utils.GetMoneyFormatWithString (pa.petInfo.priceBreakEgg));
			} else {
				minionInfoContainer.gameObject.SetActive (true);
				ContainLevel.gameObject.SetActive (true);
				GetPetInfo (pa);
				// Range(0, 100) returns 0–99, and values above 49 are 50–99, so the talk sound
				// plays on half of the selections.
				if (UnityEngine.Random.Range (0, 100) > 49) {
					SoundFxController.Api.PlayPetMinionTalk ();
				}
			}

			pa.SelectMe ();

			// false reuses already loaded assets; hatching passes true to force a reload.
			LoadPet (pa, false);
		}

		public void LoadPet (PetAvatar pa, bool forceReloadAsset)
		{
			islandView.LoadPet (pa.petInfo, forceReloadAsset);
		}

		void GetPetInfo (PetAvatar pa)
		{
			GameService.Api.RequestGetPetDetail (pa.petInfo.petId, OnRequestGetPetDetailConplete);
		}

		/// <summary>
		/// Also reused by the hatch and feed replies, so those replies must carry the same detail
		/// fields.
		/// </summary>
		void OnRequestGetPetDetailConplete (object[] responseData)
		{
			var objData = (Dictionary<string, object>)responseData [0];
			currentPetAvatar.petInfo.ParsePetDetail (objData);
			minionInfoContainer.gameObject.SetActive (true);
			UpdateCurrentPetUI (currentPetAvatar.petInfo);

			try {
				// A string-started coroutine is stopped by the same name, so stopping first leaves
				// at most one exp loop.
				StopCoroutine ("RunAutoAddExp");

				if (currentPetAvatar.petInfo.level < currentPetAvatar.petInfo.maxLevel) {
					StartCoroutine ("RunAutoAddExp");
				}
			} catch (Exception ex) {
			}

		}

		/// <summary>
		/// This only enables the first `level` icons and never disables any, so callers clear them
		/// first; level must not exceed listIconLevelPet.Length.
		/// </summary>
		void UpdateCurrentPetUI (PetInfo pi)
		{
			for (int i = 0; i < pi.level; i++) {
				listIconLevelPet [i].enabled = true;
			}
			txtPetInfoTitle.text = pi.titleDisplay;
			txtPetInfoShortInfo.text = pi.shortInfo;
			txtPetInfoExpPerSeconds.text = "+" + pi.expIncreasePerSeconds + "/s";
			if (pi.level >= pi.maxLevel) {
				txtPetInfoExpValue.text = LanguageManager.api.GetKey ("ID_TOI_DA");
				expBar.value = 1;
				btnEatBanana.gameObject.SetActive (false);
			} else {
				txtPetInfoExpValue.text = pi.currentExp + "/" + pi.expNextLevel;
				// The float cast keeps the ratio fractional; for example, 30 of 120 gives 0.25.
				expBar.value = (float)pi.currentExp / pi.expNextLevel;
				btnEatBanana.gameObject.SetActive (true);
			}

			UpdateBanana ();

			// The choose button is hidden for the pet that is already active.
			btnChoosePet.gameObject.SetActive (!pi.isActive);
		}

		/// <summary>
		/// Each second adds expIncreasePerSeconds to the selected pet. Only exceeding expNextLevel
		/// ends the loop. For example, with 90 exp, +10/s and 100 needed, the first tick reaches
		/// 100 and continues; the next reaches 110, is clamped to 100, and the level-up button
		/// appears.
		/// </summary>
		public IEnumerator RunAutoAddExp ()
		{
			while (true) {
				yield return new WaitForSeconds (1);

				if (currentPetAvatar != null) {
					currentPetAvatar.petInfo.currentExp += currentPetAvatar.petInfo.expIncreasePerSeconds;
					if (currentPetAvatar.petInfo.currentExp > currentPetAvatar.petInfo.expNextLevel) {
						currentPetAvatar.petInfo.currentExp = currentPetAvatar.petInfo.expNextLevel;
						UpdateCurrentPetUI (currentPetAvatar.petInfo);
						StopCoroutine ("RunAutoAddExp");
						PetLevelUp ();
						break;
					} else {
						UpdateCurrentPetUI (currentPetAvatar.petInfo);
					}
				}
			}
		}

		void OnBreakEggClick ()
		{
			GameService.Api.RequestBreakEgg (currentPetAvatar.petInfo.petId, OnRequestBreakEggComplete);
		}

		/// <summary>
		/// Order matters here: the pet is marked hatched before the detail handler runs, and assets
		/// are then force-reloaded because the model changes from an egg.
		/// </summary>
		public void OnRequestBreakEggComplete (object[] responseData)
		{
			SoundFxController.Api.PlayPetBreakEgg ();
			CreateEffBreakEgg ();

			breakEggInfoContainer.gameObject.SetActive (false);
			ContainLevel.gameObject.SetActive (true);
			currentPetAvatar.petInfo.isEgg = false;
			OnRequestGetPetDetailConplete (responseData);
			LoadPet (currentPetAvatar, true);

			//load single avatar
			currentPetAvatar.LoadAvatar ();

			// When the hatched pet is the only pet, it is made active both locally and in the
			// player's base data.
			if (_lstPetInfo.Count == 1) {
				currentPetAvatar.petInfo.isActive = true;
				currentPetAvatar.ActivePet ();
				UpdateCurrentPetUI (currentPetAvatar.petInfo);
				GameModel.Api.Me.BaseData.ChangeActivePet (currentPetAvatar.petInfo);
			}
		}

		void OnActivePetClick ()
		{
			GameService.Api.RequestActivePet (currentPetAvatar.petInfo.petId, OnRequestActivePetComplete);
		}

		void OnRequestActivePetComplete (object[] responseData)
		{
			var objData = (Dictionary<string, object>)responseData [0];
			currentPetAvatar.petInfo.ParsePetDetail (objData);
			//chage avatar to active
			for (int i = 0; i < _lstPetInfo.Count; i++) {
				_lstPetInfo [i].isActive = false;
				_lstPetAvatar [i].UnActivePet ();
			}
			currentPetAvatar.petInfo.isActive = true;
			currentPetAvatar.ActivePet ();

			UpdateCurrentPetUI (currentPetAvatar.petInfo);
			GameModel.Api.Me.BaseData.ChangeActivePet (currentPetAvatar.petInfo);

			try {
				StopCoroutine ("RunAutoAddExp");

				if (currentPetAvatar.petInfo.level < currentPetAvatar.petInfo.maxLevel){
					StartCoroutine ("RunAutoAddExp");
				}
			} catch (Exception ex) {

			}
		}

		void OnFeedPetClick ()
		{
			// The sound plays before the request is sent, whatever the reply turns out to be.
			SoundFxController.Api.PlayPetEatBanana ();
			GameService.Api.RequestFeedPet (currentPetAvatar.petInfo.petId, OnRequestFeedPetComplete);
		}

		void OnRequestFeedPetComplete (object[] responseData)
		{
			OnRequestGetPetDetailConplete (responseData);
			var objData = (Dictionary<string, object>)responseData [0];
			// The reply also carries the "exp" gained, which is shown as a floating number.
			CreateEffPlusExpPet (Utils.Get<int> (objData, "exp"));
		}

		void CreateEffPlusExpPet (int Exp)
		{
			if (prefFxExpPlusPet == null) {
				prefFxExpPlusPet = bd.GetPrefabPlusExpPet ();
			}

			var go = GameObject.Instantiate (prefFxExpPlusPet);
			go.transform.SetParent (transform);

			// The popup is placed at the minion's screen position, parented under this screen, and
			// removed after 3 seconds.
			go.transform.position = Camera.main.WorldToScreenPoint (islandView.goMinionContainer.transform.position);

			var vdsb = go.GetComponent<vDamageShootBoss> ();
			vdsb.SetExp (Exp);

			Destroy (go, 3);
		}

		void CreateEffFeedPet ()
		{
			if (prefFxFeedPet == null) {
				prefFxFeedPet = bd.GetPrefabFxFeedPet ();
			}
			var go = GameObject.Instantiate (prefFxFeedPet);


			go.transform.SetParent (islandView.goMinionContainer.transform, false);
			Destroy (go, 3);
		}

		void CreateEffBreakEgg ()
		{
			if (prefFxBreakEgg == null) {
				prefFxBreakEgg = bd.GetPrefabFxBreakEgg ();
			}
			var go = GameObject.Instantiate (prefFxBreakEgg);
			go.transform.SetParent (islandView.goLandMinion.transform, false);
			Destroy (go, 3);
		}

		void CreateEffPetLevelUp ()
		{
			if (prefFxPetLevelUp == null) {
				prefFxPetLevelUp = bd.GetPrefabFxPetLevelUp ();
			}
			// This runs before the reply is parsed, so level is still the old value; a 0-based
			// index equal to the old level is the icon the new level lights up (level 2 animates
			// the third icon).
			listIconLevelPet [currentPetAvatar.petInfo.level].GetComponent<Animation> ().Play ();
			var go = GameObject.Instantiate (prefFxPetLevelUp);
			go.transform.SetParent (islandView.goLandMinion.transform, false);
		}

		void OnPetBonusDetailClick ()
		{
			// Unity treats destroyed objects as equal to null, so the panel can be opened again
			// after it is destroyed.
			if (goPetBonusManager != null) {
				return;
			}

			if (prefPetBonusManager == null) {
				prefPetBonusManager = bd.GetPrefabPetBonusManager ();
			}


			goPetBonusManager = GameObject.Instantiate (prefPetBonusManager);
			var pbm = goPetBonusManager.GetComponent<PetBonusManager> ();

			pbm.InitBonusItem (currentPetAvatar.petInfo.lstPetBonusInfo);
			pbm.rectTransform.SetParent (rectTransform, false);
		}

		void PetLevelUp ()
		{
			// Swaps the choose button for the level-up button until the server confirms the
			// level-up.
			btnLevelUp.gameObject.SetActive (true);
			btnChoosePet.gameObject.SetActive (false);
		}

		void OnLevelUpClick ()
		{
			GameService.Api.RequestSubmitPetLevelUp (currentPetAvatar.petInfo.petId, OnRequestSubmitPetLevelUpComplete);
		}

		void OnRequestSubmitPetLevelUpComplete (object[] responseData)
		{
			SoundFxController.Api.PlayPetLevelUp ();
			// The effect runs before ParsePetDetail so that it uses the pre-level-up level.
			CreateEffPetLevelUp ();
			var objData = (Dictionary<string, object>)responseData [0];
			btnChoosePet.gameObject.SetActive (!currentPetAvatar.petInfo.isActive);
			btnLevelUp.gameObject.SetActive (false);

			currentPetAvatar.petInfo.ParsePetDetail (objData);

			minionInfoContainer.gameObject.SetActive (true);

			UpdateCurrentPetUI (currentPetAvatar.petInfo);

			try {
				StopCoroutine ("RunAutoAddExp");

				// The exp loop restarts only while the new level is still below the maximum.
				if (currentPetAvatar.petInfo.level < currentPetAvatar.petInfo.maxLevel) {
					StartCoroutine ("RunAutoAddExp");
				}
			} catch (Exception e) {
			}


		}
	}
}
