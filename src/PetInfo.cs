/*
 * Holds one pet's data and fills it from parsed key-value maps in three ways. ParseData reads an
 * entry from a pet list. ParsePetDetail reads level progress, text and bonus entries.
 * ParseDataForPlayerBase reads only the asset prefix and egg flag from a player record. The egg
 * flag chooses between egg and minion asset names, both built from the prefix.
 */
using System.Collections.Generic;
using UnityEngine;

public class PetInfo
{
	public int petId;
	public bool isActive;
	public long expIncreasePerSeconds;
	public bool isEgg;
	public string titleDisplay;
	public string shortInfo;
	public long currentExp;
	public long expNextLevel;
	public long priceBreakEgg;

	public string name;
	public int level;
	public string assetPrefix;

	public int maxLevel;

	public List<PetRewardInfo> lstPetBonusInfo = new List<PetRewardInfo>();

	public PetInfo()
	{
	}

	/// <summary>
	/// Example: prefix "3" gives "3_eggavatar" for an egg and "3_minionavatar" otherwise; petAsset
	/// below follows the same rule.
	/// </summary>
	public string avatarAsset
	{
		get {
			if(isEgg)
				return assetPrefix + "_eggavatar";
			return assetPrefix + "_minionavatar";
		}
	}

	public string petAsset
	{
		get {
			if(isEgg)
				return assetPrefix + "_egg";
			return assetPrefix + "_minion";
		}
	}

	public void ParseData(Dictionary<string, object> data)
	{
		petId = Utils.Get<int>(data, "id");
		assetPrefix = Utils.Get<string>(data, "assetNamePrefix");
		if(Utils.Get<int>(data, "isactive") == 0)
			isActive = false;
		else
			isActive = true;
		// A type of 0 marks an egg; any other value marks a hatched pet.
		if(Utils.Get<int>(data, "type") == 0)
			isEgg = true;
		else
			isEgg = false;
		maxLevel = Utils.Get<int>(data, "maxLevel");
		priceBreakEgg = Utils.Get<long>(data, "gold");
		name = Utils.Get<string>(data, "name");
		
		level = Utils.Get<int>(data, "level");
	}

	public void ParsePetDetail(Dictionary<string, object> data)
	{
		expIncreasePerSeconds = Utils.Get<long>(data, "exp_per_second");
		currentExp = Utils.Get<long>(data, "current_exp");
		expNextLevel = Utils.Get<long>(data, "exp_next_level");
		titleDisplay = Utils.Get<string>(data, "name");
		shortInfo = Utils.Get<string>(data, "desc");
		maxLevel = Utils.Get<int>(data, "maxLevel");

		// The bonus list is rebuilt on each call, so entries from an earlier detail load are
		// dropped, not merged.
		lstPetBonusInfo = new List<PetRewardInfo>();
		level = Utils.Get<int>(data, "level");

		List<object> items = Utils.Get<List<object>>(data, "items");
		for(int i = 0; i < items.Count; i++)
		{
			Dictionary<string, object> item = items[i] as Dictionary<string, object>;
			PetRewardInfo bonusInfo = new PetRewardInfo();
			bonusInfo.ParseData(item);
			lstPetBonusInfo.Add(bonusInfo);
		}
	}

	public void ParseDataForPlayerBase(Dictionary<string, object> data)
	{
		// When the prefix key is absent, an error is logged and the prefix "1" is used, so asset
		// names are still built from a value.
		if (!data.ContainsKey("assetNamePrefix")) {
			Debug.LogError ("ParseDataForPlayerBase => data.ContainsKey(assetNamePrefix) == false");
			assetPrefix = "1";
		} else {
			assetPrefix = Utils.Get<string> (data, "assetNamePrefix");
		}
		if(Utils.Get<int>(data, "petType") == 0)
			isEgg = true;
		else
			isEgg = false;
	}

}
