using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs one tutorial of the tutorial file at a time. The file maps each tutorial id to its steps:
/// { "1": [ {"text": "ID_TUT_...", "submit": true, "finish": true}, ... ], ... }. A step shows
/// its text (a locale key) and stays until it is invoked, by ButtonNext or by the view that waits
/// for the player's action. An invoked step marked "submit" sends SUBMIT_TUTORIAL (the id and the
/// 1-based step), one marked "finish" sends FINISH_TUTORIAL. OnEndTutorials runs after the last
/// step.
/// </summary>
public class ManageTut : MonoBehaviour
{
    /// <summary>
    /// The box that shows the steps. PetManager shows and hides it; the other views show or hide
    /// this whole object.
    /// </summary>
    public GameObject TutorialPref;
    public Text2 TextStep;
    public Button ButtonNext;
    public Action OnEndTutorials;

    private Dictionary<string, object> _tutorials;
    private string _tutorialId;
    private List<object> _steps;
    private int _currentStep;

    private void Start()
    {
        this.ButtonNext.onClick.AddListener(this.InvokeCurrentStep);
    }

    public void SetData(string tutorialData)
    {
        this._tutorials = welralia.JsonUtils.ToJson(tutorialData).As<Dictionary<string, object>>();
    }

    /// <summary>
    /// Starts the tutorial from its first step, in place of any tutorial still running.
    /// </summary>
    public void RequestTutorial(string tutorialId)
    {
        this._tutorialId = tutorialId;
        this._steps = Utils.Get<List<object>>(this._tutorials, tutorialId);
        this._currentStep = 0;
        this.ShowCurrentStep();
    }

    /// <summary>
    /// Ignored when no tutorial is running.
    /// </summary>
    public void InvokeCurrentStep()
    {
        if (this._steps == null)
        {
            return;
        }
        var step = (Dictionary<string, object>)this._steps[this._currentStep];
        if (Utils.Get<bool>(step, "submit"))
        {
            GameService.Api.RequestSubmitTutorial(int.Parse(this._tutorialId), this._currentStep + 1);
        }
        if (Utils.Get<bool>(step, "finish"))
        {
            GameService.Api.RequestFinishTutorial(null);
        }
        if (++this._currentStep < this._steps.Count)
        {
            this.ShowCurrentStep();
            return;
        }
        // Cleared first, so an end handler may start the next tutorial.
        this._steps = null;
        if (this.OnEndTutorials != null)
        {
            this.OnEndTutorials();
        }
    }

    private void ShowCurrentStep()
    {
        var step = (Dictionary<string, object>)this._steps[this._currentStep];
        this.TextStep.SetLocalize(Utils.Get<string>(step, "text"));
    }
}
