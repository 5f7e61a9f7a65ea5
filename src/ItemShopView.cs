/*
 * Shows one upgrade level of an item type in the shop: its thumbnail, price, check mark, repair
 * icon and glow. Clicks are reported with the type and level. Init parents and positions the view,
 * binds the button and subscribes to island, attack and gold changes. InitView activates the view
 * and starts the thumbnail load, and the load's completion sizes the icon, glow and row before the
 * first RefreshView. Later gold or island changes for this type call RefreshView again, while
 * attack changes reload the thumbnail.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class ItemShopView : MonoBehaviour
{
    public RectTransform HolderGlow;
    public RectTransform GlowImage;
    public Image IconImage;
    public Image IconFix;
    public Text Price;
    public GameObject IconCheck;
    public RectTransform Myself;

    private ItemType _type;
    private int _level;

    public void Init(ItemType type, int level, Transform parent, float posX, Action<ItemType, int> onclick)
    {
        _type = type;
        _level = level;

        this.transform.SetParent(parent);
        this.transform.localScale = Vector3.one;
        this.Myself.anchoredPosition = new Vector2(posX, 0f);
        // The name becomes, for example, "House_2" from the enum name and level.
        this.name = type + "_" + _level;

        Button button = this.GetComponent<Button>();
        // Clearing listeners first keeps a re-initialized view from also firing its earlier click
        // handlers.
        button.onClick.RemoveAllListeners();
        // The lambda reads _type and _level at click time, so a later Init changes what it
        // reports.
        button.onClick.AddListener(() =>
            {
                onclick(_type, _level);
            }
        );

        //Add lsn
        GameModel.Api.OnIslandChange += OnShopChange;
        // Handlers are added on every Init call. Attack changes for this type go through InitView,
        // which ends in RefreshView once the thumbnail loads.
        GameModel.Api.OnAttackChange += OnAttackChange;
        GameModel.Api.Me.Gold.AddLsn(OnMoneyChange, false);
    }

    private void OnMoneyChange(long val)
    {
        BasePlayerData player = GameModel.Api.Me.BaseData;

        RefreshView(player.GetLevel(_type), player.GetStatus(_type));
    }

    private void OnAttackChange(string bundleName, ItemType type, int level, ItemStatus status)
    {
        if (_type != type)
        {
            return;
        }
        InitView();
    }

    private void OnShopChange(ItemType type, int level)
    {
        if (_type != type)
        {
            return;
        }
        // The new level comes from the event, but the status is read from the player's current
        // data.
        RefreshView(level, GameModel.Api.Me.BaseData.GetStatus(type));
    }

    #region public method

    public void InitView()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        StartCoroutine(LoadIconThump());
    }

    #endregion

    #region private method

    public IEnumerator LoadIconThump()
    {
        string path = "i_";
        string bundleName = GameModel.Api.Me.BaseData.CurrentIsland.BundleName;
        // Thumbnails are numbered from 1, so level 0 of a House loads "i_build_1".
        int thumbLevel = _level + 1;

        // Types not listed leave the path as just "i_".
        switch (_type)
        {
            case ItemType.House:
                path += "build_" + thumbLevel;
                break;
            case ItemType.Icon:
                path += "statue_" + thumbLevel;
                break;
            case ItemType.Pet:
                path += "pet_" + thumbLevel;
                break;
            case ItemType.Ship:
                path += "fly_" + thumbLevel;
                break;
            case ItemType.Tree:
                path += "bg_" + thumbLevel;
                break;
        }

        // Loads from the current island's bundle, and OnLoadResourceComplete receives the sprite.
        yield return StartCoroutine(AssetBundleLoader.Api.LoadThump(bundleName, path, OnLoadResourceComplete));
    }

    public void OnLoadResourceComplete(Sprite sprite)
    {
        IconImage.sprite = sprite;
        IconImage.SetNativeSize();

        RectTransform iconRect = this.IconImage.GetComponent<RectTransform>();
        // Row width follows the icon's native width while its height stays the same. The glow
        // becomes a square on the icon's larger side, so a 120×80 icon gives a 120×120 glow.
        this.Myself.sizeDelta = new Vector2(iconRect.sizeDelta.x, this.Myself.sizeDelta.y);

        this.HolderGlow.sizeDelta = iconRect.sizeDelta;
        float max = Mathf.Max(iconRect.sizeDelta.x, iconRect.sizeDelta.y);
        this.GlowImage.sizeDelta = Vector2.one * max;

        BasePlayerData player = GameModel.Api.Me.BaseData;
        RefreshView(player.GetLevel(_type), player.GetStatus(_type));
    }

    private void RefreshView(int level, ItemStatus status)
    {
        // When the item is Broken, the effective level is one lower. With level 3 Normal, views 0
        // to 2 are checked, 0 to 3 are active and the glow is on 3. With level 3 Broken, views 0
        // to 1 are checked, 0 to 2 are active and the glow is on 2.
        bool isCheck = status == ItemStatus.Broken ? _level < level - 1 : _level < level;
        bool isActive = status == ItemStatus.Broken ? _level <= level - 1 : _level <= level;

        //Icon
        IconImage.color = isActive ? Color.white : new Color(0f, 0f, 0f, 0.6f);

        //Check
        IconCheck.SetActive(isCheck);

        //Fix
        IconFix.color = isActive ? Color.white : new Color(0f, 0f, 0f, 0.6f);

        BasePlayerData player = GameModel.Api.Me.BaseData;
        // The fix icon shows only on the broken level itself, judged from the player's data rather
        // than the arguments. The same condition selects the repair price below.
        IconFix.gameObject.SetActive((player.GetStatus(_type) == ItemStatus.Broken && _level == player.GetLevel(_type) - 1));

        //Price
        Price.text = GameUtils.GetTextPriceShop(GameModel.Api.Me.Gold.Data, player.CurrentIsland.GetPrice(_type, _level, (player.GetStatus(_type) == ItemStatus.Broken && _level == player.GetLevel(_type) - 1)), isActive, status);
        // Checked levels hide their price.
        Price.gameObject.SetActive(!isCheck);

        //Glow
        bool isGlow = status == ItemStatus.Broken ? _level == level - 1 : _level == level;
        // Only the glowing level keeps its button enabled, so only that level can be clicked.
        this.HolderGlow.gameObject.SetActive(isGlow);

        //Disable Button
        this.GetComponent<Button>().enabled = isGlow;

        //Enable text border
        Price.GetComponent<Outline>().enabled = IsShowBorder(GameModel.Api.Me.Gold.Data, player.CurrentIsland.GetPrice(_type, _level, (player.GetStatus(_type) == ItemStatus.Broken && _level == player.GetLevel(_type) - 1)), isActive);
    }

    /// <summary>
    /// The outline shows only when the level is active and the player's gold covers the price.
    /// </summary>
    private bool IsShowBorder(long gold, int price, bool isActive)
    {
        return gold >= price && isActive ? true : false;
    }

    #endregion

}
