using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// controler load Daily reward information
/// </summary>
public class DailyRewardControler : MonoBehaviour
{
    /// <summary>
    /// save controler for dailyReward will popup
    /// </summary>
    /// <returns></returns>
    public DailyRewardIconView ButtonDailyRewardIconView;

	/// <summary>
	/// transform content btton daily reward choose child button
	/// </summary>
	public Transform ContentButtonDailyReward;

	/// <summary>
	/// transform content item candidate
	/// </summary>
	public Transform ContentItemDailyReward;

	/// <summary>
	/// button to get reward 
	/// </summary>
	public Button ButtonClaimReward;

	/// <summary>
	/// button close board
	/// </summary>
	public Button ButtonClose;

	/// <summary>
	/// toggle group arrange child
	/// </summary>
	public ToggleGroup ToggleGroup;

    /// <summary>
    /// static variable to turn open first scene
    /// </summary>
    public static bool IsOpenFirst = false;

    /// <summary>
    /// save status all day
    /// </summary>
    /// <returns></returns>
    List<bool> _listActiveOfButton;

    /// <summary>
    /// list object item candidate to delete if user want to see another day
    /// </summary>
    List<GameObject> _listObjectItem;

    /// <summary>
    /// list object button Day x so that set active to anothercolor of highlight
    /// </summary>
    List<GameObject> _listObjectButtonChoose;

    /// <summary>
    /// check sure to show information first
    /// </summary>
    bool _isLoadComplete = false;

    /// <summary>
    /// tell user have reward
    /// </summary>
    bool _isHaveReward;

    /// <summary>
    /// save button last user click
    /// </summary>
    int _lastIdButton = -1;

	private void Awake()
	{
        if (ButtonDailyRewardIconView == null)
        {
            // A scene object named "Button_DailyReward" must exist when the field is not wired.
            ButtonDailyRewardIconView = GameObject.Find("Button_DailyReward").GetComponent<DailyRewardIconView>();
        }
        GameModel.Api.OnDailyRewardOpen = OpenDailyReward;
        GameService.Api.RequestListDailyReward();
    }
	
	// when open game, add event function and delete button close dailyReward
	void Start ()
    {
		ButtonClaimReward.onClick.AddListener(ClaimReward);
		ButtonClose.onClick.AddListener(() => HideRewardBoard (null));
	}

    private void Update()
    {
        // While the board is active, the global ready flag is forced off every frame so other
        // screens ignore clicks. HideRewardBoard turns it back on.
        if (gameObject.activeSelf && GameController.Api.IsReady)
        {
            GameController.Api.IsReady = false;
        }
    }

    /// <summary>
    /// called when listactive have data (whenclaim complete)
    /// </summary>
    /// <param name="data"></param>
    public void OpenDailyReward(Dictionary<string, object> data)
    {
        //reset variable
        _isHaveReward = false;
        // Reset so the first day opened below is not skipped as a repeat click.
        _lastIdButton = -1;

		// list day
        List<object> items = Utils.Get<List<object>>(data, "items");

		// information item of each day
		_listActiveOfButton = new List<bool>();

        // list object button
		_listObjectButtonChoose = new List<GameObject>();

        // save one object inter list
		BundleData bundleData = new BundleData();
		GameObject prefabObj = bundleData.GetPrefabDailyRewardButtonChoose();

        // show whole object button
		_isLoadComplete = true;
		
		// _isLoadComplete is already true here, otherwise OnOpenDailyRewardItem would return
		// without building the items.
		for (int i = 0; i < items.Count; i++)
		{
			Dictionary<string, object> item = items[i] as Dictionary<string, object>;

			GameObject obj = Instantiate(prefabObj);
			obj.transform.SetParent(ContentButtonDailyReward, false);

			DailyRewardButtonChooseView dailyRewardButtonChooseView = obj.GetComponent<DailyRewardButtonChooseView>();
			dailyRewardButtonChooseView.SetupInfo(item, this, i);

			_listActiveOfButton.Add(dailyRewardButtonChooseView.IsActive == 1 ? true : false);
			_listObjectButtonChoose.Add(obj);

			if (i == 0)
			{
				// Entry 0 of _listActiveOfButton and its button are added just above: the claim
				// button's interactable state reads the entry by IdButton, the highlight the button.
				dailyRewardButtonChooseView.OpenDailyRewardItem();
            }

            // Any claimable day keeps the board open. Clicking the icon sets this flag too.
            if (!IsOpenFirst && _listActiveOfButton[i] == true)
            {
                IsOpenFirst = true;
            }
		}

        // delay time so it show a little time and do not see board very quick - like bug 
        transform.localPosition = new Vector3(0, -Screen.height * 3, 0);
        // Starts three screen heights below and tweens to 0 in 0.2 s.
        ShowRewardBoard ();

        if (IsOpenFirst == false)
        {
            // With nothing to claim and no manual open, the board closes at once and its day
            // buttons are destroyed.
            HideRewardBoard(null);
        }
	}

