using System;
using System.Collections.Generic;
using com.torlabex;
using UnityEngine;
using Xunit;

/// <summary>
/// The first commit's rules the jobs rest on: dictionary reads, observable values, number and time formats, timers
/// and the UI/scene state; the config files as the game reads them are in ModelTests.
/// </summary>
public class RulesTests
{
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
    public void ToolkitHelpersReadConvertAndCacheTheGivenValues()
    {
        // Hashtable reads convert between primitive types; a stored null gives the default.
        var table = new System.Collections.Hashtable { { "int", 3 }, { "null", null } };
        Assert.Equal(3f, table.Get<float>("int"));
        Assert.Null(table.Get<string>("null"));

        Assert.Null(new List<int>().GetField("missing"));
        Assert.Equal(86400000L, new DateTime(1970, 1, 2).EpochDateTimeToMilliseconds());
        Assert.StartsWith("u?a=1&.rad=", "u?a=1".AppendTimeStamp());

        // The cache gives the newest object for an id: cached over the latest, or evicted again.
        var cache = new Cacher<GameObject>("c", 1);
        GameObject a1 = new GameObject("a1"), a2 = new GameObject("a2"), b = new GameObject("b"), b2 = new GameObject("b2");
        cache.Cache("b", b);
        cache.Cache("b", b2);
        Assert.Same(b2, cache.Get("b"));
        cache.Cache("a", a1);
        cache.Cache("b", b);
        cache.Cache("a", a2);
        cache.Cache("b", b);
        Assert.Same(a2, cache.Get("a"));

        // Bounds take each mesh through its transform: size-2 boxes at (0,0,0) and (3,0,0), the second scaled 2.
        var root = new GameObject("root");
        foreach (float x in new[] { 0f, 3f })
        {
            var child = new GameObject("mesh");
            child.transform.SetParent(root.transform);
            child.transform.localPosition = new Vector3(x, 0f, 0f);
            child.transform.localScale = Vector3.one * (1f + x / 3f);
            child.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one * 2f) };
        }
        foreach (Bounds bounds in new[] { welralia.gcTransform.GetBound(root, true), UnityX.GetBound(root, true) })
        {
            Assert.Equal(new Vector3(2f, 0f, 0f), bounds.center);
            Assert.Equal(new Vector3(6f, 4f, 4f), bounds.size);
        }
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

        // A style starting with "?" skips only the leading units that are zero.
        Assert.Equal("?01:05", 65.TimeFormat("?mm:ss"));
        Assert.Equal("?mm:45", 45.TimeFormat("?mm:ss"));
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

        // An onStop run by Stop that starts the same tag again keeps its new timer.
        Timer.Api.NewTimer("t", 5f, null, () => Timer.Api.NewTimer("t", 5f, null));
        Timer.Api.Stop("t", true);
        Assert.True(Timer.Api.IsActiveTimer("t"));

        // Reset ends the running timers: none fires afterwards.
        Timer.Api.NewTimer("r", 0.5f, null, () => stops++);
        Timer.Api.Reset();
        game.Advance(1f);
        Assert.Equal(1, stops);

        // A call stopped and made again under its id before the loop drops it still runs.
        Async.Call(() => stops++, 0, "c").Stop();
        Async.Call(() => stops++, 0, "c");
        game.Advance(0.3f);
        Assert.Equal(2, stops);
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
}
