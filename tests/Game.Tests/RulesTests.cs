using System;
using System.Collections.Generic;
using System.IO;
using com.torlabex;
using welralia;
using Xunit;

/// <summary>
/// The in-tree rules the jobs rest on: dictionary reads, observable values, number and time formats, timers, texts,
/// the UI/scene state and the JSON node; the config files as the game reads them are in ModelTests.
/// </summary>
public class RulesTests
{
    private static string ReadData(string name)
    {
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", name));
    }

    [Fact]
    public void UtilsGetConvertsServerValuesAndDefaultsTheRest()
    {
        var list = new List<object> { 1L };
        var dict = new Dictionary<string, object> { { "k", 2L } };
        var data = new Dictionary<string, object>
        {
            { "long", 7L }, { "double", 2.5 }, { "int", 3 }, { "bool", true }, { "null", null },
            { "text", "12" }, { "list", list }, { "dict", dict }
        };

        // Missing key, stored null and a null dictionary give the default.
        Assert.Equal(0, data.Get<int>("missing"));
        Assert.Null(data.Get<string>("missing", false));
        Assert.Equal(0, data.Get<int>("null"));
        Assert.Equal(0L, Utils.Get<long>((Dictionary<string, object>)null, "long"));

        // Numbers convert between numeric types (JSON integers are long).
        Assert.Equal(7, data.Get<int>("long"));
        Assert.Equal(7f, data.Get<float>("long"));
        Assert.Equal(2.5f, data.Get<float>("double"));
        Assert.Equal(3L, data.Get<long>("int"));
        Assert.Equal(1, data.Get<int>("bool"));

        // A number read as a string gives null, a string read as a number gives 0.
        Assert.Null(data.Get<string>("long"));
        Assert.Equal(0, data.Get<int>("text"));
        Assert.Equal("12", data.Get<string>("text"));

        // Lists and dictionaries come back as they are; another shape gives null.
        Assert.Same(list, data.Get<List<object>>("list"));
        Assert.Same(dict, data.Get<Dictionary<string, object>>("dict"));
        Assert.Null(data.Get<List<object>>("dict"));
        Assert.Null(data.Get<Dictionary<string, Dictionary<string, object>>>("dict"));
    }

    [Fact]
    public void GDataNotifiesOnlyOnChangeAndKeepsTheLastValue()
    {
        var gold = new GLong(100);
        var seen = new List<long>();
        Action<long> listener = v => seen.Add(v);

        // A listener added twice runs once; dispatch calls it at once with the current value.
        gold.AddLsn(listener).AddLsn(listener, true);
        Assert.Equal(new List<long> { 100 }, seen);

        gold.Data = 150;
        gold.Data = 150;
        Assert.Equal(new List<long> { 100, 150 }, seen);
        Assert.Equal(100, gold.LastData);

        // SetData notifies even when equal, or not at all when asked not to.
        gold.SetData(150);
        gold.SetData(200, false);
        Assert.Equal(new List<long> { 100, 150, 150 }, seen);
        Assert.Equal(200, (long)gold);
        Assert.Equal(150, gold.LastData);

        // The operators change the left value in place and notify.
        var spins = new GInt(5);
        var spinsSeen = new List<int>();
        spins.AddLsn(v => spinsSeen.Add(v));
        var same = spins + new GInt(3);
        spins--;
        Assert.Same(spins, same);
        Assert.Equal(new List<int> { 8, 7 }, spinsSeen);

        // A removed listener hears nothing; Reset drops every listener without notifying.
        gold.RemoveLsn(listener);
        gold.Data = 300;
        spins.Reset(1);
        spins.Data = 2;
        Assert.Equal(3, seen.Count);
        Assert.Equal(2, spinsSeen.Count);
        Assert.Equal(1, spins.LastData);
    }

    [Fact]
    public void MoneyFormatsGroupThousandsWithDotsAndCutToK()
    {
        Assert.Equal("0", 0.GetMoneyFormat());
        Assert.Equal("999", 999.GetMoneyFormat());
        Assert.Equal("1.000", 1000.GetMoneyFormat());
        Assert.Equal("1.234.567", 1234567L.GetMoneyFormat());
        Assert.Equal("-1.234.567", (-1234567).GetMoneyFormat());
        Assert.Equal("12.345.678.901", 12345678901L.GetMoneyFormat());

        // The last three digits are dropped, not rounded.
        Assert.Equal("999", 999L.GetMoneyFormatWithString());
        Assert.Equal("1K", 1999L.GetMoneyFormatWithString());
        Assert.Equal("1.234K", 1234567L.GetMoneyFormatWithString());
    }

