/*
 * Runs the steal screen as a chain of steps. ShowBegin resets and hides the panel. ShowAfter then
 * loads the three target islands one after another; each load-complete handler advances the
 * loading text and starts the next load, and the last one plays the intro animation. Picking an
 * island submits the 1-based choice, fills every result slot from the response and plays that
 * island's animation. OnStealComplete slides the result panel in, and OkOnclick slides it out and
 * plays the exit animation. Button handlers do nothing until GameController.Api.IsReady is true,
 * which this class sets once the targets are shown.
 */
using UnityEngine;
using UnityEngine.UI;

using com.torlabex;
using System.Collections.Generic;

public class StealIslandUiView : MonoBehaviour
{
    public Animator StealAnimator;
    public IslandView[] StealIsland;
    public TextMesh[] StealGold;
    public SpriteRenderer[] AvatarImage;
    public SpriteRenderer[] FlagImage;
    public TextMesh[] StartText;
    public TextStealIsland[] NameText;

    public GameObject InfoObj;
    public GameObject Obj1;
    public GameObject Obj2;
    public GameObject Obj3;
    public GameObject EffObj;
    public GameObject LuckyButton;
    public GameObject TopObj;
    public Text LoadingIsland;
    public Text InfoText;
    public RawImage AvartarCashking;
    public Text CashkingName;

    /// <summary>
    /// 1-based island choice (1 to 3), sent to the server and used to build animation names such as
    /// Steal_2.
    /// </summary>
    private int _currentSelect;
    private bool _isLoad;
    /// <summary>
    /// Gold difference read right after the steal response, used for both the result text and the
    /// share text.
    /// </summary>
    private long _goldSteal;

    public ManageTut tutSpinAttack;

    public void ShowBegin()
    {
        // The configured avatar URL is a format string filled in with the Facebook id.
        ResourceUtils.SetTextureFromUrl(AvartarCashking, string.Format(GameModel.Api.Config.UrlAvatarFacebook, GameModel.Api.Cashking.FacebookId));
        CashkingName.text = GameModel.Api.Cashking.Name;

        // The panel stays hidden until StealIntroComplete re-enables it.
        gameObject.SetActive(false);
        InfoObj.SetActive(false);

        SetTargetActive(false);

        TopObj.SetActive(true);
        StealAnimator.gameObject.SetActive(false);
    }

    public void ShowAfter()
    {
        _isLoad = false;
        LoadingIsland.enabled = true;
        LoadingIsland.text = LanguageManager.api.GetKey("ID_DANG_TAI") + " 30%";

        // Removing before adding keeps a single subscription when ShowAfter runs again for a next
        // steal round.
        StealIsland[0].LoadingIslandComplete -= OnLoadIsland1Complete;
        StealIsland[0].LoadingIslandComplete += OnLoadIsland1Complete;
        StealIsland[0].Init(GameModel.Api.StealPlayer.GetPlayerByIndex(0), IslandType.Steal1);
    }

    /// <summary>
    /// Second link of the chain: island 0 has loaded, so island 1 starts loading.
    /// </summary>
    private void OnLoadIsland1Complete()
    {
        LoadingIsland.text = LanguageManager.api.GetKey("ID_DANG_TAI") + " 60%";

        StealIsland[1].LoadingIslandComplete -= OnLoadIsland2Complete;
        StealIsland[1].LoadingIslandComplete += OnLoadIsland2Complete;
        StealIsland[1].Init(GameModel.Api.StealPlayer.GetPlayerByIndex(1), IslandType.Steal2);
    }

    private void OnLoadIsland2Complete()
    {
        LoadingIsland.text = LanguageManager.api.GetKey("ID_DANG_TAI") + " 90%";

        StealIsland[2].LoadingIslandComplete -= OnLoadIslandComplete;
        StealIsland[2].LoadingIslandComplete += OnLoadIslandComplete;
        StealIsland[2].Init(GameModel.Api.StealPlayer.GetPlayerByIndex(2), IslandType.Steal3);
    }

