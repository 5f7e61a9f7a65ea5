// The start: does Unity's part and no more. It starts the stand-in servers, loads each scene by creating the scene's
// start view on a GameObject whose serialized references are blank objects, steps the player loop, follows LoadLevel,
// and delivers the user's input from standard input (`Path` clicks a Button, `Path=text` sets an InputField).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Only these three scene names have a start view; any other level makes LoadScene return
    /// false, which ends the run.
    /// </summary>
    private static readonly Dictionary<string, Type> StartViews = new Dictionary<string, Type>
    {
        { "SplashScreen", typeof(SplashScreenView) },
        { "Loading", typeof(LoadingView) },
        { "Tutorial", typeof(TutorialView) },
    };

    private static MonoBehaviour _view;

    public static int Main()
    {
        // Long server lines are cut for the console, so a 250-character line prints its first 200
        // characters followed by "...".
        GameServer.StandInServer.Log = line => Console.WriteLine("  [server] " + (line.Length > 200 ? line.Substring(0, 200) + "..." : line));
        using var server = GameServer.StandInServer.Start();
        // Set before the first scene loads because GameModel.BaseUrl reads this variable on each
        // use.
        Environment.SetEnvironmentVariable("GAME_BASE_URL", server.BaseUrl);
        Console.WriteLine("Stand-in servers at " + server.BaseUrl + " (game server port " + server.GamePort + ")");

        string nextLevel = null;
        // The handler only records the requested level; the loop unloads and loads scenes after
        // Step returns.
        EngineLoop.LevelRequested += level => nextLevel = level;
        if (!LoadScene("SplashScreen")) return 1;

        var input = new Thread(ReadInput) { IsBackground = true };
        input.Start();
        var clock = Stopwatch.StartNew();
        double last = 0, idleSince = 0;
        while (true)
        {
            Thread.Sleep(10);
            double now = clock.Elapsed.TotalSeconds;
            // The delta is the wall time since the previous step, about 0.01 s plus however long
            // the last step took.
            EngineLoop.Step((float)(now - last));
            last = now;
            if (nextLevel != null)
            {
                string level = nextLevel;
                nextLevel = null;
                EngineLoop.UnloadScene();
                // An unknown level after startup ends the run with 0, while a failed first scene
                // returns 1.
                if (!LoadScene(level)) return 0;
                idleSince = now;
                continue;
            }
            bool busy = Scene.Busy;
            // A line is delivered only when nothing is pending and a full second has passed since
            // the last busy moment, scene load or delivered line. For example, busy at 5.0 s means
            // no line before 6.0 s.
            if (busy || now - idleSince < 1.0)
            {
                if (busy) idleSince = now;
                continue;
            }
            string line;
            lock (Lines)
            {
                if (Lines.Count == 0)
                {
                    // Stops only once standard input has closed, the queue is empty and more than
                    // three idle seconds have passed.
                    if (_inputEnded && now - idleSince > 3.0)
                    {
                        Console.WriteLine("Input has ended and nothing is pending: stopping.");
                        return 0;
                    }
                    continue;
                }
                line = Lines.Dequeue();
            }
            Console.WriteLine("> " + line);
            Deliver(line);
            idleSince = now;
        }
    }

    private static readonly Queue<string> Lines = new Queue<string>();
    /// <summary>
    /// Written by the input thread and read by the main loop, so it is volatile.
    /// </summary>
    private static volatile bool _inputEnded;

    private static void ReadInput()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The queue is shared with the main loop, so it is filled under the same lock; blank
            // lines are dropped and the rest are trimmed.
            if (line.Trim().Length > 0) lock (Lines) Lines.Enqueue(line.Trim());
        }
        _inputEnded = true;
    }

    private static bool LoadScene(string level)
    {
        Console.WriteLine("Scene loaded: " + level);
        if (!StartViews.TryGetValue(level, out var viewType))
        {
            Console.WriteLine("No start view for scene " + level + ": stopping.");
            return false;
        }
        _view = Scene.Create(viewType, level);
        return true;
    }

    // `Path` invokes the onClick of the Button reached by that dotted path of field names from the start view;
    // `Path=text` sets that InputField's text.
    private static void Deliver(string line)
    {
        int eq = line.IndexOf('=');
        string path = eq < 0 ? line : line.Substring(0, eq);
        object target = _view;
        foreach (string name in path.Split('.'))
        {
            // A name that matches no field leaves target null for the remaining names, so the path
            // ends in the "No Button" or "No InputField" message.
            var field = target?.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            target = field?.GetValue(target);
        }
        // Everything after the first '=' becomes the text, so "A.B=x=y" sets "x=y".
        if (eq >= 0 && target is InputField inputField)
        {
            inputField.text = line.Substring(eq + 1);
        }
        else if (eq < 0 && target is Button button)
        {
            button.onClick.Invoke();
        }
        else
        {
            Console.WriteLine("No " + (eq < 0 ? "Button" : "InputField") + " at " + path);
        }
    }
}
