using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The boss's health bar and the time left in the event (hunter-boss screen).
/// </summary>
public class BarHealthBossView : MonoBehaviour
{
    public Slider SliderHealth;
    public Text LabelHealth;
    public Text LabelTime;

    /// <summary>
    /// Life left over total life, 0 to 1; the boss's idle animation is chosen by it.
    /// </summary>
    public float PercentHealth = 1f;

    private long _lifeTotal;
    private float _timeLeft;
    private bool _isCountDown;

    public void Init(long lifeLeft, long lifeTotal)
    {
        _lifeTotal = lifeTotal;
        UpdateLife(lifeLeft);
    }

    public void UpdateLife(long life)
    {
        PercentHealth = (float)life / _lifeTotal;
        SliderHealth.value = PercentHealth;
        LabelHealth.text = Utils.GetMoneyFormat(life) + "/" + Utils.GetMoneyFormat(_lifeTotal);
    }

    public void SetTimeCoundDown(float time)
    {
        _timeLeft = time;
        _isCountDown = true;
    }

    public void StopTimeCoundDown()
    {
        _isCountDown = false;
    }

    private void Update()
    {
        if (!_isCountDown)
        {
            return;
        }
        _timeLeft = Mathf.Max(0f, _timeLeft - Time.deltaTime);
        LabelTime.text = GameUtils.GetTextTime(_timeLeft);
    }
}