    [Fact]
    public void TimeFormatsShowHoursAndDaysOnlyWhenThere()
    {
        Assert.Equal("00:00", 0.GetTimeFormat());
        Assert.Equal("00:00", (-5f).GetTimeFormat());
        Assert.Equal("00:00", 0.5f.GetTimeFormat());
        Assert.Equal("00:09", 9.9f.GetTimeFormat());
        Assert.Equal("02:05", 125.GetTimeFormat());
        Assert.Equal("10:00", 600.GetTimeFormat());
        Assert.Equal("01:00:00", 3600.GetTimeFormat());
        Assert.Equal("23:59:59", 86399.GetTimeFormat());
        Assert.Equal("1 day 01:01:01", 90061.GetTimeFormat());

        // The short form gives only the days once there is a whole day.
        Assert.Equal("00:00", 0.GetShortTimeFormat());
        Assert.Equal("01:01:01", 3661.GetShortTimeFormat());
        Assert.Equal("1 ngày", 90061.GetShortTimeFormat());
        Assert.Equal("2 ngày", (2 * 86400f).GetShortTimeFormat());
    }

    [Fact]
    public void TimerCountsDownOnThePlayerLoopAndStopsOnce()
    {
        using var game = new TestGame();
        var updates = new List<float>();
        int stops = 0;

        Timer.Api.NewTimer("t", 2f, t => updates.Add(t), () => stops++);
        game.Advance(1f);
        Assert.True(Timer.Api.IsActiveTimer("t"));
        Assert.Equal(0, stops);
        Assert.InRange(updates[updates.Count - 1], 0.85f, 1.15f);
        Assert.True(updates[0] > updates[updates.Count - 1]);

        game.Advance(1.5f);
        Assert.Equal(1, stops);
        Assert.False(Timer.Api.IsActiveTimer("t"));
        game.Advance(1f);
        Assert.Equal(1, stops);
    }

    [Fact]
    public void TimerTagRulesNegativeRestartAndStop()
    {
        using var game = new TestGame();
        var stopped = new List<string>();

        // A negative time stops at once and starts nothing.
        Timer.Api.NewTimer("a", -1f, t => { }, () => stopped.Add("negative"));
        Assert.Equal(new List<string> { "negative" }, stopped);
        Assert.False(Timer.Api.IsActiveTimer("a"));

        // Restarting a tag replaces the old timer without its stop.
        Timer.Api.NewTimer("a", 0.5f, t => { }, () => stopped.Add("first"));
        Timer.Api.NewTimer("a", 0.5f, t => { }, () => stopped.Add("second"));
        game.Advance(1f);
        Assert.Equal(new List<string> { "negative", "second" }, stopped);

        // Stop only calls the stop when asked to.
        Timer.Api.NewTimer("b", 5f, t => { }, () => stopped.Add("b"));
        Timer.Api.NewTimer("c", 5f, t => { }, () => stopped.Add("c"));
        Timer.Api.Stop("b");
        Timer.Api.Stop("c", true);
        game.Advance(6f);
        Assert.Equal(new List<string> { "negative", "second", "c" }, stopped);
        Assert.False(Timer.Api.IsActiveTimer("b"));
    }

    [Fact]
    public void AdTimeFromTheServerCountsDownWithTimeCounterAndOpensTheAd()
    {
        // GameController.OnServerComand("UPDATE_TIME_ADS") starts InfoTimeAd's TimeCounter, once a second.
        using var game = new TestGame();
        GameConfig.InfoTimeAd = null;
        var data = new Dictionary<string, object> { { "time", 3L }, { "timeAdsShow", 1L }, { "timeAdsShowMax", 5L } };
        GameController.Api.OnServerComand("UPDATE_TIME_ADS", data, null);
        var ad = GameConfig.InfoTimeAd;
        int opened = 0;
        ad.HandleOpenAd = () => opened++;
        Assert.Equal(5, ad.TimeMaxShowAd);
        Assert.True(ad.TimeCounter.isCounting);

        game.Advance(1.5f);
        Assert.False(ad.IsOpenAd);
        Assert.InRange(ad.CurTime, 1, 2);

        game.Advance(2f);
        Assert.True(ad.IsOpenAd);
        Assert.Equal(1, opened);
        Assert.False(ad.TimeCounter.isCounting);
        game.Advance(2f);
        Assert.Equal(0, ad.CurTime);
        // a time of zero at login: ShopTests.VideoAdRewardFollowsTheAdTiming
    }

    [Fact]
    public void LanguageManagerLooksUpKeysFillsTokensAndGivesBackMissingKeys()
    {
        var lang = new LanguageManager();
        lang.AddLocale("my", ReadData("localize/my.txt"));
        lang.AddLocale("xx", "# comment\r\nID_A=Line one\\nline two\r\n\r\nID_B = a=b\nnot a text line\n");

        // No locale set yet: the key itself.
        Assert.Equal("ID_RANDOM", lang.GetKey("ID_RANDOM"));

        int changes = 0;
        lang.OnLocaleChange = () => changes++;
        lang.SetLocale("my");
        Assert.Equal(1, changes);
        Assert.Equal("my", lang.GetLocale());
        Assert.Equal("Random", lang.GetKey("ID_RANDOM"));
        Assert.Equal("Friends invited: 2/5", lang.GetKey("ID_INVITE_FRIEND_2", "2", "5"));
        Assert.Equal("Friends invited: 3/{1}", lang.GetKey("ID_INVITE_FRIEND_2", new List<object> { 3L }));
        Assert.Equal("Friends invited: {0}/{1}", lang.GetKey("ID_INVITE_FRIEND_2", (List<object>)null));
        Assert.Equal("ID_NO_SUCH_KEY", lang.GetKey("ID_NO_SUCH_KEY"));
        Assert.Equal("ID_NO_SUCH_KEY", lang.GetKey("ID_NO_SUCH_KEY", "1"));

        // The file format: \n is a line break, the text is kept after the first '=', other lines are skipped.
        lang.SetLocale("xx");
        Assert.Equal("Line one\nline two", lang.GetKey("ID_A"));
        Assert.Equal(" a=b", lang.GetKey("ID_B"));
        Assert.Equal("ID_RANDOM", lang.GetKey("ID_RANDOM"));
        Assert.Equal(new List<string> { "my", "xx" }, lang.GetLocales());
    }

