using System;
using System.Collections.Generic;
using com.torlabex;

/// <summary>
/// Settings and session state shared by the scenes.
/// </summary>
public static class GameConfig
{
    /// <summary>
    /// Distribution channels; the chosen name is sent to the web service as cpid.
    /// </summary>
    public enum enumCPID
    {
        Default
    }

    public static string CPID;

    // login
    public static bool IsLogin;
    public static bool IsUserFacebookAcc;
    public static string UserName;
    public static string Password;
    public static Dictionary<string, object> DataLogin;
    public static bool IsDisConnect;
    public static bool IsLocation;
    public static bool IsLoadAsset;
    public static bool IsUnibillReady;

    // sound, 0..1
    public static float VolumeSoundBackground = 1f;
    public static float VolumeSoundFx = 1f;

    // gacha prices in gems, as text
    public static string CostForOpenGacha;
    public static string CostForOpenGachaVip;

    public static bool IsHaveTicket;
    public static bool IsShowNotify = true;
    public static int NumberTimeAutoOpenInfoReddot;
    public static string CurSkyboxBackground;

    public static InfoTimeAd InfoTimeAd = new InfoTimeAd();
}

/// <summary>
/// When the next video ad may open: CurTime seconds count down once a second by HandleUpdateTime,
/// and at zero the ad may open and HandleOpenAd asks for one.
/// </summary>
public class InfoTimeAd
{
    public bool IsOpenAd;
    private int _curTime;
    public int TimeAdsShow;
    public int TimeMaxShowAd;
    public TimeCounter TimeCounter;
    public Action HandleOpenAd;

    /// <summary>
    /// Seconds until the next ad; a new countdown keeps the ad closed until it ends.
    /// </summary>
    public int CurTime
    {
        get { return this._curTime; }
        set
        {
            this._curTime = value;
            this.IsOpenAd = false;
        }
    }

    public void HandleUpdateTime()
    {
        this._curTime--;
        if (this._curTime > 0)
        {
            return;
        }
        this.TimeCounter.Stop();
        this.IsOpenAd = true;
        if (this.HandleOpenAd != null)
        {
            this.HandleOpenAd();
        }
    }
}
