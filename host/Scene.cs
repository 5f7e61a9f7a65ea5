// Part of the start: builds a scene's start view the way a scene whose serialized references are all set gives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scene
{
    private static Dictionary<Type, MonoBehaviour> SceneViews;

    /// <summary>The game-server requests that wait for their reply (GameService keeps one per command name).</summary>
    public static int PendingCommands =>
        ((IDictionary)typeof(GameService).GetField("_response", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameService.Api)).Count;

    /// <summary>A file, web or game-server request is in flight or waiting to be sent: the game is not waiting for the user.</summary>
    public static bool Busy => EngineLoop.PendingRequests > 0 || PendingCommands > 0 || WebService.Api.Queue.Count > 0;

    /// <summary>
    /// Creates the start view on a new root object, fills its references, then activates the root (Awake runs then).
    /// </summary>
    public static MonoBehaviour Create(Type viewType, string level = "Scene")
    {
        SceneViews = new Dictionary<Type, MonoBehaviour>();
        var root = new GameObject(level);
        root.SetActive(false);
        var view = MakeView(viewType, root.transform);
        root.SetActive(true);
        return view;
    }

    // Each engine-typed serialized (public) reference gets its own blank object; a field of one of the game's own views
    // gets one (once per scene), filled the same way.
    private static MonoBehaviour MakeView(Type type, Transform parent)
    {
        var go = new GameObject(type.Name);
        go.transform.SetParent(parent);
        var view = (MonoBehaviour)go.AddComponent(type);
        SceneViews[type] = view;
        for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (field.GetCustomAttribute<HideInInspector>() != null) continue;
                var value = Blank(field.FieldType, go.transform);
                if (value != null) field.SetValue(view, value);
            }
        }
        return view;
    }

    private static object Blank(Type type, Transform parent)
    {
        if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
        {
            return Array.CreateInstance(type.GetElementType(), 0);
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(UnityEngine.Object).IsAssignableFrom(type.GetGenericArguments()[0]))
        {
            return Activator.CreateInstance(type);
        }
        if (!typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract) return null;
        // A part of a view (Text2, an ImageUIHelper on its Image) is its own blank object for each field.
        bool part = type == typeof(Text2) || type == typeof(ImageUIHelper);
        if (!part && typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly == typeof(SplashScreenView).Assembly)
        {
            return SceneViews.TryGetValue(type, out var made) ? made : MakeView(type, parent);
        }
        var go = new GameObject(type.Name);
        go.transform.SetParent(parent);
        if (type == typeof(ImageUIHelper)) go.AddComponent<UnityEngine.UI.Image>();
        if (type == typeof(GameObject)) return go;
        if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
        if (typeof(Component).IsAssignableFrom(type)) return go.AddComponent(type);
        UnityEngine.Object.Destroy(go);
        return Activator.CreateInstance(type);
    }
}
