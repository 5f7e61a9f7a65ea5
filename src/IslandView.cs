/*
 * Builds and updates the visual of one island: land materials with textures from the island's
 * bundle, up to five item models (house, tree, ship, pet, statue icon), a target-point anchor, an
 * optional placeholder minion and a separate pet model. Init destroys earlier instances and starts
 * every load asynchronously through AssetBundleLoader. Each load callback sets its own completion
 * flag and calls CheckLoadIslandComplete, which raises LoadingIslandComplete once all nine flags
 * are true. Build and Attack later swap a single item in place through CheckTypeBuild and
 * CheckTypeAttack and add build or hit effects, while GetPosItem and GetPosUi report where items
 * and their target anchors sit in world and screen space.
 */
using UnityEngine;
using System;

public class IslandView : MonoBehaviour
{
    /// <summary>
    /// Name of the child looked up inside item prefabs; its position anchors smoke, build and hit
    /// effects and GetPosItem, so item prefabs are expected to contain it.
    /// </summary>
    const string ChildName = "sprite";
    /// <summary>
    /// Parent for item models and the placeholder minion; each is reset to zero local position and
    /// rotation and unit scale under it.
    /// </summary>
    public Transform HolderItem;
    public MeshRenderer LandUp;
    public MeshRenderer LandDown;

    /// <summary>
    /// Current instance per item type; Init, CheckTypeBuild and CheckTypeAttack destroy the old one
    /// before replacing it, and GetPosItem returns zero while the field is null.
    /// </summary>
    private GameObject _houseObj;
    private GameObject _treeObj;
    private GameObject _shipObj;
	private GameObject _petObj;

    private GameObject _iconObj;
    /// <summary>
    /// Instance of the bundle's target_point prefab, parented to this object rather than
    /// HolderItem; GetPosTarget reads its children build, statue, pet, fly and bg.
    /// </summary>
    private GameObject _targetObj;
    /// <summary>
    /// Placeholder land_minion created while the data reports an empty island; Build destroys it
    /// before placing an item.
    /// </summary>
    private GameObject _minion;
    /// <summary>
    /// Parent for the pet model created in OnLoadPetComplete; when null, no model is created but
    /// its load still counts as complete.
    /// </summary>
    public GameObject goLandMinion;
    public GameObject goMinionContainer;

    /// <summary>
    /// Raised by CheckLoadIslandComplete once every part started by Init, plus the pet model, has
    /// reported in.
    /// </summary>
    public System.Action LoadingIslandComplete;

    /// <summary>
    /// Broken states captured in Init before the async loads, then read by the Create callbacks to
    /// decide whether to add smoke.
    /// </summary>
    private bool _isHouseBroken;
    private bool _isTreeBroken;
    private bool _isShipBroken;
    private bool _isPetBroken;
    private bool _isIconBroken;

    /// <summary>
    /// Completion flags, one per asynchronous part; all nine must be true at the same time for
    /// LoadingIslandComplete to fire.
    /// </summary>
    private bool _isHouseLoadingComplete = false;
    private bool _isTreeLoadingComplete = false;
    private bool _isShipLoadingComplete = false;
    private bool _isPetLoadingComplete = false;
    private bool _isIconLoadingComplete = false;
    private bool _isLandUpLoadingComplete = false;
    private bool _isLandDownLoadingComplete = false;
    private bool _isTargetLoadingComplete = false;
    private bool _isPetModelLoadingComplete = false;

    private BasePlayerData _data;
    public Animator animChangeIsland;
    /// <summary>
    /// Bundle name of the island in the data passed to Init, used for every load Init starts.
    /// </summary>
    public string NameIsland;

    /// <summary>
    /// Pet model instance under goLandMinion; replaced by OnLoadPetComplete and read by both
    /// animation methods.
    /// </summary>
    private GameObject _goPetDetail;
    public PetInfo CurrentPetInfo;

    /// <summary>
    /// When false, every load callback skips instantiating and only marks its part complete, so
    /// completion still fires without creating objects.
    /// </summary>
    public bool IsCreateIsland = true;

