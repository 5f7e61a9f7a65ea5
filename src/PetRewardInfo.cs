/*
 * Holds one pet bonus entry that ParseData fills from a key-value map; PetInfo.ParsePetDetail
 * builds one per item, and any nonzero isactive marks it active.
 */
using System.Collections.Generic;

public class PetRewardInfo
{
	public string title;
	public string description;
	public bool isActive;

	public PetRewardInfo()
	{
	}
	public void ParseData(Dictionary<string, object> data)
	{
		title = Utils.Get<string>(data, "name");
		description = Utils.Get<string>(data, "desc");
		if(Utils.Get<int>(data, "isactive") == 0)
			isActive = false;
		else
			isActive = true;
	}
}
