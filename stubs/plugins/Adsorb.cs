// Stand-in for the Adsorb rewarded-ad SDK, an ad service. A load answers on a later frame: ready
// for the kinds of ad the setting ADS_READY names (helper, neutral; both when it is unset),
// unavailable for the others. A show grants the reward on a later frame.
using UnityEngine;

public static class AdsorbEvents
{
    public static System.Action<string> adsorbOnHelperRewardedAdReady;
    public static System.Action<string> adsorbOnHelperRewardedAdUnavailable;
    public static System.Action<string> adsorbOnHelperRewardedAdDismissed;
    public static System.Action<string> adsorbOnHelperRewardedAdFailed;
    public static System.Action<string> adsorbOnHelperRewardGranted;
    public static System.Action<string> adsorbOnNeutralRewardedAdReady;
    public static System.Action<string> adsorbOnNeutralRewardedAdUnavailable;
    public static System.Action<string> adsorbOnNeutralRewardedAdDismissed;
    public static System.Action<string> adsorbOnNeutralRewardedAdFailed;
    public static System.Action<string> adsorbOnNeutralRewardGranted;
}

public static class AdsorbAds
{
    public static string ready = System.Environment.GetEnvironmentVariable("ADS_READY") ?? "helper,neutral";

    private static bool IsReady(string kind)
    {
        return System.Array.IndexOf(ready.Split(','), kind) >= 0;
    }

    private static void Answer(string kind, System.Action<string> readyEvent, System.Action<string> unavailableEvent)
    {
        Engine.NextFrame(() =>
        {
            var answer = IsReady(kind) ? readyEvent : unavailableEvent;
            if (answer != null) answer(kind);
        });
    }

    private static void Grant(string kind, System.Action<string> grantedEvent)
    {
        Engine.Log("ad: " + kind + " ad shown");
        Engine.NextFrame(() =>
        {
            if (grantedEvent != null) grantedEvent(kind);
        });
    }

    public static void EnterGameScreen(string screenName, bool isPaused) { }

    public static void LoadHelperAd(string caption, string text, string reward, string buttonLabel, bool useGameGUI)
    {
        Answer("helper", AdsorbEvents.adsorbOnHelperRewardedAdReady, AdsorbEvents.adsorbOnHelperRewardedAdUnavailable);
    }

    public static void ShowHelperAd(string screenName, string filterName)
    {
        Grant("helper", AdsorbEvents.adsorbOnHelperRewardGranted);
    }

    public static void LoadNeutralAd(string caption, string body, bool useGameGUI)
    {
        Answer("neutral", AdsorbEvents.adsorbOnNeutralRewardedAdReady, AdsorbEvents.adsorbOnNeutralRewardedAdUnavailable);
    }

    public static void ShowNeutralAd(string screenName, string filterName)
    {
        Grant("neutral", AdsorbEvents.adsorbOnNeutralRewardGranted);
    }

    public static string GetNeutralAdNetworkName(string filterName) { return "stand-in"; }
    public static string GetNeutralAdNetworkType(string filterName) { return "rewarded video"; }
    public static string GetNeutralAdNetworkTags(string filterName) { return string.Empty; }
    public static bool DoesNeutralAdProvideGUI(string filterName) { return false; }
}