	/// <summary>
	/// Resets all nine flags, destroys the previous items, target and minion, then starts every
	/// load. An item is requested only when its level is nonzero and its status is not Destroy;
	/// otherwise its flag is set at once. The target point and the pet model are always requested.
	/// The direct CheckLoadIslandComplete near the end cannot fire, because the pet model flag was
	/// just cleared; the event comes from whichever callback finishes last.
	/// </summary>
	public void Init(BasePlayerData data, IslandType islandType)
    {
        _isHouseLoadingComplete = false;
        _isTreeLoadingComplete = false;
        _isShipLoadingComplete = false;
        _isPetLoadingComplete = false;
        _isIconLoadingComplete = false;
        _isLandUpLoadingComplete = false;
        _isLandDownLoadingComplete = false;
        _isTargetLoadingComplete = false;
        _isPetModelLoadingComplete = false;

        _data = data;
        NameIsland = _data.CurrentIsland.BundleName;

        if (_houseObj != null)
        {
            Destroy(_houseObj);
        }
        if (_treeObj != null)
        {
            Destroy(_treeObj);
        }
        if (_shipObj != null)
        {
            Destroy(_shipObj);
        }

		if (_petObj != null)
		{
			Destroy(_petObj);
		}

        if (_iconObj != null)
        {
            Destroy(_iconObj);
        }
        if (_targetObj != null)
        {
            Destroy(_targetObj);
        }
        if (_minion != null)
        {
            Destroy(_minion);
        }

        // fix land
        Material materialUp = null, materialDown = null;
        // If islandType matches no case, both materials stay null. The land flags are then never
        // set, and LoadingIslandComplete does not fire for this Init.
        switch (islandType)
        {
            case IslandType.Me:
                materialUp = Resources.Load<Material>("Material/land_up_myisland");
                materialDown = Resources.Load<Material>("Material/land_down_myisland");
                break;
            case IslandType.Attack:
                materialUp = Resources.Load<Material>("Material/land_up_attack");
                materialDown = Resources.Load<Material>("Material/land_down_attack");
                break;
            case IslandType.Steal1:
                materialUp = Resources.Load<Material>("Material/land_up_steal1");
                materialDown = Resources.Load<Material>("Material/land_down_steal1");
                break;
            case IslandType.Steal2:
                materialUp = Resources.Load<Material>("Material/land_up_steal2");
                materialDown = Resources.Load<Material>("Material/land_down_steal2");
                break;
            case IslandType.Steal3:
                materialUp = Resources.Load<Material>("Material/land_up_steal3");
                materialDown = Resources.Load<Material>("Material/land_down_steal3");
                break;
            default:
                break;
        }
        
        // The texture callback writes into the same material object that is handed to the
        // renderers below, then marks its land half complete.
        if (materialUp != null)
        {
            AssetBundleLoader.Api.LoadTextureIsland(NameIsland, "land_up", (sp) =>
            {
                materialUp.mainTexture = sp;
				_isLandUpLoadingComplete = true;
				CheckLoadIslandComplete();
            });
        }

        if (materialDown != null)
        {
            AssetBundleLoader.Api.LoadTextureIsland(NameIsland, "land_down", (sp) =>
            {
                materialDown.mainTexture = sp;
				_isLandDownLoadingComplete = true;
				CheckLoadIslandComplete();
            });
        }

        if (LandUp != null)
        {
            LandUp.material = materialUp;
        }
        if (LandDown != null)
        {
            LandDown.material = materialDown;
        }
        // end fix land

        if (_data.GetLevel(ItemType.Ship) != 0 && data.GetStatus(ItemType.Ship) != ItemStatus.Destroy)
        {
            _isShipBroken = data.StatusShip == ItemStatus.Broken;
            // Example: a ship at level 2 with Broken status gives the prefab name z_fly_2.
            string shipName = GetItemPrefab(NameIsland, ItemType.Ship, data.GetLevel(ItemType.Ship), data.GetStatus(ItemType.Ship));

            // CreateShip runs when the bundle load finishes; the tree, house, pet and icon
            // branches follow the same pattern with their own callback and flag.
            AssetBundleLoader.Api.LoadObjectIsland(NameIsland,shipName, CreateShip);
        }
        else 
        {
            _isShipLoadingComplete = true;
        }

        if (_data.GetLevel(ItemType.Tree) != 0 && data.GetStatus(ItemType.Tree) != ItemStatus.Destroy)
        {
            _isTreeBroken = data.StatusTree == ItemStatus.Broken;
            string treeName = GetItemPrefab(NameIsland, ItemType.Tree, data.GetLevel(ItemType.Tree), data.GetStatus(ItemType.Tree));

            AssetBundleLoader.Api.LoadObjectIsland(NameIsland, treeName, CreateTree);
        }
        else
        {
            _isTreeLoadingComplete = true;
        }


        if (_data.GetLevel(ItemType.House) != 0 && data.GetStatus(ItemType.House) != ItemStatus.Destroy)
        {
            _isHouseBroken = data.StatusHouse == ItemStatus.Broken;
            string houseName = GetItemPrefab(NameIsland, ItemType.House, data.GetLevel(ItemType.House), data.GetStatus(ItemType.House));

            AssetBundleLoader.Api.LoadObjectIsland(NameIsland, houseName, CreateHouse);

        }
        else 
        {
            _isHouseLoadingComplete = true;
        }

		if (_data.GetLevel(ItemType.Pet) != 0 && data.GetStatus(ItemType.Pet) != ItemStatus.Destroy)
		{
			_isPetBroken = data.StatusPet == ItemStatus.Broken;
			string petNamePrefab = GetItemPrefab(NameIsland, ItemType.Pet, data.GetLevel(ItemType.Pet), data.GetStatus(ItemType.Pet));
			AssetBundleLoader.Api.LoadObjectIsland(NameIsland, petNamePrefab, CreatePet);
		}
		else
		{
			_isPetLoadingComplete = true;
		}

        if (_data.GetLevel(ItemType.Icon) != 0 && data.GetStatus(ItemType.Icon) != ItemStatus.Destroy)
        {
            _isIconBroken = data.StatusIcon == ItemStatus.Broken;
            string iconName = GetItemPrefab(NameIsland, ItemType.Icon, data.GetLevel(ItemType.Icon), data.GetStatus(ItemType.Icon));
            AssetBundleLoader.Api.LoadObjectIsland(NameIsland, iconName, CreateIcon);
        }
        else 
        {
            _isIconLoadingComplete = true;
        }


        // Requested regardless of item levels, so _isTargetLoadingComplete is set only by
        // CreateTargetPoint.
        AssetBundleLoader.Api.LoadObjectIsland(NameIsland, "target_point", CreateTargetPoint);

        // The minion is placed synchronously and takes no part in completion tracking.
        if (_data.IsIslandEmpty())
        {
            _minion = Instantiate(Resources.Load<GameObject>("General/land_minion"));
            _minion.transform.SetParent(HolderItem);
            _minion.transform.localScale = Vector3.one;
            _minion.transform.localPosition = Vector3.zero;
            _minion.transform.localEulerAngles = Vector3.zero;
        }

        CheckLoadIslandComplete();

        // Called with the default forceReloadAsset of true, so the pet model is fetched again on
        // every Init.
        LoadPet(_data.activePet);
	}

