/*
 * Shows the mail board. OpenMailView rebuilds one row per mail from server data, places the board
 * three screen heights down and tweens it up over 0.2 seconds. Closing hides the board and returns
 * the scene state to Spin.
 */
using System.Collections.Generic;
using com.torlabex;
using UnityEngine;
using UnityEngine.UI;

public class MailView : MonoBehaviour
{
    public RectTransform rtMain;
    public GameObject PrefabItem;
    public Transform ContentRewardItem;
    public Button ButtonClose;

    public void Awake()
    {
        ButtonClose.onClick.AddListener(this.HideRewardBoard);
    }


    /// <summary>
    /// data[0] must hold a "mails" list. One MailChildView is built per mail, in place of the rows of
    /// an earlier opening.
    /// </summary>
    public void OpenMailView(object[] data)
    {
        var dataObject = data[0] as Dictionary<string, object>;
        var mails = Utils.Get<List<object>>(dataObject, "mails", true);
        foreach (Transform child in ContentRewardItem)
        {
            // The template prefab sits under the same content, so it is skipped while the old rows
            // are destroyed.
            if (child.gameObject != PrefabItem) Destroy(child.gameObject);
        }
        foreach (var item in mails)
        {
            var element = item as Dictionary<string,object>;
            var newItem = Instantiate(PrefabItem);
            newItem.SetActive(true);
            newItem.transform.SetParent(ContentRewardItem, false);
            var mailChildView = newItem.GetComponent<MailChildView>();
            mailChildView.InitData(element);
        }

        // Places the board below the screen, so ShowRewardBoard slides it up to y = 0.
        transform.localPosition = new Vector3(0,-Screen.height*3);
        ShowRewardBoard();
    }

    public void ShowRewardBoard()
    {
        gameObject.SetActive(true);
        LeanTween.moveLocalY(gameObject, 0, 0.2f);
    }

    public void HideRewardBoard()
    {
        gameObject.SetActive(false);
        // Closing hands the scene state back to Spin.
        GameController.Api.SetSceneState(SceneName.Spin);
        LeanTween.moveLocalY(gameObject, -Screen.height * 3, 0.2f);
    }
}
