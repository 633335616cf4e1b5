// Stand-in for the legacy AppLovin Unity plug-in: a plain ad network. A load answers on the next
// frame; a show raises its displayed event, then (a moment later) its hidden event; a rewarded
// video approves its reward before it hides. Events go as the onAppLovinEventReceived message to
// every listener object it was given.
using System.Collections.Generic;
using UnityEngine;

public class AppLovin
{
    static readonly List<string> listeners = new List<string>();
    static bool interstitial, rewarded;
    /// <summary>How many frames an ad stays on screen before it hides.</summary>
    public const int ShowFrames = 60;

    public static void InitializeSdk() { AdScreen.Record("AppLovin", "initialize"); }
    public static void SetUnityAdListener(string gameObjectToNotify) { if (!listeners.Contains(gameObjectToNotify)) listeners.Add(gameObjectToNotify); }

    static void Send(string e)
    {
        foreach (var name in listeners)
        {
            var go = GameObject.Find(name);
            if (go != null) go.SendMessage("onAppLovinEventReceived", e, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static bool HasPreloadedInterstitial(string zoneId = null) { return interstitial; }
    public static void PreloadInterstitial(string zoneId = null)
    {
        Engine.Later(() => { interstitial = true; Send("LOADEDINTER"); });
    }
    public static void ShowInterstitial()
    {
        if (!interstitial) return;
        interstitial = false;
        AdScreen.Show("AppLovin interstitial");
        Send("DISPLAYEDINTER");
        Engine.Later(() => { AdScreen.Hide("AppLovin interstitial"); Send("HIDDENINTER"); }, ShowFrames);
    }

    public static bool IsIncentInterstitialReady(string zoneId = null) { return rewarded; }
    public static void LoadRewardedInterstitial(string zoneId = null)
    {
        Engine.Later(() => { rewarded = true; Send("LOADEDREWARDED"); });
    }
    public static void ShowRewardedInterstitial()
    {
        if (!rewarded) return;
        rewarded = false;
        AdScreen.Show("AppLovin rewarded video");
        Send("DISPLAYEDREWARDED");
        Engine.Later(() =>
        {
            Send("REWARDAPPROVEDINFO|1|reward");
            AdScreen.Hide("AppLovin rewarded video");
            Send("HIDDENREWARDED");
        }, ShowFrames);
    }
}

/// <summary>What the ad stand-ins have on screen, and what they were told (printed by `show`).</summary>
public static class AdScreen
{
    static readonly List<KeyValuePair<object, string>> screen = new List<KeyValuePair<object, string>>();
    public static readonly List<string> Log = new List<string>();
    public static IEnumerable<string> OnScreen { get { return screen.ConvertAll(s => s.Value); } }
    public static void Record(string network, string what) { Log.Add(network + " " + what); System.Console.WriteLine("[Ad] " + network + " " + what); }
    public static void Show(string ad, object key = null) { screen.Add(new KeyValuePair<object, string>(key ?? ad, ad)); Record(ad, "shown"); }
    public static void Hide(string ad, object key = null)
    {
        if (screen.RemoveAll(s => Equals(s.Key, key ?? ad)) > 0) Record(ad, "closed");
    }
}