    /// <summary>
    /// Shared pattern of the Create callbacks: instantiate, parent under HolderItem with a reset
    /// transform, add smoke on the sprite child if the item was broken at Init, then mark the part
    /// complete and recheck. The flag is set even when instantiation yields null.
    /// </summary>
    void CreateShip(GameObject objPrefab)
    {
        if (!IsCreateIsland)
        {
            _isShipLoadingComplete = true;
            CheckLoadIslandComplete();
            return;
        }
        GameObject ship = Instantiate(objPrefab);
        if (ship != null)
        {
            _shipObj = ship;
            ship.transform.SetParent(HolderItem);
            ship.transform.localScale = Vector3.one;
            ship.transform.localPosition = Vector3.zero;
            ship.transform.localEulerAngles = Vector3.zero;
            if (_isShipBroken)
            {
                InitSmoke(_shipObj.transform.Find(ChildName));
            }
        }
        _isShipLoadingComplete = true;
        CheckLoadIslandComplete();
    }

    void CreateHouse(GameObject objPrefab)
    {
        if (!IsCreateIsland)
        {
            _isHouseLoadingComplete = true;
            CheckLoadIslandComplete();
            return;
        }
        GameObject house = Instantiate(objPrefab);
        if (house != null)
        {
            _houseObj = house;
            house.transform.SetParent(HolderItem);
            house.transform.localScale = Vector3.one;
            house.transform.localPosition = Vector3.zero;
            house.transform.localEulerAngles = Vector3.zero;
            if (_isHouseBroken)
            {
                InitSmoke(_houseObj.transform.Find(ChildName));
            }
        }
        _isHouseLoadingComplete = true;
        CheckLoadIslandComplete();
    }

