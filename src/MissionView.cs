/*
 * Shows the social mission panel. Init hides the panel and shows the loading box while the mission
 * data is requested; onGetMission fills in the texts and done-marks from the reply, then shows the
 * panel. Button handlers do nothing while GameController.Api.IsReady is false, and submitting
 * sends a request and closes the panel when the reply arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torlabex;
using UnityEngine.UI;

public class MissionView : MonoBehaviour
{
    public GameObject LikeObj;
    public GameObject ShareObj;
    public GameObject InviteObj;

    public Button SubmitButton;

    public Text InviteText, GiftText;

    string _shareContent;


    public void Init()
    {
        gameObject.SetActive(false);
        GameController.Api.ShowLoadingBox();
        GameService.Api.RequestGetMission(onGetMission);
    }

    void onGetMission(object[] val)
    {
        var data = (Dictionary<string, object>)val[0];
        // Any like or share count above zero marks that step as done.
        bool isLike = Utils.Get<int>(data, "totalLike") > 0;
        bool isShare = Utils.Get<int>(data, "totalShare") > 0;
        int inviteQuantity = Utils.Get<int>(data, "totalInvite");
        int inviteRequire = Utils.Get<int>(data, "requireInvite");
        bool isFinishQuest = Utils.Get<int>(data, "finishQuest") == 1;

        // E.g. 3 invites with 5 required leaves the invite mark hidden; 5 or more shows it.
        bool isInvite = inviteQuantity >= inviteRequire;

        GiftText.text = LanguageManager.api.GetKey("ID_QUA") + "\n" + Utils.Get<string>(data, "questReward");
        // The two counts are passed as tokens to the localized invite text.
        InviteText.text = LanguageManager.api.GetKey("ID_INVITE_FRIEND_2", new[] { inviteQuantity.ToString(), inviteRequire.ToString() });

        _shareContent = Utils.Get<string>(data, "textShare");

        LikeObj.SetActive(isLike);

        ShareObj.SetActive(isShare);

        InviteObj.SetActive(isInvite);

        // Submitting is possible only when the server reports the quest as finished with a value
        // of 1.
        SubmitButton.interactable = isFinishQuest;

        gameObject.SetActive(true);
        GameController.Api.HideLoadingBox();
    }

    public void LikeOnclick()
    {
        if (!GameController.Api.IsReady) return;
        GameController.Api.LikeFacebook();
    }
    public void ShareOnclick()
    {
    }

    public void InviteOnclick()
    {
        if (!GameController.Api.IsReady) return;
        gameObject.SetActive(false);
        GameController.Api.SetUiAction(UiActionName.ShowInviteFriend);
    }

    public void SubmitMission()
    {
        if (!GameController.Api.IsReady) return;

        GameService.Api.RequestSubmitMission(onSubmitMission);

    }

    void onSubmitMission(object[] obj)
    {
        // Closing goes through CloseOnclick, which returns early while IsReady is false.
        CloseOnclick();
    }
    public void CloseOnclick()
    {
        if (!GameController.Api.IsReady) return;
        gameObject.SetActive(false);
        GameController.Api.SetUiAction(UiActionName.CloseMission);
    }
}
