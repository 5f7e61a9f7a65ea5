/*
 * A board that, when shown, sets IsReady false and slides from its start position to local y 0
 * over 0.2 s. It ignores its argument. Closing slides it up three screen heights, then destroys
 * it.
 */
using com.torlabex;
using UnityEngine;

public class GachaSpinInfo : MonoBehaviour
{
    public GachaSpinInfo()
    {
    }

    public void ShowGachaSpinInfo(object[] responseData)
    {
        GameController.Api.IsReady = false;
        LeanTween.moveLocalY(gameObject, 0f, 0.2f);
    }

    public void CloseGachaSpinInfo()
    {
        LeanTween.moveLocalY(gameObject, Screen.height * 3, 0.2f).setOnComplete(CloseGachaSpinInfoComplete);
    }

    void CloseGachaSpinInfoComplete()
    {
        Destroy(gameObject);
    }

}
