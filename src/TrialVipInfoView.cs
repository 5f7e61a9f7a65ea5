/*
 * Panel that moves itself behind its sibling UI on wake and, when closed, sets the trial VIP quest
 * value, shows the mission view in the spin scene and destroys itself.
 */
using System;
using UnityEngine;
public class TrialVipInfoView : MonoBehaviour
{
    private void Awake()
    {
        gameObject.GetComponent<RectTransform>().SetAsFirstSibling();
    }
    public void CloseOnclick()
    {
        GameModel.Api.Me.QuestTrialVip = 1;

        GameController.Api.SetSceneState(SceneName.Spin, UiActionName.ShowMission, true);
        UnityEngine.Object.Destroy(gameObject);
    }
}
