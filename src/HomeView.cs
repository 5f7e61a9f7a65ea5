using UnityEngine;

/// <summary>
/// The Home screen's own parts: the next-island animation, whose stages MyIslandAnim forwards, the
/// hints that lead the player between the build, pet and spin tutorials, and the screens that
/// follow the scene state.
/// </summary>
public class HomeView : MonoBehaviour
{
    public Animator AnimNextIsland;
    public IslandView MyIsland;
    public GameObject TutGotoPetManager;
    public GameObject TutGoBackSpin;
    public AttackIslandUiView AttackIslandUi;
    public StealIslandUiView StealIslandUi;
    public SpinUiView SpinUi;

    private void Start()
    {
        GameModel.Api.OnNewIslandChange += OnNewIslandChange;
        GameModel.Api.OnIslandChange += MyIsland.Build;
        GameController.Api.AddSceneStateListener(OnSceneStateChange);
    }

    private void OnDestroy()
    {
        GameModel.Api.OnNewIslandChange -= OnNewIslandChange;
        GameModel.Api.OnIslandChange -= MyIsland.Build;
    }

    /// <summary>
    /// The island is finished and the player has moved on: the player waits for the animation.
    /// </summary>
    private void OnNewIslandChange()
    {
        GameController.Api.IsReady = false;
        AnimNextIsland.Play("next_island");
    }

    /// <summary>
    /// The finished island has left the screen: the new island's data is asked for.
    /// </summary>
    public void OnAnimNextIslandPart1Complete()
    {
        GameController.Api.GetMyIslandDataAfterGoToNextIsLand();
    }

    /// <summary>
    /// The new island comes in, built from its own bundle.
    /// </summary>
    public void OnAnimNextIslandPart2Complete()
    {
        MyIsland.Init(GameModel.Api.Me.BaseData, IslandType.Me);
    }

    public void OnAnimNextIslandPart3Complete()
    {
        GameController.Api.IsReady = true;
    }

    /// <summary>
    /// After the build tutorial, a hint points at the pet button until the pet screen opens.
    /// </summary>
    public void RunTutorialGotoPetManager()
    {
        GameController.Api.isRunTutorialGotoPetManager = true;
        TutGotoPetManager.SetActive(true);
    }

    /// <summary>
    /// After the pet tutorial, a hint points back to the spin screen until it opens.
    /// </summary>
    public void RunTutorialGoBackSpin()
    {
        GameController.Api.isRunTutorialBackToSpin = true;
        TutGoBackSpin.SetActive(true);
    }

    private void OnSceneStateChange(SceneName scene)
    {
        if (scene == SceneName.PetManager && GameController.Api.isRunTutorialGotoPetManager)
        {
            GameController.Api.isRunTutorialGotoPetManager = false;
            TutGotoPetManager.SetActive(false);
        }
        if (scene == SceneName.Spin && GameController.Api.isRunTutorialBackToSpin)
        {
            GameController.Api.isRunTutorialBackToSpin = false;
            TutGoBackSpin.SetActive(false);
        }

        // In the scene a camera path plays between each screen's Begin and After.
        switch (scene)
        {
            case SceneName.Attack:
                AttackIslandUi.ShowAttackBegin();
                AttackIslandUi.ShowAttackAfter();
                break;
            case SceneName.Steal:
                StealIslandUi.ShowBegin();
                StealIslandUi.ShowAfter();
                break;
            case SceneName.ViewSpace:
                AttackIslandUi.ShowViewSpaceBegin();
                AttackIslandUi.ShowViewSpaceAfter();
                break;
            case SceneName.HunterBoss:
                // SanBossController reads GameModel.hunterBossEventInfo, which the join's reply fills.
                GameService.Api.RequestJoinHunterBoss(data => SanBossController.LoadMe());
                break;
        }
        if (scene == SceneName.Spin)
        {
            SpinUi.Show();
        }
        else
        {
            SpinUi.Hide();
        }

        // The UI action kept in UiShowLate until the scene actually changed.
        UiActionName late = GameController.Api.UiShowLate;
        if (late != UiActionName.None)
        {
            GameController.Api.UiShowLate = UiActionName.None;
            GameController.Api.SetUiAction(late);
        }
    }
}
