using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// The game's custom events for Unity Analytics; each call sends one event with its arguments as
/// the event's data.
/// </summary>
public static class CustomUnityAnalytics
{
    public static void LogStartup()
    {
        Analytics.CustomEvent("Startup");
    }

    /// <summary> story: whether the scene is a chapter of the story rather than a menu. </summary>
    public static void LogSceneEnter(string scene, bool story)
    {
        Analytics.CustomEvent("SceneEnter", new Dictionary<string, object> { { "scene", scene }, { "story", story } });
    }

    public static void LogSpecial(string name)
    {
        Analytics.CustomEvent("Special", new Dictionary<string, object> { { "name", name } });
    }

    public static void LogLink(string name)
    {
        Analytics.CustomEvent("Link", new Dictionary<string, object> { { "name", name } });
    }

    public static void LogShare(string name)
    {
        Analytics.CustomEvent("Share", new Dictionary<string, object> { { "name", name } });
    }

    public static void LogVideoOk(int index)
    {
        Analytics.CustomEvent("VideoOk", new Dictionary<string, object> { { "index", index } });
    }

    public static void LogVideoError(int index)
    {
        Analytics.CustomEvent("VideoError", new Dictionary<string, object> { { "index", index } });
    }

    public static void LogVideoFail()
    {
        Analytics.CustomEvent("VideoFail");
    }
}
