using System;
using System.Collections.Generic;

/// <summary>
/// One island of the island config, plus the My Space state that Islands.ParseMyIslandData
/// writes (workers, unlock and full flags).
/// </summary>
public class IslandData
{
    public int Id;
    public string BundleName;
    /// <summary>
    /// Localize key of the island's name.
    /// </summary>
    public string islandName;
    /// <summary>
    /// Atlas sprite of the island in My Space.
    /// </summary>
    public string islandFileName;

    public IslandItemData House;
    public IslandItemData Ship;
    public IslandItemData Tree;
    public IslandItemData Pet;
    public IslandItemData Icon;

    public List<WorkerInfo> workerList;
    public int totalWorker;
    public bool isUnlocked;
    public bool isFullBuilding;

    private int _repairPercent;

    public IslandData(Dictionary<string, object> data, int repairPercent)
    {
        Id = Utils.Get<int>(data, "id");
        BundleName = Utils.Get<string>(data, "bundleName");
        islandName = Utils.Get<string>(data, "islandName");
        islandFileName = Utils.Get<string>(data, "islandFileName");
        House = new IslandItemData(Utils.Get<List<object>>(data, "House"));
        Ship = new IslandItemData(Utils.Get<List<object>>(data, "Ship"));
        Tree = new IslandItemData(Utils.Get<List<object>>(data, "Tree"));
        Pet = new IslandItemData(Utils.Get<List<object>>(data, "Pet"));
        Icon = new IslandItemData(Utils.Get<List<object>>(data, "Icon"));

        workerList = new List<WorkerInfo>();
        foreach (object price in Utils.Get<List<object>>(data, "workers"))
        {
            workerList.Add(new WorkerInfo { priceUpgrade = Convert.ToInt64(price) });
        }
        _repairPercent = repairPercent;
    }

    /// <summary>
    /// Price[level] builds the item from level to level + 1. The repair of an item broken at
    /// level + 1 costs that price times repairPercent / 100, e.g. 1000 at 50% gives 500.
    /// </summary>
    public int GetPrice(ItemType type, int level, bool isRepair)
    {
        int price = GetItem(type).Price[level];
        return isRepair ? price * _repairPercent / 100 : price;
    }

    private IslandItemData GetItem(ItemType type)
    {
        switch (type)
        {
            case ItemType.House:
                return House;
            case ItemType.Ship:
                return Ship;
            case ItemType.Tree:
                return Tree;
            case ItemType.Pet:
                return Pet;
            default:
                return Icon;
        }
    }
}

public class IslandItemData
{
    public int[] Price;

    public IslandItemData(List<object> price)
    {
        Price = new int[price.Count];
        for (int i = 0; i < price.Count; i++)
        {
            Price[i] = Convert.ToInt32(price[i]);
        }
    }
}