    /// <summary>
    /// Runs after the third island loads, so no island is shown until all three are ready.
    /// </summary>
    private void OnLoadIslandComplete()
    {
        LoadingIsland.enabled = false;
        StealIsland[0].gameObject.SetActive(true);
        StealIsland[1].gameObject.SetActive(true);
        StealIsland[2].gameObject.SetActive(true);
        StealAnimator.gameObject.SetActive(true);
        StealAnimator.Play("Steal_intro");
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void SetTargetActive(bool status)
    {
        // The Lucky button follows the model's IsLucky flag whatever status is passed.
        LuckyButton.SetActive(GameModel.Api.StealPlayer.IsLucky);

        Obj1.SetActive(status);
        Obj2.SetActive(status);
        Obj3.SetActive(status);
    }

    public void LuckyOnclick()
    {
        if (!GameController.Api.IsReady) return;

        GameService.Api.RequestStealLucky(OnSubmitLuckyComplete);
    }

    private void OnSubmitLuckyComplete(object[] obj)
    {
        LuckyButton.SetActive(false);

        // The lucky index is 0-based, so 1 hides Obj2; any other value hides nothing.
        switch (GameModel.Api.StealPlayer.GetIndexLucky())
        {
            case 0:
                Obj1.SetActive(false);
                break;
            case 1:
                Obj2.SetActive(false);
                break;
            case 2:
                Obj3.SetActive(false);
                break;
        }
    }

    public void Island1Onclick()
    {
        if (!GameController.Api.IsReady) return;

        // Removing the targets and the Lucky button before the request leaves nothing else to pick
        // while it is pending.
        SetTargetActive(false);
        LuckyButton.SetActive(false);
        _currentSelect = 1;

        GameService.Api.RequestSubmitSteal(_currentSelect, OnSubmitConplete);
    }

    public void Island2Onclick()
    {
        if (!GameController.Api.IsReady) return;

        SetTargetActive(false);
        LuckyButton.SetActive(false);

        _currentSelect = 2;

        GameService.Api.RequestSubmitSteal(_currentSelect, OnSubmitConplete);
    }

    public void Island3Onclick()
    {
        if (!GameController.Api.IsReady) return;

        SetTargetActive(false);
        LuckyButton.SetActive(false);

        _currentSelect = 3;

        GameService.Api.RequestSubmitSteal(_currentSelect, OnSubmitConplete);
    }

    /// <summary>
    /// Loops to StealIsland.Length, so StealGold, AvatarImage, FlagImage, StartText and NameText
    /// need at least as many entries.
    /// </summary>
    private void OnSubmitConplete(object[] val)
    {
        for (int i = 0; i < StealIsland.Length; i++)
        {
            CashkingData data = GameModel.Api.StealPlayer.GetGoldByIndex(i);
            StealGold[i].text = Utils.GetMoneyFormat(data.Gold);
            // Clearing the sprite keeps the previous avatar from showing while the new one loads.
            AvatarImage[i].sprite = null;
            ResourceUtils.SetTextureFromUrl(
                AvatarImage[i],
                string.Format(GameModel.Api.Config.UrlAvatarFacebook, data.FacebookId),
                0.2f);

            BasePlayerData playerData = GameModel.Api.StealPlayer.GetPlayerByIndex(i);
            FlagImage[i].sprite = GameController.Api.GetFlagSprite(playerData.CurrentFlag);
            StartText[i].text = playerData.Star.Data.ToString();
            NameText[i].text = data.Name;
        }

        _goldSteal = GameModel.Api.Me.GetDifGold();

        TopObj.SetActive(false);
        // For a choice of 3 this plays Steal_3.
        StealAnimator.Play("Steal_" + _currentSelect);
    }

    public void OkOnclick()
    {
        if (!GameController.Api.IsReady) return;

        GameModel.Api.NotifyGoldChange();

        EffObj.SetActive(false);
        // Slides InfoObj from y 0 to -200 in 0.2 seconds; OnReadyComeback then plays the exit
        // animation and hides the panel.
        LeanTween.value(gameObject, OnTweenUpdate, 0, -200, 0.2f).setOnComplete(OnReadyComeback);
    }

    public void ShareOnclick()
    {
        if (!GameController.Api.IsReady) return;

        GameController.Api.ShareFacebook(GameUtils.GetBaseTextResultSteal(
            GameModel.Api.StealPlayer,
            _currentSelect,
            _goldSteal));
    }

    public void OnStealComplete()
    {
        // Placing the panel at -200 first makes the closing tween slide it up into view at y 0.
        InfoObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200);
        InfoObj.SetActive(true);

        bool isCashking = GameModel.Api.StealPlayer.IsCashking(_currentSelect);
        EffObj.SetActive(isCashking);
        if (isCashking)
        {
            SoundFxController.Api.PlayFindCashKing();
            BackgroundSoundController.instance.PauseMe(3);
        }
        else
        {
            SoundFxController.Api.PlayFailFindCashKing();
        }

        InfoText.text = GameUtils.GetTextResultSteal(
            GameModel.Api.StealPlayer,
            _currentSelect,
            _goldSteal);

        LeanTween.value(gameObject, OnTweenUpdate, -200, 0, 0.2f);
    }

