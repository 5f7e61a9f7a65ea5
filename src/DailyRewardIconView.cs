using UnityEngine;
using UnityEngine.UI;

public class DailyRewardIconView : MonoBehaviour
{
    /// <summary>
    /// save object mark show user have reward
    /// </summary>
    public GameObject ObjMark;

    /// <summary>
    /// link button attach to this component
    /// </summary>
    Button _buttonDailyReward;

	/// <summary>
	/// call when start
	/// </summary>
	void Start()
	{
        _buttonDailyReward = gameObject.GetComponent<Button>();
        _buttonDailyReward.onClick.AddListener(OpenDailyReward);
        // The mark starts hidden and is shown only through DailyRewardControler.MarkDailyReward.
        HideMark();
	}

    /// <summary>
    /// show mark
    /// </summary>
    public void OpenMark()
    {
        ObjMark.SetActive(true);
    }

    /// <summary>
    /// hide mark
    /// </summary>
    public void HideMark()
    {
        ObjMark.SetActive(false);
    }

    /// <summary>
    /// call from dailyReward to show user daily reward infomation 
    /// </summary>
    private void OpenDailyReward()
	{
        // Ignored while another panel holds input.
        if (!GameController.Api.IsReady)
        {
            return;
        }
        // Opening by hand keeps the board up even when no day is claimable.
        DailyRewardControler.IsOpenFirst = true;
        GameService.Api.RequestListDailyReward();
	}

}
