// Stand-in for Firebase Analytics: records the event names.
using UnityEngine;
using System.Collections.Generic;

namespace Firebase.Analytics;

public static class FirebaseAnalytics
{
    // Cleared on Engine.Reset.
    public static readonly List<string> Logged = new List<string>();

    static FirebaseAnalytics() => Engine.Resetting += Logged.Clear;

    public static void LogEvent(string name, params Parameter[] parameters) => Logged.Add(name);

    // Firebase logs a screen change as screen_view.
    public static void SetCurrentScreen(string screenName, string screenClass) => Logged.Add("screen_view");
}
