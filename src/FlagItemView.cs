/*
 * One flag icon in FlagListView. InitMe stores its FlagInfo and owning list and shows
 * flagInfo.iconPath; a click hands the item back to the list.
 */
using UnityEngine;

public class FlagItemView : MonoBehaviour
{
	public RectTransform Rt;
	public FlagInfo FlagInfo;
	public ImageUIHelper ImgFlagIcon;

	private FlagListView _flagListView;
	public void InitMe(FlagListView flagListView, FlagInfo flagInfo)
	{
		FlagInfo = flagInfo;
		_flagListView = flagListView;
		ImgFlagIcon.SetSprite(flagInfo.iconPath);
	}

	public void OnClickFlag()
	{
		_flagListView.ChangeFlag(this);
	}
}
