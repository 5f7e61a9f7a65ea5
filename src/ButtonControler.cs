using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// control button enter scene
/// </summary>
public class ButtonControler : MonoBehaviour
{
    /// <summary>
    /// link button enter Hunter boss
    /// </summary>
    public Button ButtonHunterBoss;

    #region Garden
    /// <summary>
    /// link button enter Garden
    /// </summary>
    public Button ButtonGarden;
    #endregion

    public void Awake()
    {
        ButtonHunterBoss.onClick.AddListener(OnBtnGoToBossClicked);
    }

    private void OnBtnGoToBossClicked()
    {
        if (!GameController.Api.IsReady)
        {
            return;
        }
        GameController.Api.SetSceneState(SceneName.Home, UiActionName.ShowSanBoss, false);
    }

    /// <summary>
    /// Execute when scene start
    /// </summary>
    public void OnEnable()
    {
        // Runs on every activation, not only the first, so the buttons follow the current server
        // config each time the panel is shown.
        CheckLimitFunction();
        CheckOpenButton();
    }

    /// <summary>
    /// Check limit level to open function
    /// </summary>
    public void CheckLimitFunction()
    {

    }

    /// <summary>
    /// Check button can open 
    /// </summary>
    public void CheckOpenButton()
    {
        // Turned off by the server config, the button is hidden rather than just made
        // non-interactable.
        ButtonHunterBoss.gameObject.SetActive(GameModel.Api.Config.IsOpenHunterBoss);

        #region Garden
        ButtonGarden.gameObject.SetActive(GameModel.Api.Config.IsOpenGarden);
        #endregion
    }
}