    [Fact]
    public void SetSceneStateShowsTheUiActionNowOrLeavesItPending()
    {
        var controller = new GameController();
        var events = new List<string>();
        controller.AddSceneStateListener(s => events.Add("scene " + s));
        controller.AddUiActionListener(a => events.Add("ui " + a));

        // Another scene: the scene changes and the action waits in UiShowLate.
        controller.SetSceneState(SceneName.Attack, UiActionName.HideAllUi);
        Assert.Equal(new List<string> { "scene Attack" }, events);
        Assert.Equal(UiActionName.HideAllUi, controller.UiShowLate);
        Assert.True(controller.IsStateNotDrag());

        // A plain scene change drops the pending action and fires even for the same scene.
        controller.SetSceneState(SceneName.Attack);
        Assert.Equal(UiActionName.None, controller.UiShowLate);
        Assert.Equal(2, events.Count);

        // The same scene again: no scene event, the action is shown at once.
        events.Clear();
        controller.SetSceneState(SceneName.Attack, UiActionName.ShowShop);
        Assert.Equal(new List<string> { "ui ShowShop" }, events);
        Assert.Equal(UiActionName.None, controller.UiShowLate);
        Assert.True(controller.IsShowUi());

        // isCallFirst: the action comes before the scene change, nothing is left pending.
        events.Clear();
        controller.SetSceneState(SceneName.Spin, UiActionName.ShowMission, true);
        Assert.Equal(new List<string> { "ui ShowMission", "scene Spin" }, events);
        Assert.Equal(UiActionName.None, controller.UiShowLate);
        Assert.Equal(SceneName.Spin, controller.GetSceneState());
        Assert.False(controller.IsStateNotDrag());

        // isCallFirst on the same scene shows the action once only.
        events.Clear();
        controller.SetSceneState(SceneName.Spin, UiActionName.ShowNormal, true);
        Assert.Equal(new List<string> { "ui ShowNormal" }, events);
        Assert.False(controller.IsShowUi());
    }

    [Fact]
    public void JsonNodeReadsNumbersListsAndMissingKeys()
    {
        var json = JsonUtils.ToJson("{\"a\":{\"n\":5,\"f\":2.5,\"s\":\"x\",\"l\":[1,2,3],\"b\":true},\"z\":null}");
        Assert.Equal(5, json["a"].Get<int>("n"));
        Assert.Equal(5L, json["a"]["n"].As<long>());
        Assert.Equal(2.5f, json["a"].Get<float>("f"));
        Assert.Equal("x", json["a"].Get<string>("s"));
        Assert.True(json["a"].Get<bool>("b"));
        Assert.Equal(new List<int> { 1, 2, 3 }, json["a"]["l"].AsList<int>());

        // Missing keys, nulls and other shapes give defaults.
        Assert.Equal(0, json["missing"]["deeper"].As<int>());
        Assert.Null(json["z"].As<string>());
        Assert.Null(json["a"]["s"].AsList<int>());
        Assert.Equal(0, json["a"]["s"].As<int>(false));
        Assert.Null((Dictionary<string, object>)json["a"]["l"]);
        Assert.Equal(5L, ((Dictionary<string, object>)json["a"])["n"]);
    }

    [Fact]
    public void GameUtilsFormatsTimePriceAndDistance()
    {
        Assert.Equal("04:59", GameUtils.GetTextTime(299.7f));

        // Red only when the slot can be bought now and the gold is short.
        Assert.Equal("<color=#FF0000FF>1.500</color>", GameUtils.GetTextPriceShop(1499, 1500, true, ItemStatus.Normal));
        Assert.Equal("1.500", GameUtils.GetTextPriceShop(1500, 1500, true, ItemStatus.Broken));
        Assert.Equal("1.500", GameUtils.GetTextPriceShop(0, 1500, false, ItemStatus.Normal));

        // Metres under 1 km, else km with one decimal; a random pick shows its text.
        Assert.Equal("350 m", GameUtils.GetDistanceFormat(0.35f, false));
        Assert.Equal("0 m", GameUtils.GetDistanceFormat(0f, false));
        Assert.Equal("1 km", GameUtils.GetDistanceFormat(1f, false));
        Assert.Equal("2.5 km", GameUtils.GetDistanceFormat(2.54f, false));
        Assert.Equal(LanguageManager.api.GetKey("ID_RANDOM"), GameUtils.GetDistanceFormat(2.5f, true));
    }
}
