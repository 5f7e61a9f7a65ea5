/*
 * Checks the tutorial runner against the tutorial data the guest login loads. The pet manager
 * tutorial's two steps are shown in order, the final submit step fires OnEndTutorials only once
 * even when invoked twice, and once the client settles the server's player record holds the
 * submitted step and the first-entry flag.
 */
using UnityEngine;
using Xunit;

public class ComponentTests
{
    [Fact]
    public void TutorialRunnerShowsTheStepsOfTheDataFileSubmitsAndEnds()
    {
        using var game = new TestGame();
        game.LoginGuest();
        GameModelConfig config = GameModel.Api.Config;
        var tut = game.View<ManageTut>();
        EngineLoop.Step(0.02f);
        int ended = 0;
        tut.OnEndTutorials = () => ended++;
        tut.SetData(config.tutorialData);

        tut.RequestTutorial(config.tutorialIdPetManager);
        Assert.Equal("These are your pets.", tut.TextStep.text);
        tut.ButtonNext.onClick.Invoke();
        Assert.Equal("Pets give you bonuses.", tut.TextStep.text);
        Assert.Equal(0, ended);
        // the last step is marked "submit": SUBMIT_TUTORIAL carries the id and the 1-based step
        tut.InvokeCurrentStep();
        Assert.Equal(1, ended);
        // A repeated invoke on the finished tutorial must not end it a second time, so the count
        // stays at 1.
        tut.InvokeCurrentStep();
        Assert.Equal(1, ended);
        game.Settle();
        lock (game.Server.World.Lock)
        {
            // Key 5 is config.tutorialIdPetManager, and 2 is the 1-based index of the submitted
            // second step.
            Assert.Equal(2, game.Me.Tutorials[5]);
            Assert.Equal(1, game.Me.FirstTimeEnterGame);
        }
        // the welcome's "finish" step (FINISH_TUTORIAL): AccountTests.TutorialNamesThePlayerFinishesAndGoesHome
    }
}
