/*
 * Holds one special item's server fields and a countdown that runs on real time. The constructor
 * reads the dictionary and sets CurrentTime from "remaintime", which also stamps the start time.
 * Reading CurrentTime later subtracts the seconds elapsed since then. GetIcon maps Type to a
 * sprite under UI/ItemSupport.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialItemInfo
{
    public int Id;
    public SpecialItemType Type;
    public string Name;
    public string Description;
    public int Quantity;
    public int Price;
    public float RemainTime;
    public bool IsSaleOff;
    public bool IsActive;
    public int RemainUse;
    public string MessageError;
    public bool isModifyQuantity;
    // new in game play
    public string Icon;
    public int Discount;

    public SpecialItemInfo(Dictionary<string, object> data)
    {
        Id = Utils.Get<int>(data, "id");
        Type = (SpecialItemType)Utils.Get<int>(data, "type");
        Name = Utils.Get<string>(data, "name");
        Description = Utils.Get<string>(data, "desc");
        Quantity = Utils.Get<int>(data, "quantity");
        Price = Utils.Get<int>(data, "cost");
        // Assigning through the property rather than RemainTime also records _startTime, so the
        // countdown starts when the object is built.
        CurrentTime = Utils.Get<int>(data, "remaintime");
        IsSaleOff = Utils.Get<int>(data, "issaleoff") == 1;
        IsActive = Utils.Get<int>(data, "isactive") == 1;
        RemainUse = Utils.Get<int>(data, "currentQuantity");
        MessageError = Utils.Get<string>(data, "erorrString");
        isModifyQuantity = Utils.Get<bool>(data, "isModifyQuantity");
        Icon = Utils.Get<string>(data, "icon");
        Discount = Utils.Get<int>(data, "discount");
    }

    private float _startTime;
    /// <summary>
    /// For example, a set of 60 at realtimeSinceStartup 100 makes a read at 130 return 30. The
    /// getter does not clamp, so after 160 the value goes negative. Setting again restarts the
    /// countdown from the new value.
    /// </summary>
    public float CurrentTime
    {
        get
        {
            return RemainTime - (Time.realtimeSinceStartup - _startTime);
        }
        set
        {
            RemainTime = value;
            _startTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Returns null for any type without a case.
    /// </summary>
    public Sprite GetIcon()
    {
        switch (Type)
        {
            case SpecialItemType.Attack:
                return Resources.Load<Sprite>("UI/ItemSupport/item_gun");
            case SpecialItemType.UuDai:
                return Resources.Load<Sprite>("UI/ItemSupport/item_combo");
            case SpecialItemType.Shield:
                return Resources.Load<Sprite>("UI/ItemSupport/item_sheild");
            case SpecialItemType.Steal:
                return Resources.Load<Sprite>("UI/ItemSupport/item_steal");
            case SpecialItemType.X2:
                return Resources.Load<Sprite>("UI/ItemSupport/item_x2");
            case SpecialItemType.Banana:
                return Resources.Load<Sprite>("UI/ItemSupport/item_banana");
            case SpecialItemType.Combo:
                return Resources.Load<Sprite>("UI/ItemSupport/item_banana");
        }
        return null;
    }
}
