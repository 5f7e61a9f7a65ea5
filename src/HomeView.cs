using UnityEngine;

/// <summary>
/// The Home screen's own parts: the next-island animation, whose stages MyIslandAnim forwards, and
/// the hints that lead the player between the build, pet and spin tutorials.
/// </summary>
public class HomeView : MonoBehaviour
{
    public Animator AnimNextIsland;
    public IslandView MyIsland;
    public GameObject TutGotoPetManager;
    public GameObject TutGoBackSpin;

    private void Start()
    {
        GameModel.Api.OnNewIslandChange += OnNewIslandChange;
        GameController.Api.AddSceneStateListener(OnSceneStateChange);
    }

    private void OnDestroy()
    {
        GameModel.Api.OnNewIslandChange -= OnNewIslandChange;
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
    }
}
