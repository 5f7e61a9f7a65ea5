/*
 * Shows a weekend event panel with reward rows and a leaderboard. InitData reads a dictionary,
 * fills the localized title, description and value, reuses pooled reward rows and stores the event
 * type. The claim button sends that event type, and on completion a success message shows and
 * fresh event data is requested back into InitData. The top button requests leaderboard data, then
 * swaps the info box for the top box. Awake creates the row pool, so it must run before InitData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.torlabex;

public class EventHappyWeekend : MonoBehaviour
{
    public Text2 LabelTitle;

    public Text2 LabelDescription;

    public Text2 LabelValue;

    public Button ButtonGetReward;

    public Button ButtonTopUser;

    public Button ButtonClose;

    public GameObject PrefabItem;

    public GameObject ObjBoxInfo;

    public GameObject ObjBoxTop;

    public Transform ContentRewardItem;

    public LeaderBoardEventHappyWeekend LeaderBoardEventHappyWeekend;

    /// <summary>
    /// Reward row objects, kept across InitData calls and matched to items by index.
    /// </summary>
    private List<GameObject> listRewardItem;
    /// <summary>
    /// Event type from the last InitData, sent back when claiming the reward.
    /// </summary>
    private int _eventType;

    public void Awake()
    {
        ButtonClose.onClick.AddListener(HideRewardBoard);
        ButtonGetReward.onClick.AddListener(OnClickGetReward);
        ButtonTopUser.onClick.AddListener(OnClickOpenTop);
        listRewardItem = new List<GameObject>();
    }

    public void OpenHappyWeekendView(object[] data)
    {
        InitData(data);
        // Starting three screen heights below lets ShowRewardBoard tween localY to 0 in 0.2
        // seconds, so the panel slides up.
        transform.localPosition = new Vector3(0, -Screen.height * 3, 0);
        ShowRewardBoard();
    }

    public void InitData(object[] data)
    {

        // Only the first element is read, as a dictionary with keys such as title_loc_id, value,
        // items and eventType.
        Dictionary<string, object> temp = data[0] as Dictionary<string, object>;

        // title_loc_id is a language key and title_loc_param holds the values for its
        // placeholders.
        string title = LanguageManager.api.GetKey(Utils.Get<string>(temp, "title_loc_id"), Utils.Get<List<object>>(temp, "title_loc_param"));
        LabelTitle.SetLocalize(title, null);

        string description = LanguageManager.api.GetKey(Utils.Get<string>(temp, "desc_loc_id"), Utils.Get<List<object>>(temp, "desc_loc_param"));
        LabelDescription.SetLocalize(description, null);

        int value = Utils.Get<int>(temp, "value");
        LabelValue.text = value.ToString();

        List<object> items = Utils.Get<List<object>>(temp, "items");

        for (int i = 0; i < items.Count; i++)
        {
            object item = items[i];
            Dictionary<string, object> tempItem = item as Dictionary<string, object>;

            GameObject obj = null;
            // Item views are pooled by index. Existing ones are reused and new ones are created
            // only when the list grows; the ones past the list are hidden below.
            if (i >= listRewardItem.Count)
            {
                obj = Instantiate(PrefabItem);
                listRewardItem.Add(obj);
            }
            else
            {
                obj = listRewardItem[i];
            }
            obj.SetActive(true);
            // Passing false keeps the row's local transform values instead of its world position.
            obj.transform.SetParent(ContentRewardItem, false);

            ItemRewardInEventHappyWeekend node = obj.GetComponent<ItemRewardInEventHappyWeekend>();

            // Quantity takes conditionValue and Value takes quantity; the row puts both into its
            // description.
            node.InitData(new ItemRewardInEventHappyWeekendInfo() {
                NameItem = Utils.Get<string>(tempItem,"name"),
                Asset = Utils.Get<string>(tempItem, "assetNamePrefix"),
                TitleId = Utils.Get<string>(tempItem, "title_loc_id"),
                TitleParam = Utils.Get<string>(tempItem, "title_loc_param"),
                DescId = Utils.Get<string>(tempItem, "desc_loc_id"),
                Id = Utils.Get<int>(tempItem, "id"),
                Status = Utils.Get<int>(tempItem, "status"),
                Quantity = Utils.Get<int>(tempItem, "conditionValue"),
                Value = Utils.Get<int>(tempItem, "quantity")

            });
        }
        // With 5 pooled rows and 3 items, rows 3 and 4 are hidden, not destroyed, for later reuse.
        for (int i = items.Count; i < listRewardItem.Count; i++)
        {
            listRewardItem[i].SetActive(false);
        }
        _eventType = Utils.Get<int>(temp, "eventType");
    }

    public void ShowRewardBoard()
    {
        gameObject.SetActive(true);
        LeanTween.moveLocalY(gameObject, 0, 0.2f);
    }

    public void HideRewardBoard()
    {
        // The panel is deactivated first, then its position is tweened back down below the screen.
        gameObject.SetActive(false);

        // set visible banner ads
        GameController.Api.SetSceneState(SceneName.Spin);

        LeanTween.moveLocalY(gameObject, -Screen.height * 3, 0.2f);
    }

    public void OnClickGetReward()
    {
        GameService.Api.CliamRewardHappyWeekend(_eventType,HandleGetRewardComplete);
    }

    public void HandleGetRewardComplete(object[] data)
    {
		GameController.Api.ShowMessageBox("ID_NHAN_PHAN_THUONG_THANH_CONG");
		// The refreshed data is passed to InitData, which reuses the pooled rows.
		GameService.Api.OpenEvenHappyWeekend(InitData);
        
    }

    public void OnClickOpenTop()
    {
        GameService.Api.OpenTopHappyWeekend(HandleOpenTopComplete);
    }

    

    public void HandleOpenTopComplete(object[] data)
    {
        ObjBoxInfo.SetActive(false);
        ObjBoxTop.SetActive(true);
        LeaderBoardEventHappyWeekend.Init(data);
    }
}