    public void OnStealFinish()
    {
        // With IsX2 another target set is requested and the screen restarts through ShowBegin and
        // ShowAfter; otherwise control returns to the spin scene.
        if (GameModel.Api.StealPlayer.IsX2)
        {
            GameService.Api.RequestGetNextSteal(OnGetNextStealComplete);
        }
        else
        {
            GameController.Api.SetSceneState(SceneName.Spin, UiActionName.ShowNormal, false);
        }
    }

    private void OnGetNextStealComplete(object[] data)
    {
        ShowBegin();
        ShowAfter();
    }

    public void StealIntroComplete()
    {
        TopObj.SetActive(true);
        gameObject.SetActive(true);
        // A first steal goes through the tutorial, whose end handler enables the targets and
        // IsReady instead.
        if (GameModel.Api.Me.isFirstSpinSteal)
        {
            StartTutorialSteal();
        }
        else
        {
            SetTargetActive(true);
            GameController.Api.IsReady = true;
        }
    }

    private void StartTutorialSteal()
    {
        tutSpinAttack.gameObject.SetActive(true);
        tutSpinAttack.SetData(GameModel.Api.Config.tutorialData);
        tutSpinAttack.RequestTutorial(GameModel.Api.Config.tutorialIdSpinSteal);
        // Unsubscribed in OnEndTutorialSpinSteal, so the handler runs once per tutorial.
        tutSpinAttack.OnEndTutorials += OnEndTutorialSpinSteal;
    }

    private void OnEndTutorialSpinSteal()
    {
        GameModel.Api.Me.isFirstSpinSteal = false;

        tutSpinAttack.OnEndTutorials -= OnEndTutorialSpinSteal;
        tutSpinAttack.gameObject.SetActive(false);

        SetTargetActive(true);
        GameController.Api.IsReady = true;
    }

    /// <summary>
    /// Drives only the vertical anchored position; x is held at 0.
    /// </summary>
    private void OnTweenUpdate(float val)
    {
        InfoObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, val);
    }

    private void OnReadyComeback()
    {
        StealAnimator.Play("Steal_" + _currentSelect + "_out");

        GameModel.Api.NotifyGoldChange();

        gameObject.SetActive(false);
    }

    public void DisableIsland()
    {
        StealIsland[0].gameObject.SetActive(false);
        StealIsland[1].gameObject.SetActive(false);
        StealIsland[2].gameObject.SetActive(false);
    }
}

/// <summary>
/// Text that writes the same string to the main mesh and every shadow mesh; reading returns the
/// main mesh only.
/// </summary>
public class TextStealIsland : MonoBehaviour
{
    public TextMesh textValue;

    public List<TextMesh> shadows;

    public string text
    {
        set
        {
            textValue.text = value;
            for (int i = 0; i < shadows.Count; i++)
            {
                shadows[i].text = value;
            }
        }
        get
        {
            return textValue.text;
        }
    }
}
