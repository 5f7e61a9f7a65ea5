/*
 * Builds one FlagItemView per FlagInfo under rtContainer. The prefab comes from Resources and is
 * cached in a static field shared by all instances. A clicked item asks GameService to change the
 * player's flag to its id, and a message box appears when the request completes.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlagListView : MonoBehaviour
{
	public RectTransform rtContainer;

	private static GameObject goFlagItem = null;
	public void InitMe(List<FlagInfo> lstFlagInfo)
	{
		if (goFlagItem == null)
		{
			goFlagItem = Resources.Load<GameObject>("FlagList/FlagItem");
		}
		Debug.Log(lstFlagInfo.Count);
		for (int i = 0; i < lstFlagInfo.Count; i++)
		{
			FlagItemView fi = Instantiate(goFlagItem).GetComponent<FlagItemView>();
			fi.Rt.SetParent(rtContainer.transform, false);
			fi.InitMe(this, lstFlagInfo[i]);
		}
	}

	public void ChangeFlag(FlagItemView fiv)
	{
		// Only the item's FlagInfo.id is sent to the service.
		GameService.Api.ChangeFlag(fiv.FlagInfo.id, OnChangeFlagCompleted);
	}

	public void OnChangeFlagCompleted(object[] obj)
	{
		GameController.Api.ShowMessageBox("ID_DA_CAP_NHAP_XONG");
	}
}