    void CreateTree(GameObject objPrefab)
    {
        if (!IsCreateIsland)
        {
            _isTreeLoadingComplete = true;
            CheckLoadIslandComplete();
            return;
        }
        GameObject tree = Instantiate(objPrefab);
        if (tree != null)
        {
            _treeObj = tree;
            tree.transform.SetParent(HolderItem);
            tree.transform.localScale = Vector3.one;
            tree.transform.localPosition = Vector3.zero;
            tree.transform.localEulerAngles = Vector3.zero;
            if (_isTreeBroken)
            {
                InitSmoke(_treeObj.transform.Find(ChildName));
            }
        }
        _isTreeLoadingComplete = true;
        CheckLoadIslandComplete();
    }

	void CreatePet(GameObject objPrefab)
	{
        if (!IsCreateIsland)
        {
            _isPetLoadingComplete = true;
            CheckLoadIslandComplete();
            return;
        }
        GameObject pet = Instantiate(objPrefab);
		if (pet != null)
		{
			_petObj = pet;
            pet.transform.SetParent(HolderItem);
            pet.transform.localScale = Vector3.one;
            pet.transform.localPosition = Vector3.zero;
            pet.transform.localEulerAngles = Vector3.zero;
			if (_isPetBroken)
			{
				InitSmoke(_petObj.transform.Find(ChildName));
			}
		}
		_isPetLoadingComplete = true;
		CheckLoadIslandComplete();
	}

    void CreateIcon(GameObject objPrefab)
    {
        if (!IsCreateIsland)
        {
            _isIconLoadingComplete = true;
            CheckLoadIslandComplete();
            return;
        }
        GameObject icon = Instantiate(objPrefab);
        if (icon != null)
        {
            _iconObj = icon;
            icon.transform.SetParent(HolderItem);
            icon.transform.localScale = Vector3.one;
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localEulerAngles = Vector3.zero;
            if (_isIconBroken)
            {
                InitSmoke(_iconObj.transform.Find(ChildName));
            }
        }
        _isIconLoadingComplete = true;
        CheckLoadIslandComplete();
    }

    /// <summary>
    /// Unlike the item callbacks, the target is parented to this object itself, so its anchor
    /// children sit relative to the island root rather than HolderItem.
    /// </summary>
    void CreateTargetPoint(GameObject objPrefab)
    {
        if (!IsCreateIsland)
        {
            _isTargetLoadingComplete = true;
            CheckLoadIslandComplete();
            return;
        }

        _targetObj = Instantiate(objPrefab);
        _targetObj.transform.SetParent(this.transform);
        _targetObj.transform.localScale = Vector3.one;
        _targetObj.transform.localPosition = Vector3.zero;
        _targetObj.transform.localEulerAngles = Vector3.zero;
		

        _isTargetLoadingComplete = true;
        CheckLoadIslandComplete();
    }

