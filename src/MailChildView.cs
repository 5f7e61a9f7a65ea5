/*
 * Fills one mail row from a server dictionary. It shows a localized title and description built
 * from id and parameter pairs, one reward icon per entry in items, and a claim button only when
 * there are items. Claiming asks GameService to mark the mail read by its id and shows a success
 * message on reply.
 */
using System.Collections.Generic;
using com.torlabex;
using UnityEngine;
using UnityEngine.UI;

public class MailChildView : MonoBehaviour
{
    public Text2 LabelTitle;
    public Text2 LabelDescription;
    public Button ButtonGetReward;

    public GameObject PrefabItem;
    public Transform ContentRewardItem;

    private int _idMail;

    public void InitData(Dictionary<string, object> info)
    {
        var title = LanguageManager.api.GetKey(Utils.Get<string>(info, "title_loc_id", true), Utils.Get<List<object>>(info, "title_loc_param", true));
        LabelTitle.SetLocalize(title);

        var description = LanguageManager.api.GetKey(Utils.Get<string>(info, "desc_loc_id", true), Utils.Get<List<object>>(info, "desc_loc_param", true));
        LabelDescription.SetLocalize(description);
        var items = Utils.Get<List<object>>(info, "items", true);
        foreach (var item in items)
        {
            var element = item as Dictionary<string, object>;
            var spriteName = Utils.Get<string>(element, "assetNamePrefix", true);
            var newItem = Instantiate(PrefabItem);
            newItem.SetActive(true);
            newItem.transform.SetParent(ContentRewardItem, false);
            // The "item_spin" prefix uses the "spin_1" sprite, and any other prefix is used as the
            // sprite name.
            spriteName = spriteName == "item_spin" ? "spin_1" : spriteName;
            newItem.GetComponent<ImageUIHelper>().SetSprite(spriteName);
        }

        _idMail = Utils.Get<int>(info, "id", true);
        // With zero items the button stays hidden and gets no listener.
        this.ButtonGetReward.gameObject.SetActive(items.Count>0);
        if (this.ButtonGetReward.gameObject.activeSelf)
        {
            this.ButtonGetReward.onClick.AddListener(this.GetRewardFormMail);
        }
    }

    public void GetRewardFormMail()
    {
        // Disabled before the request, so further taps send nothing and the button stays off after
        // success.
        ButtonGetReward.interactable = false;
        GameService.Api.UserReadMail(_idMail,GetRewardMailComplete);
    }

    public void GetRewardMailComplete(object[] data)
    {
        GameController.Api.ShowMessageBox("ID_NHAN_PHAN_THUONG_THANH_CONG");
    }
}
