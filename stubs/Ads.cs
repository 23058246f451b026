// Stand-ins for the two ad SDKs (UnityEngine.Advertisements and Vungle), which are not on these
// machines. No ad service is rebuilt: a placement is shown by printing "ad <network> <placement>"
// and answering at once. The switches that make no ad ready are set only by tests.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>Set by a test: no placement is ready.</summary>
        public static bool noneReady;
        /// <summary>Set by a test: the result that Show reports.</summary>
        public static ShowResult result = ShowResult.Finished;

        internal static void Reset()
        {
            noneReady = false;
            result = ShowResult.Finished;
        }

        public static bool IsReady(string placementId) => !noneReady;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Engine.Print("ad unity " + placementId);
            showOptions.resultCallback?.Invoke(result);
        }
    }
}

public class AdFinishedEventArgs { }

public static class Vungle
{
    static readonly HashSet<string> placements = new HashSet<string>();
    static readonly HashSet<string> available = new HashSet<string>();
    /// <summary>Set by a test: loadAd loads nothing.</summary>
    public static bool loadNothing;

    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<string> onLogEvent;
    public static event Action onInitializeEvent;

    internal static void Reset()
    {
        placements.Clear();
        available.Clear();
        loadNothing = false;
        onAdFinishedEvent = null;
        onLogEvent = null;
        onInitializeEvent = null;
    }

    /// <summary>Remembers the placements and loads them, as ADVungleInit expects the end placement ready after it.</summary>
    public static void init(string appId, string[] placementIds)
    {
        Engine.Print("vungle init " + appId);
        placements.UnionWith(placementIds);
        foreach (string id in placementIds) loadAd(id);
        onLogEvent?.Invoke("init " + appId);
        onInitializeEvent?.Invoke();
    }

    public static bool isAdvertAvailable(string placementId) => available.Contains(placementId);

    /// <summary>Makes a placement that init was given available.</summary>
    public static void loadAd(string placementId)
    {
        if (!loadNothing && placements.Contains(placementId)) available.Add(placementId);
    }

    public static void playAd(string placementId)
    {
        if (!available.Remove(placementId)) return;
        Engine.Print("ad vungle " + placementId);
        onAdFinishedEvent?.Invoke(placementId, new AdFinishedEventArgs());
    }

    public static void onPause() => Engine.Print("vungle pause");
    public static void onResume() => Engine.Print("vungle resume");
}