    /// <summary>
    /// After firing, only the eight parts started per Init are cleared; the pet model flag stays
    /// true. A later call therefore fires again only after all eight parts have reported once more,
    /// and Init clears the pet flag itself.
    /// </summary>
    void CheckLoadIslandComplete()
    {
        if (_isHouseLoadingComplete &&
            _isIconLoadingComplete &&
            _isPetLoadingComplete &&
            _isShipLoadingComplete &&
            _isTreeLoadingComplete &&
            _isLandUpLoadingComplete &&
            _isLandDownLoadingComplete &&
            _isTargetLoadingComplete &&
			_isPetModelLoadingComplete)
        {
            if (LoadingIslandComplete != null)
            {
                LoadingIslandComplete();
            }

			_isHouseLoadingComplete = false;
			_isTreeLoadingComplete = false;
			_isShipLoadingComplete = false;
			_isPetLoadingComplete = false;
			_isIconLoadingComplete = false;
			_isLandUpLoadingComplete = false;
			_isLandDownLoadingComplete = false;
			_isTargetLoadingComplete = false;
        }
    }

    /// <summary>
    /// With forceReloadAsset false and a pet matching the current one by petId and isEgg, the
    /// existing model is kept and only its animation is replayed. Otherwise the new info is stored
    /// first, because OnLoadPetComplete reads CurrentPetInfo for naming, the egg check and the
    /// error message.
    /// </summary>
    public void LoadPet(PetInfo pi, bool forceReloadAsset = true)
    {
        if (!forceReloadAsset && CurrentPetInfo != null && pi.petId == CurrentPetInfo.petId && pi.isEgg == CurrentPetInfo.isEgg)
		{
			ChangePetAnimation();
			_isPetModelLoadingComplete = true;
			CheckLoadIslandComplete();
			return;
		}
        CurrentPetInfo = pi;



        AssetBundleLoader.Api.StartLoadModelMinion(pi.petAsset, OnLoadPetComplete);
    }

	/// <summary>
	/// Completes the pet model load; the earlier model is removed before the new one is placed at
	/// zero local position under goLandMinion.
	/// </summary>
	private void OnLoadPetComplete(GameObject petPrefab)
	{
		if (!IsCreateIsland || goLandMinion == null)
		{
			_isPetModelLoadingComplete = true;
			CheckLoadIslandComplete();
			return;
		}

		// A null prefab still reports the pet model as loaded, so the island's load finishes.
		if (petPrefab == null)
		{
			Debug.LogError("petPrefab = null => prefabName: " + CurrentPetInfo.petAsset);
			_isPetModelLoadingComplete = true;
			CheckLoadIslandComplete();
		}
		else
		{
            RemovePetDetail();
            _goPetDetail = Instantiate(petPrefab);
            _goPetDetail.name = "Minion_" + CurrentPetInfo.petAsset;
            Transform objTrans = _goPetDetail.GetComponent<Transform>();
            objTrans.SetParent(goLandMinion.transform);
            objTrans.localEulerAngles = Vector3.zero;
            objTrans.localPosition = Vector3.zero;
            objTrans.localScale = new Vector3(1, 1, 1);
            objTrans.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

            if (!CurrentPetInfo.isEgg)
            {
                //Thêm collider
                BoxCollider boxCollider = _goPetDetail.AddComponent<BoxCollider>();
                // With a center height of 1 and a size height of 2.5, the box spans local heights
                // -0.25 to 2.25; eggs get no collider.
                boxCollider.size = new Vector3(2f, 2.5f, 2f);
                boxCollider.center = new Vector3(0, 1, 0);
            }

            // The animation and the completion flag are deferred through com.torlabex.Async.Call.
            // Completion is reported only when that call runs.
            com.torlabex.Async.Call(ChangePetAnimation, 1);
        }
	}

	/// <summary>
	/// Picks the select animation in the PetManager scene and the stand animation elsewhere, then
	/// marks the pet model complete; both the reuse path in LoadPet and the deferred call in
	/// OnLoadPetComplete end here.
	/// </summary>
	void ChangePetAnimation()
	{
		if (GameController.Api.GetSceneState() == SceneName.PetManager)
		{
			ChangePetAnimationToSelect();
		}
		else
		{
			ChangePetAnimationToStand();
		}
        _isPetModelLoadingComplete = true;
        CheckLoadIslandComplete();
    }



