using com.torlabex;
using UnityEngine;

/// <summary>
/// Texts (from LanguageManager keys), sprite names and number formats the views share.
/// </summary>
public static class GameUtils
{
    public static string GetFlagImage(int flag)
    {
        return "flag_" + flag;
    }

    public static string GetBorderFlagImage(bool isVip)
    {
        return isVip ? "border_flag_vip" : "border_flag";
    }

    public static string GetBorderAvatarImage(bool isVip)
    {
        return isVip ? "border_avatar_vip" : "border_avatar";
    }

    /// <summary>
    /// A span of seconds, e.g. 125 gives "02:05" (Utils.GetTimeFormat).
    /// </summary>
    public static string GetTextTime(float time)
    {
        return time.GetTimeFormat();
    }

    /// <summary>
    /// Spins now over the most the refill gives, e.g. "25/50".
    /// </summary>
    public static string GetTextSpin(PlayerInfo me)
    {
        return me.CurrentSpin.Data + "/" + me.MaxSpin;
    }

    public static string GetTextTimeWhenFullSpin(PlayerInfo me)
    {
        return LanguageManager.api.GetKey("ID_FULL_SPIN");
    }

    /// <summary>
    /// The spins the next refill adds and the time left until it, e.g. "+5 spins in 04:59".
    /// </summary>
    public static string GetTimeSpinRemain(PlayerInfo me, float time)
    {
        return LanguageManager.api.GetKey("ID_SPIN_REMAIN", me.GetFreeSpin(GameModel.Api.Config.FreeSpin).ToString(), time.GetTimeFormat());
    }

    /// <summary>
    /// The locks left before the treasure opens, one a day.
    /// </summary>
    public static string GetTimeTreasure(PlayerInfo me)
    {
        return LanguageManager.api.GetKey("ID_N_DAY", me.TimeTreasure.ToString());
    }

    public static void SetTextReady(TextMesh text)
    {
        text.text = LanguageManager.api.GetKey("ID_READY");
    }

    /// <summary>
    /// The price with dots; red when the slot can be bought or repaired now but the gold is short.
    /// </summary>
    public static string GetTextPriceShop(long gold, long price, bool isActive, ItemStatus status)
    {
        string text = price.GetMoneyFormat();
        return isActive && gold < price ? "<color=#FF0000FF>" + text + "</color>" : text;
    }

    /// <summary>
    /// Distance in km: under 1 km in metres ("350 m"), else "2.5 km". A random pick has no
    /// distance to show.
    /// </summary>
    public static string GetDistanceFormat(float distance, bool isRandom)
    {
        if (isRandom)
        {
            return LanguageManager.api.GetKey("ID_RANDOM");
        }
        return distance < 1f ? Mathf.RoundToInt(distance * 1000f) + " m" : distance.ToString("0.#") + " km";
    }

    /// <summary>
    /// The news text of the key ID_NEWS_ + NewsKey, with the player's name as its token.
    /// </summary>
    public static string GetTextNewsInfo(NewsInfo news)
    {
        return LanguageManager.api.GetKey("ID_NEWS_" + news.NewsKey, news.PlayerName);
    }

    public static string GetTitleShare(GameController controller)
    {
        return LanguageManager.api.GetKey("ID_SHARE_TITLE");
    }

    public static string GetBaseTextResultAttack(PlayerAttack attack, long gold)
    {
        return LanguageManager.api.GetKey("ID_SHARE_ATTACK", attack.Enemy.PlayerName, gold.GetMoneyFormat());
    }

    /// <summary>
    /// By the attack's status: the item was hit, the shield stopped it, or it was turned back.
    /// </summary>
    public static string GetTextResultAttack(PlayerAttack attack, long gold)
    {
        string key = attack.Status == AttackStatus.Shield ? "ID_RESULT_ATTACK_SHIELD"
            : attack.Status == AttackStatus.Flect ? "ID_RESULT_ATTACK_FLECT" : "ID_RESULT_ATTACK";
        return LanguageManager.api.GetKey(key, attack.Enemy.PlayerName, gold.GetMoneyFormat());
    }

    /// <summary>
    /// index is the 1-based pick of the three players.
    /// </summary>
    public static string GetBaseTextResultSteal(PlayerSteal steal, int index, long gold)
    {
        return LanguageManager.api.GetKey("ID_SHARE_STEAL", steal.GetPlayerByIndex(index - 1).PlayerName, gold.GetMoneyFormat());
    }

    /// <summary>
    /// index is the 1-based pick of the three players; finding the cash king has its own text.
    /// </summary>
    public static string GetTextResultSteal(PlayerSteal steal, int index, long gold)
    {
        string key = steal.IsCashking(index) ? "ID_RESULT_STEAL_CASHKING" : "ID_RESULT_STEAL";
        return LanguageManager.api.GetKey(key, steal.GetPlayerByIndex(index - 1).PlayerName, gold.GetMoneyFormat());
    }
}