	/// <summary>
	/// called when click button choose day - combine this function with view
	/// </summary>
	/// <param name="listItem">List item.</param>
	/// <param name="IdButton">Identifier button.</param>
	public void OnOpenDailyRewardItem(List<DailyRewardItemModel> listItem, int IdButton)
	{
		if (!_isLoadComplete)
			return;

		// check have choose other button
		if (_lastIdButton == IdButton)
		{
			return;
		}
		_lastIdButton = IdButton;
		
		// destroy old child
		if (_listObjectItem == null)
		{
			_listObjectItem = new List<GameObject>();
        }
        
		// Previous day's item views are destroyed before the new day's are built.
		for (int i = _listObjectItem.Count - 1; i >= 0; i--)
        {
            Destroy(_listObjectItem[i]);
        }
		_listObjectItem.Clear();

		// add new child
		BundleData bundleData = new BundleData();
		GameObject prefabObj = bundleData.GetPrefabDailyRewardItem();

		foreach (var item in listItem)
		{
			GameObject obj = Instantiate(prefabObj);
			obj.transform.SetParent(ContentItemDailyReward, false);

			DailyRewardItemView dailyRewardItemView = obj.GetComponent<DailyRewardItemView>();

			dailyRewardItemView.SetupInfo(item.Title, item.Des, item.AssetNamePrefix, item.Quantity);
			

			_listObjectItem.Add(obj);
		}
		_isLoadComplete = true;

		// add highlight to this button
		for (int i = _listObjectButtonChoose.Count - 1; i >= 0; i--)
		{
			// IdButton equals the index i used when the buttons were created.
			if (IdButton == i)
			{
				_listObjectButtonChoose[i].GetComponent<DailyRewardButtonChooseView>().EnableHightlight();
			}
			else
			{
				_listObjectButtonChoose[i].GetComponent<DailyRewardButtonChooseView>().DisableHightlight();
			}
		}

		//enable button claim reward
		ButtonClaimReward.interactable = _listActiveOfButton[IdButton];
	}

	/// <summary>
	/// function used when click button ClaimReward
	/// </summary>
	public void ClaimReward()
	{
        // Set before the request, because HideRewardBoard is the callback and uses it to show the
        // success message. The mark is hidden without waiting for the reply.
        _isHaveReward = true;
        GameService.Api.RequestClaimDailyRewardItem(HideRewardBoard);
        ButtonDailyRewardIconView.HideMark();
    }
    
	/// <summary>
	/// show panel
	/// </summary>
	public void ShowRewardBoard ()
	{
        gameObject.SetActive(true);
        GameController.Api.IsReady = false;
        LeanTween.moveLocalY (gameObject, 0, 0.2f);
	}

    /// <summary>
    /// full effect close reward board
    /// </summary>
    /// <param name="obj"></param>
    public void HideRewardBoard (object[] obj)
    {
        // Day buttons are rebuilt on every OpenDailyReward, so they are destroyed on each hide.
        for (int i = _listObjectButtonChoose.Count - 1; i >= 0; i--)
        {
            Destroy(_listObjectButtonChoose[i]);
        }

        // tell user have reward else to show
        if (_isHaveReward == true)
        {
            GameController.Api.ShowMessageBox("ID_NHAN_PHAN_THUONG_THANH_CONG");
        }

        gameObject.SetActive(false);
        // Input is released here to pair with the block in ShowRewardBoard and Update.
        GameController.Api.IsReady = true;
        // Moves the board back off-screen so the next show can tween up again.
        LeanTween.moveLocalY (gameObject, - Screen.height * 3, 0.2f);
	}

    public void MarkDailyReward()
    {
        if (ButtonDailyRewardIconView == null)
        {
            ButtonDailyRewardIconView = GameObject.Find("Button_DailyReward").GetComponent<DailyRewardIconView>();
        }
        ButtonDailyRewardIconView.OpenMark();
    }
}