    /// <summary>
    /// Reads the Animator from the current pet model, so a model must already have been created;
    /// eggs play nothing.
    /// </summary>
    public void ChangePetAnimationToSelect()
    {
        Animator anim = _goPetDetail.GetComponent<Animator>();

		if (CurrentPetInfo.isEgg)
		{
			
		}
		else
		{
			anim.Play("minion_select");
		}

    }

    /// <summary>
    /// Same as the select variant, but plays minion_stand.
    /// </summary>
    public void ChangePetAnimationToStand()
    {
        Animator anim = _goPetDetail.GetComponent<Animator>();
		if (CurrentPetInfo.isEgg)
		{

		}
		else
		{
			anim.Play("minion_stand");
		}
    }

    /// <summary>
    /// Skips a null model, and any exception raised by Destroy is swallowed by the empty catch.
    /// </summary>
    private void RemovePetDetail()
    {
        if (_goPetDetail == null)
            return;

        try
        {
            Destroy(_goPetDetail);
        }
        catch { }
    }

    /// <summary>
    /// Replaces one item with its Normal prefab at the given level. The prefab comes from the
    /// bundle of the player's own current island in GameModel rather than the NameIsland field,
    /// which the local variable hides. CheckTypeBuild must run before InitEffect, because the
    /// effect finds the item through its field.
    /// </summary>
    public void Build(ItemType type, int level)
    {
		if (_minion != null)
        {
            Destroy(_minion);
        }

        string NameIsland = GameModel.Api.Me.BaseData.CurrentIsland.BundleName;
        string prefab = GetItemPrefab(NameIsland, type, level, ItemStatus.Normal);
        GameObject objPrefab = null;
        AssetBundleLoader.Api.LoadObjectIsland(NameIsland, prefab, sp => 
        {
            objPrefab = sp;
            GameObject objIsland = Instantiate(objPrefab);
            CheckTypeBuild(type, objIsland);
            objIsland.transform.localScale = Vector3.one;
            objIsland.transform.localPosition = Vector3.zero;
            objIsland.transform.localEulerAngles = Vector3.zero;

            InitEffect(type, "Effect/FX_Build");
            SoundFxController.Api.PlayBuilding();

            // The object is shrunk to zero only after the effect has been positioned from its
            // sprite child. It then grows back to full size over 0.5 s after a 0.2 s delay, and
            // OnBuildComplete runs when the tween ends.
            objIsland.transform.localScale = Vector3.zero;
            GameController.Api.HideLoadingBox();
            LeanTween.scale(objIsland, Vector3.one, 0.5f).setDelay(0.2f).setOnComplete(OnBuildComplete);
        });
    }

    void OnBuildComplete()
    {
        GameController.Api.ProcessNewIsland();
    }

    /// <summary>
    /// Returns the world position of the item's sprite child, or zero when that item has no
    /// instance or the type has no case.
    /// </summary>
    public Vector3 GetPosItem(ItemType type)
    {
        Vector3 target = Vector3.zero;
        switch (type)
        {
            case ItemType.House:
                target = _houseObj == null ? Vector3.zero : _houseObj.transform.Find(ChildName).position;
                break;
            case ItemType.Icon:
                target = _iconObj == null ? Vector3.zero : _iconObj.transform.Find(ChildName).position;
                break;
            case ItemType.Pet:
				target = _petObj == null ? Vector3.zero : _petObj.transform.Find(ChildName).position;
                break;
            case ItemType.Ship:
                target = _shipObj == null ? Vector3.zero : _shipObj.transform.Find(ChildName).position;
                break;
            case ItemType.Tree:
                target = _treeObj == null ? Vector3.zero : _treeObj.transform.Find(ChildName).position;
                break;
        }
        return target;
    }

