using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class manager logic when user shoot time shield + click on shield
/// </summary>
public class TimeShieldHunterBossView : MonoBehaviour 
{
    public Text LabelTime;
    public Slider SliderFillTime;

	public float RemainTime;
	private SanBossController _sanBossController;
	private float _totalTime;
	private float _curTime;
	private float _startTime;
	private bool _isFinish = true;

	private void Update() {
		if (!_isFinish) {
			// realtimeSinceStartup ignores timeScale, so the countdown keeps running when the game
			// is slowed or paused.
			RemainTime = _curTime - (Time.realtimeSinceStartup - _startTime);

			// Clamped so a negative remainder shows 00:00; e.g. 125.4 seconds shows 02:05.
			int min = Mathf.Clamp ((int)(RemainTime / 60), 0, 1000);
			int sec = Mathf.Clamp ((int)(RemainTime - min * 60), 0, 1000);

			LabelTime.text = (min < 10 ? "0" + min : min.ToString()) + ":" + (sec  < 10 ? "0" + sec: sec.ToString());

			float fillTime = RemainTime / _totalTime;
			SliderFillTime.value = fillTime;

			// Ends as soon as the display reads 00:00, i.e. under one second left.
			if (_curTime <= 0f || (min == 0 && sec == 0)) {
				FinishShield ();
			}
		}
	}

	public void ContinueShield(int totalTime, int curTime, int startTime, SanBossController sanBossController)
	{
		_sanBossController = sanBossController;

		// startTime is a saved wall-clock second, taken back to this session's realtimeSinceStartup,
		// so this is the time left since it was stored, even across an app restart.
		float start = Time.realtimeSinceStartup - (com.torlabex.DateTimeUtils.EpochDateTimeToMilliseconds(System.DateTime.UtcNow) / 1000 - startTime);
		float timeLeft = curTime - (Time.realtimeSinceStartup - start);

		if (timeLeft > 0) {
			SetTimeShield (totalTime, curTime, sanBossController);
			// Restores the saved start after SetTimeShield set it to now.
			_startTime = start;
		} else {
			FinishShield ();
		}
	}

	public void SetTimeShield(int totalTime, int curTime, SanBossController sanBossController)
	{
		_totalTime = totalTime;
		_curTime = curTime;
		_startTime = Time.realtimeSinceStartup;
		_sanBossController = sanBossController;
		// This slides the shield in and clears the targets.
		_sanBossController.ShieldExit ();
	}

	public void DecreseaTime() {
		if (!_isFinish) {
			// One second per tap; 30 seconds with 5 taps ends 5 seconds earlier.
			_curTime--;
			if (_curTime <= 0f) {
				FinishShield ();
			}
		}
	}

	public void PauseShield() {
		if (!this._isFinish) {
			this._isFinish = true;
			this._sanBossController.FinishShield ();
			LeanTween.scale(this.gameObject, Vector3.zero, 1f).setEase (LeanTweenType.easeInOutCirc);
			// Unlike FinishShield, this saves the live values so the shield resumes on the next
			// visit.
			SaveInformation (true);
		}
	}

	public void FinishShield() {
		this._isFinish = true;
		if(this._sanBossController != null)
			this._sanBossController.FinishShield();
		this._curTime = 0f;
		LeanTween.scale(this.gameObject, Vector3.zero, 1f).setEase (LeanTweenType.easeInOutCirc);
		SaveInformation (false);
	}

	public void ShieldExit () {
		this._isFinish = false;
		this.transform.localScale = Vector3.zero;
		LeanTween.scale(this.gameObject, Vector3.one, 1f).setEase (LeanTweenType.easeInOutBack);
	}

	private void SaveInformation(bool isSave)
	{
		// Saved as ints, so fractional seconds are dropped. The start is kept as a wall-clock
		// second, since realtimeSinceStartup starts again with the app.
		PlayerPrefs.SetInt ("PrefsKeyTimeShieldTotal", isSave ? (int)_totalTime :0);
		PlayerPrefs.SetInt ("PrefsKeyTimeShieldCoundDown", isSave ? (int)_curTime : 0);
		PlayerPrefs.SetInt ("PrefsKeyTimeShieldStart", isSave ? (int)(com.torlabex.DateTimeUtils.EpochDateTimeToMilliseconds(System.DateTime.UtcNow) / 1000 - (long)(Time.realtimeSinceStartup - _startTime)) : 0);
	}
}
