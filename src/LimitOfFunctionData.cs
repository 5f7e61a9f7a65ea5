using System;
using System.Collections.Generic;

/// <summary>
/// One row of the limit config: {funName, levelUnlock (island id), hiddenType (HiddenType name,
/// e.g. "disable")}.
/// </summary>
public class LimitOfFunctionData
{
    public string funName;
    public int levelUnlock;
    public HiddenType hiddenType;

    public LimitOfFunctionData(Dictionary<string, object> data)
    {
        funName = Utils.Get<string>(data, "funName");
        levelUnlock = Utils.Get<int>(data, "levelUnlock");
        hiddenType = (HiddenType)Enum.Parse(typeof(HiddenType), Utils.Get<string>(data, "hiddenType"));
    }
}