    /// <summary>
    /// Maps each item type to a named child of the target point; the names match the type parts in
    /// GetItemPrefab, so Ship uses fly. The target point must exist.
    /// </summary>
    Vector3 GetPosTarget(ItemType type)
    {
        switch (type)
        {
            case ItemType.House:
                return _targetObj.transform.Find("build").position;
            case ItemType.Icon:
                return _targetObj.transform.Find("statue").position;
            case ItemType.Pet:
                return _targetObj.transform.Find("pet").position;
            case ItemType.Ship:
                return _targetObj.transform.Find("fly").position;
            case ItemType.Tree:
                return _targetObj.transform.Find("bg").position;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Projects the target anchor through Camera.main; the conversion to Vector2 drops the depth
    /// component.
    /// </summary>
    public Vector2 GetPosUi(ItemType type)
    {
        Vector3 worldPosition = GetPosTarget(type);
        return Camera.main.WorldToScreenPoint(worldPosition);
    }

    void InitStar()
    {
    }

    /// <summary>
    /// Adds the smoke effect under the given sprite child, rotated 270 degrees about x.
    /// </summary>
    void InitSmoke(Transform holder)
    {
        var eff = Instantiate(Resources.Load<GameObject>("Effect/smoke"));
        eff.transform.SetParent(holder);
        eff.transform.localScale = Vector3.one;
        eff.transform.localPosition = Vector3.zero;
        eff.transform.localEulerAngles = new Vector3(270, 0);
    }

    /// <summary>
    /// Parents the effect to this object rather than the item, and places it at the item's sprite
    /// child moved 0.1 toward negative z. The field for the type must be set, which is why Attack
    /// calls this before CheckTypeAttack replaces the item.
    /// </summary>
    void InitEffect(ItemType type, string pathEffect)
    {
        GameObject obj = Instantiate(Resources.Load<GameObject>(pathEffect));
        obj.transform.SetParent(this.transform);

        Transform item = null;
        switch (type)
        {
            case ItemType.House:
                item = _houseObj.transform.Find(ChildName);
                break;
            case ItemType.Icon:
                item = _iconObj.transform.Find(ChildName);
                break;
            case ItemType.Pet:
				item = _petObj.transform.Find(ChildName);
                break;
            case ItemType.Ship:
                item = _shipObj.transform.Find(ChildName);
                break;
            case ItemType.Tree:
                item = _treeObj.transform.Find(ChildName);
                break;
        }

        obj.transform.position = item.position + new Vector3(0, 0, -0.1f);
       
    }

    /// <summary>
    /// Plays a hit effect on the current item, then swaps in the prefab for the new level and
    /// status. At level 0 no prefab is loaded, and CheckTypeAttack only destroys the current item.
    /// The minion check reads _data, which Attack itself does not change.
    /// </summary>
    public void Attack(ItemType type, int level, ItemStatus status)
    {
        InitEffect(type, "Effect/FX_Hit");

        if (_data.IsIslandEmpty())
        {
            _minion = Instantiate(Resources.Load<GameObject>("General/land_minion"));
            _minion.transform.SetParent(HolderItem);
            _minion.transform.localScale = Vector3.one;
            _minion.transform.localPosition = Vector3.zero;
            _minion.transform.localEulerAngles = Vector3.zero;
        }

        string NameIsland = GameModel.Api.Me.BaseData.CurrentIsland.BundleName;
        // Example: a house at level 3 with status Destroy gives a_build_3.
        string prefab = GetItemPrefab(NameIsland, type, level, status);
        GameObject objPrefab = null;
        if (level != 0)
        {
            AssetBundleLoader.Api.LoadObjectIsland(NameIsland, prefab, sp =>
            {
                objPrefab = Instantiate(sp);
                CheckTypeAttack(type, objPrefab);
                objPrefab.transform.SetParent(HolderItem);
                objPrefab.transform.localScale = Vector3.one;
                objPrefab.transform.localPosition = Vector3.zero;
                objPrefab.transform.localEulerAngles = Vector3.zero;
                if (status == ItemStatus.Broken)
                {
                    InitSmoke(objPrefab.transform.Find(ChildName));
                }
            });
        }
        else
        {
            CheckTypeAttack(type, objPrefab);
        }
    }

    
    /// <summary>
    /// Destroys the existing instance of the type, stores the new one and parents it under
    /// HolderItem; for a type without a case, the object is neither parented nor tracked.
    /// </summary>
    void CheckTypeBuild(ItemType type, GameObject obj)
    {
        switch (type)
        {
            case ItemType.House:
                if (_houseObj != null)
                {
                    Destroy(_houseObj);
                }

                _houseObj = obj;
                obj.transform.SetParent(HolderItem);
                break;

            case ItemType.Icon:
                if (_iconObj != null)
                {
                    Destroy(_iconObj);
                }

                _iconObj = obj;
                obj.transform.SetParent(HolderItem);
                break;

            case ItemType.Pet:
                if (_petObj != null)
                {
					Destroy(_petObj);
                }
				_petObj = obj;
                obj.transform.SetParent(HolderItem);
                break;

            case ItemType.Ship:
                if (_shipObj != null)
                {
                    Destroy(_shipObj);
                }

                _shipObj = obj;
                obj.transform.SetParent(HolderItem);
                break;
            case ItemType.Tree:
                if (_treeObj != null)
                {
                    Destroy(_treeObj);
                }

                _treeObj = obj;
                obj.transform.SetParent(HolderItem);
                break;
        } 
    }

    /// <summary>
    /// Like CheckTypeBuild, but the caller handles parenting. With a null object it destroys the
    /// current item and assigns nothing in its place.
    /// </summary>
    void CheckTypeAttack(ItemType type, GameObject obj)
    {
        switch (type)
        {
            case ItemType.House:
                if (_houseObj != null)
                {
                    Destroy(_houseObj);
                }
                if (obj != null)
                {
                    _houseObj = obj;
                }
                break;

            case ItemType.Icon:
                if (_iconObj != null)
                {
                    Destroy(_iconObj);
                }

                if (obj != null)
                {
                    _iconObj = obj;
                }
                break;

            case ItemType.Pet:
				if (_petObj != null)
                {
					Destroy(_petObj);
                }
				if (obj != null)
                {
					_petObj = obj;
                }
                break;

            case ItemType.Ship:
                if (_shipObj != null)
                {
                    Destroy(_shipObj);
                }

                if (obj != null)
                {
                    _shipObj = obj;
                }
                break;
            case ItemType.Tree:
                if (_treeObj != null)
                {
                    Destroy(_treeObj);
                }

                if (obj != null)
                {
                    _treeObj = obj;
                }
                break;
        }
    }

    /// <summary>
    /// Uses prefix p_ for Normal, z_ for Broken and a_ for any other status, followed by the type
    /// part and the level: a Normal house at level 2 gives p_build_2. A type without a case returns
    /// the prefix alone.
    /// </summary>
    string GetItemPrefab(string NameIsland, ItemType type, int level, ItemStatus status)
    {
        string header = status == ItemStatus.Normal ? "p_" : status == ItemStatus.Broken ? "z_" : "a_";
        string nameObj = header;
        switch (type)
        {
            case ItemType.House:
                nameObj = header + "build_" + level;
                break;
            case ItemType.Icon:
                nameObj = header + "statue_" + level;
                break;
            case ItemType.Pet:
                nameObj = header + "pet_" + level;
                break;
            case ItemType.Ship:
                nameObj = header + "fly_" + level;
                break;
            case ItemType.Tree:
                nameObj = header + "bg_" + level;
                break;
        }
        return nameObj;
    }

    /// <summary>
    /// Deactivates the ship instance, and does nothing when there is none; ShowShip reverses it.
    /// </summary>
    public void HideShip()
    {
        if (_shipObj == null)
            return;

        _shipObj.gameObject.SetActive(false);
    }
    public void ShowShip()
    {
        if (_shipObj == null)
            return;

        _shipObj.gameObject.SetActive(true);
    }
}
