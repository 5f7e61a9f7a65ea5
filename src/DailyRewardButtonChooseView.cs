using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// open popup daily reward when load scene second
/// </summary>
public class DailyRewardButtonChooseView : MonoBehaviour
{
    /// <summary>
    /// link button daliy reward
    /// </summary>
    public Button ButtonDailyRewardChoose;

    /// <summary>
    /// link label button choose day
    /// </summary>
    public Text LabelButton;

    /// <summary>
    /// link image background button choose day
    /// </summary>
    public Image ImgButton;

    /// <summary>
    /// link highlight image
    /// </summary>
    public Image ImgHightlight;

    /// <summary>
    /// link blank image if this button is not active
    /// </summary>
    public Image ImgBlank;

    /// <summary>
    /// list color follow day
    /// </summary>
    public Color[] StageColor;

    /// <summary>
    /// save link controller of daily reward
    /// </summary>
    public DailyRewardControler _dailyRewardControler;

    /// <summary>
    /// save all infomation of daily reward item role out after click button choose
    /// </summary>
    public List<DailyRewardItemModel> _listDailyRewardItem;

    /// <summary>
    /// this button item is active ?
    /// </summary>
    public int IsActive;

    /// <summary>
    /// save Id of this button
    /// </summary>
    private int _idButton;

    /// <summary>
    /// when start, add listener event function on button
    /// </summary>
    void Start()
    {
        // Registered once per instance. SetupInfo can refill the view without adding another
        // listener.
        ButtonDailyRewardChoose.onClick.AddListener(OpenDailyRewardItem);
    }

    /// <summary>
    /// when show on screen, init data input
    /// </summary>
    /// <param name="info"></param>
    /// <param name="dailyRewardControler"></param>
    /// <param name="IdButton"></param>
    public void SetupInfo(Dictionary<string, object> info, DailyRewardControler dailyRewardControler, int IdButton)
    {
        LabelButton.text = Utils.Get<string>(info, "name");
        // IsActive indexes StageColor below, so it must be within that array. The controller
        // treats only 1 as claimable, while 0 shows the blank image.
        IsActive = Utils.Get<int>(info, "isactive");

        // A fresh list each time, so a refilled button never keeps an earlier day's items.
        _listDailyRewardItem = new List<DailyRewardItemModel>();

        _idButton = IdButton;

        List<object> items = Utils.Get<List<object>>(info, "items");

        // add information of item in this day
        foreach (Dictionary<string, object> item in items)
        {
            DailyRewardItemModel dailyRewardItem = new DailyRewardItemModel();
            dailyRewardItem.Title = Utils.Get<string>(item, "name");
            dailyRewardItem.Des = Utils.Get<string>(item, "desc");
            dailyRewardItem.AssetNamePrefix = Utils.Get<string>(item, "assetNamePrefix");
            dailyRewardItem.Quantity = Utils.Get<int>(item, "quantity");
            dailyRewardItem.Type = Utils.Get<int>(item, "type");
            dailyRewardItem.Id = Utils.Get<int>(item, "id");

            _listDailyRewardItem.Add(dailyRewardItem);
        }

        // change color follow state active
        ImgButton.color = StageColor[IsActive];
        if (IsActive == 0)
		{
			ImgBlank.enabled = true;
			ImgButton.enabled = false;
		}
		else
		{
			ImgBlank.enabled = false;
			ImgButton.enabled = true;
		}
		
        _dailyRewardControler = dailyRewardControler;
    }

    /// <summary>
    /// function be called when click this button (daily reward)
    /// </summary>
    public void OpenDailyRewardItem()
    {
        // IdButton is this button's position in the controller's list and is used there for
        // highlight and claim state.
        _dailyRewardControler.OnOpenDailyRewardItem(_listDailyRewardItem, _idButton);
    }

    /// <summary>
    /// function turn on highligh this button when choose
    /// </summary>
    public void EnableHightlight()
    {
        ImgHightlight.enabled = true;
    }

    /// <summary>
    /// function turn off highligh this button when choose
    /// </summary>
    public void DisableHightlight()
    {
        ImgHightlight.enabled = false;
    }
}
