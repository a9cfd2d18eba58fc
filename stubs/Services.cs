// Plain stand-ins for outside services: Unity Ads (ad service), Unity Analytics, Google Play Games
// (sign-in), the native ad bridge classes, 2dxFX shader effects (renderer) and SimpleJSON (imported only).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    /// <summary>Every video is ready and is watched to its end.</summary>
    public static class Advertisement
    {
        public static bool IsReady() => true;
        public static void Show(string placementId) => Console.WriteLine("[ads] video shown: " + placementId);
        public static void Show(ShowOptions options)
        {
            Console.WriteLine("[ads] rewarded video shown");
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName) => Console.WriteLine("[analytics] " + customEventName);
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    /// <summary>Sign-in answers a second later and succeeds with the id and name of the settings PLAY_GAMES_ID and PLAY_GAMES_NAME; no id, no sign-in.</summary>
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated { get; private set; }
        public string id { get; private set; } = "";
        public string userName { get; private set; } = "";

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }
        public static void Activate() => Social.Active = new PlayGamesPlatform();

        public void Authenticate(Action<bool> callback)
        {
            // The answer comes on the main loop about a second later, as a real sign-in's does.
            Engine.After(1, () =>
            {
                string settingId = Environment.GetEnvironmentVariable("PLAY_GAMES_ID");
                authenticated = !string.IsNullOrEmpty(settingId);
                if (authenticated)
                {
                    id = settingId;
                    userName = Environment.GetEnvironmentVariable("PLAY_GAMES_NAME") ?? settingId;
                }
                Console.WriteLine("[play games] sign-in " + (authenticated ? "as " + id : "failed"));
                callback(authenticated);
            });
        }
    }
}

namespace SimpleJSON
{
    class Imported { }
}

/// <summary>Passes to the game's native side, as AndroidJavaClass does.</summary>
public static class TNCPManager
{
    public static void Hide() => new AndroidJavaClass("TNCPManager").CallStatic("hide");
}

public class PRISATORGameJUCall
{
    static readonly PRISATORGameJUCall instance = new PRISATORGameJUCall();
    public static PRISATORGameJUCall GetInstance() => instance;
    public void logi(string message) => new AndroidJavaClass("PRISATORGameJUCall").CallStatic("logi", message);
    public void showads(string position, string message) => new AndroidJavaClass("PRISATORGameJUCall").CallStatic("showPosAds", position, message);
}

public class _2dxFX_Shiny_Reflect : MonoBehaviour { public Renderer renderer; }
public class _2dxFX_GoldFX : MonoBehaviour { public Renderer renderer; }
public class _2dxFX_Lightning : MonoBehaviour { public Renderer renderer; }
