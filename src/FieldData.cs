/*
 * Serializable record of one field's state and upgrade costs, filled from a string-keyed
 * dictionary by ParseData.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FieldData
{
	public int fieldId;
	public int seedId;
	public string assetNamePrefix;
	public int phase;
	public int remainTime;
	public int secondSpeedUpPerGem;

	public int starRequireUpgrade;
	public int goldRequireUpgrade;
	public int gemRequireUpgrade;
	public int maxPhase;

	public void ParseData(Dictionary<string,object> data)
	{
		fieldId = Utils.Get<int>(data, "fieldId", true);
		seedId = Utils.Get<int>(data, "seedId", true);
		phase = Utils.Get<int>(data, "phase", true);
		// The key here is the lowercase "remaintime", and the upgrade costs below come from the
		// short keys "star", "gold" and "gem".
		remainTime = Utils.Get<int>(data, "remaintime", true);
		secondSpeedUpPerGem = Utils.Get<int>(data, "secondSpeedUpPerGem", true);

		starRequireUpgrade = Utils.Get<int>(data, "star", true);
		goldRequireUpgrade = Utils.Get<int>(data, "gold", true);
		gemRequireUpgrade = Utils.Get<int>(data, "gem", true);
		maxPhase = Utils.Get<int>(data, "maxPhase", true);
		assetNamePrefix = Utils.Get<string>(data, "assetNamePrefix", true);
	}
}
