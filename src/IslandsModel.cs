using System.Collections.Generic;

/// <summary>
/// The islands of the island config (GameModel.Api.Islands), keyed and ordered by id, and the My
/// Space gold production.
/// </summary>
public class IslandsModel
{
    public Dictionary<int, IslandData> Data = new Dictionary<int, IslandData>();
    public float goldProductPerSecond;
    public long maximumGoldCanProduce;
    public long totalGoldCanCollect;

    /// <summary>
    /// GMYISLANDINFO and ADD_WORKER reply: goldProductPerSecond, maximumGoldCanProduce,
    /// totalGoldCanCollect and "islands", a list of {id, totalWorker, isUnlocked, isFullBuilding}.
    /// The first totalWorker workers of an island count as upgraded.
    /// </summary>
    public void ParseMyIslandData(Dictionary<string, object> data)
    {
        goldProductPerSecond = Utils.Get<float>(data, "goldProductPerSecond");
        maximumGoldCanProduce = Utils.Get<long>(data, "maximumGoldCanProduce");
        totalGoldCanCollect = Utils.Get<long>(data, "totalGoldCanCollect");
        foreach (Dictionary<string, object> item in Utils.Get<List<object>>(data, "islands"))
        {
            IslandData island = Data[Utils.Get<int>(item, "id")];
            island.totalWorker = Utils.Get<int>(item, "totalWorker");
            island.isUnlocked = Utils.Get<bool>(item, "isUnlocked");
            island.isFullBuilding = Utils.Get<bool>(item, "isFullBuilding");
            for (int i = 0; i < island.workerList.Count; i++)
            {
                island.workerList[i].isUpgraded = i < island.totalWorker;
            }
        }
    }
}

public class WorkerInfo
{
    public long priceUpgrade;
    public bool isUpgraded;
}
