using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// One test's game: a fresh engine, a fresh stand-in server that the setting points at, and the player loop stepped
/// in real time (the game's own timeouts count real seconds), as the host runs it.
/// </summary>
public sealed class TestGame : IDisposable
{
    public readonly StandInServer Server;
    public string RequestedLevel;
    public MessageBoxView Box;
    public GameObject LoadingBox;

    public TestGame()
    {
        EngineLoop.Reset();
        ResetGame();
        Server = StandInServer.Start();
        Environment.SetEnvironmentVariable("GAME_BASE_URL", Server.BaseUrl);
        EngineLoop.LevelRequested += level => RequestedLevel = level;
        BuildBoxes();
    }

    /// <summary>
    /// The scene's boxes as the scene holds them: a MessageBoxView "MessageBox" under the root tagged "messagebox",
    /// a "LoadingBox" under the root tagged "2dui".
    /// </summary>
    public void BuildBoxes()
    {
        Box = View<MessageBoxView>();
        Box.name = "MessageBox";
        Box.transform.parent.gameObject.tag = "messagebox";
        Box.gameObject.SetActive(false);
        var ui = new GameObject("2dui") { tag = "2dui" };
        LoadingBox = new GameObject("LoadingBox");
        LoadingBox.AddComponent<RectTransform>();
        LoadingBox.transform.SetParent(ui.transform);
    }

    public void Dispose()
    {
        ResetGame();
        EngineLoop.Reset();
        Server.Dispose();
    }

    // What GameController.Reset does on logout: every service and the model start again.
    private static void ResetGame()
    {
        typeof(GameController).GetMethod("Reset", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(GameController.Api, null);
        GameConfig.IsHaveTicket = false;
        // The engine reset destroys BehaviourX's runner: its listeners and Async's queue (TimeCounter) start again too.
        ((List<Action>)typeof(com.torlabex.BehaviourX).GetField("_listeners", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
        foreach (string field in new[] { "_queue", "_idMap", "_dirty" })
        {
            FieldInfo info = typeof(com.torlabex.Async).GetField(field, BindingFlags.Static | BindingFlags.NonPublic);
            info.SetValue(null, field == "_dirty" ? (object)false : null);
        }
    }

    /// <summary>The player on the server that the client logged in as.</summary>
    public Player Me
    {
        get
        {
            lock (Server.World.Lock)
            {
                return Server.World.FindPlayer(GameModel.Api.Me.BaseData.PlayerId);
            }
        }
    }

    /// <summary>Steps the player loop in real time until done() holds; fails after the timeout.</summary>
    public void RunUntil(Func<bool> done, double timeoutSeconds = 15)
    {
        var clock = Stopwatch.StartNew();
        double last = 0;
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < timeoutSeconds, "timed out");
            Thread.Sleep(5);
            double now = clock.Elapsed.TotalSeconds;
            EngineLoop.Step((float)(now - last));
            last = now;
        }
    }

    /// <summary>Steps until no file, web or game-server request is in flight or waiting to be sent.</summary>
    public void Settle()
    {
        RunUntil(() => !Scene.Busy);
        EngineLoop.Step(0.02f);
    }

    public static int PendingCommands => Scene.PendingCommands;

    /// <summary>Moves game time on at once (timers, cooldowns), frame by frame.</summary>
    public void Advance(float seconds, float frame = 0.1f)
    {
        for (float t = 0; t < seconds; t += frame)
        {
            EngineLoop.Step(frame);
        }
    }

    /// <summary>Creates a scene's view as the host does: its references are blank objects.</summary>
    public T View<T>() where T : MonoBehaviour
    {
        return (T)Scene.Create(typeof(T));
    }

    /// <summary>
    /// Gives each array reference of a view the scene's n objects (the start's blank references leave arrays empty).
    /// </summary>
    public void FillArrays(MonoBehaviour view, int n)
    {
        foreach (FieldInfo field in view.GetType().GetFields())
        {
            Type type = field.FieldType.GetElementType();
            if (!field.FieldType.IsArray || !typeof(Component).IsAssignableFrom(type)) continue;
            var items = Array.CreateInstance(type, n);
            for (int i = 0; i < n; i++)
            {
                items.SetValue(typeof(MonoBehaviour).IsAssignableFrom(type) ? Scene.Create(type) : new GameObject(type.Name).AddComponent(type), i);
            }
            field.SetValue(view, items);
        }
    }

    /// <summary>
    /// The Loading scene's chain over data/ up to the first-run login box, then "Play now": the guest login, the game
    /// server's GPI and the island art, until the scene after Loading is asked for.
    /// </summary>
    public LoadingView LoginGuest()
    {
        var loading = View<LoadingView>();
        RunUntil(() => !loading.ObjLaodingStatus.activeSelf);
        loading.ButtonLoginNow.onClick.Invoke();
        RunUntil(() => RequestedLevel != null);
        Settle();
        return loading;
    }

    /// <summary>The stand-in server's next pick among n (World.Random.Next(n)) is index.</summary>
    public void NextPick(int n, int index)
    {
        int seed = 0;
        while (new System.Random(seed).Next(n) != index)
        {
            seed++;
        }
        lock (Server.World.Lock)
        {
            Server.World.Random = new System.Random(seed);
        }
    }

    /// <summary>Sends a request through GameService and waits for its callback's data.</summary>
    public object[] Request(Action<Action<object[]>> send)
    {
        object[] result = null;
        bool done = false;
        send(data => { result = data; done = true; });
        RunUntil(() => done);
        return result;
    }
}
