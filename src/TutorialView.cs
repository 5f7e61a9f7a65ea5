/*
 * Runs the first-entry flow: the name box opens with the input-name tutorial, confirming the name
 * requests the welcome tutorial, and the end of that tutorial loads the Home scene. Each tutorial
 * end is routed by swapping which handler is subscribed to manageTut.OnEndTutorials.
 */
using com.torlabex;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialView : MonoBehaviour
{
    public BoxInputNameView BoxInputName;
    public Text txtLoading;
    public ManageTut manageTut;
    public InputField InputField;
    private bool toggleNextTutorial;

    private void Awake()
    {
        // Subscribed in Awake so the confirm handler is in place before Start shows the box.
        BoxInputName.HandleClickConfirm += BoxInputNameOnClickConfirm;
        txtLoading.gameObject.SetActive(false);
    }

    public void Start()
    {
        BoxInputName.gameObject.SetActive(true);
        manageTut.SetData(GameModel.Api.Config.tutorialData);
        manageTut.RequestTutorial(GameModel.Api.Config.tutorialIdInputName);
        manageTut.OnEndTutorials += OnEndTutorialInput;
    }

    /// <summary>
    /// From here the next tutorial end goes to OnEndTutorialWellcome instead.
    /// </summary>
    private void OnEndTutorialInput()
    {
        manageTut.OnEndTutorials -= OnEndTutorialInput;
        manageTut.OnEndTutorials += OnEndTutorialWellcome;
        manageTut.gameObject.SetActive(false);
    }

    private void OnEndTutorialWellcome()
    {
        txtLoading.gameObject.SetActive(true);
        StartCoroutine(LoadingScene());
    }

    /// <summary>
    /// Advances the tutorial step at most once, and only when a name has been typed.
    /// </summary>
    public void NextTutorial()
    {
        if (!toggleNextTutorial)
        {
            if (InputField.text != string.Empty)
            {
                manageTut.InvokeCurrentStep();
                toggleNextTutorial = true;
            }          
        }
    }

    public void BoxInputNameOnClickConfirm()
    {
        BoxInputName.gameObject.SetActive(false);
        manageTut.gameObject.SetActive(true);
        manageTut.RequestTutorial(GameModel.Api.Config.tutorialIdWellcome);
    }

    private IEnumerator LoadingScene()
    {
        GameModel.Api.Me.IsFirstTimeEnterGame = false;
        AsyncOperation loadSceneProcess = Application.LoadLevelAsync("Home");
        while (!loadSceneProcess.isDone)
        {
            txtLoading.text = LanguageManager.api.GetKey("ID_DANG_TAI") + Mathf.RoundToInt(loadSceneProcess.progress * 100) + "%";
            yield return 0;
        }
    }
}
