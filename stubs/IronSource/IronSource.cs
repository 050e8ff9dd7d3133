// Stand-in for the IronSource ads SDK (no ads here): loads succeed on a later frame and raise the SDK's events.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    /// <summary>Stand-in only: how many of the next banner loads fail.</summary>
    public static int FailBannerLoads;
    /// <summary>Stand-in only: whether a banner is on screen.</summary>
    public static bool BannerVisible { get; private set; }
    /// <summary>Stand-in only: the user closes rewarded videos before their reward.</summary>
    public static bool SkipReward;

    static bool _Interstitial, _Rewarded;
    static readonly List<(int Frame, Action Act)> Pending = new List<(int, Action)>();

    static IronSource()
    {
        Host.Ticked += () =>
        {
            var due = Pending.FindAll(p => p.Frame < Time.frameCount);
            Pending.RemoveAll(p => p.Frame < Time.frameCount);
            foreach (var p in due)
            {
                try { p.Act(); }
                catch (Exception e) { Host.Report(e); }
            }
        };
        Host.Resetting += () =>
        {
            Pending.Clear();
            FailBannerLoads = 0;
            BannerVisible = _Interstitial = _Rewarded = SkipReward = false;
        };
    }

    static void Later(Action act) => Pending.Add((Time.frameCount, act));

    /// <summary>Stand-in only: changes rewarded video availability; the event follows on a later frame.</summary>
    public static void SetRewardedVideoAvailable(bool available) => Later(() => IronSourceEvents.Availability(_Rewarded = available));

    /// <summary>
    /// This stub ignores appKey and contacts no service. Only a rewarded-video unit in adUnits has
    /// an effect: it makes a video available on a later frame.
    /// </summary>
    public void init(string appKey, string[] adUnits)
    {
        if (Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0) SetRewardedVideoAvailable(true);
    }

    /// <summary>
    /// Empty in this stub, while the IronSource SDK uses this call to track when the app pauses and
    /// resumes.
    /// </summary>
    public void onApplicationPause(bool isPaused) { }

    public void loadInterstitial() => Later(() => _Interstitial = true);

    public bool isInterstitialReady() => _Interstitial;

    public void showInterstitial()
    {
        if (!_Interstitial) return;
        _Interstitial = false;
        Later(IronSourceEvents.InterstitialClosed);
    }

    /// <summary>
    /// This stub ignores size and position, and displayBanner only sets BannerVisible.
    /// </summary>
    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position) => Later(() =>
    {
        if (FailBannerLoads > 0)
        {
            FailBannerLoads--;
            IronSourceEvents.BannerLoaded(new IronSourceError(509, "No ads to show"));
        }
        else IronSourceEvents.BannerLoaded(null);
    });

    public void displayBanner() => BannerVisible = true;
    public void hideBanner() => BannerVisible = false;
    public void destroyBanner() => BannerVisible = false;

    public bool isRewardedVideoAvailable() => _Rewarded;

    public void showRewardedVideo()
    {
        if (_Rewarded) Later(() => IronSourceEvents.RewardedVideoWatched(!SkipReward));
    }
}

public static class IronSourceEvents
{
    public static event Action onInterstitialAdClosedEvent;
    public static event Action onBannerAdLoadedEvent;
    public static event Action<IronSourceError> onBannerAdLoadFailedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;

    static IronSourceEvents() => Host.Resetting += () =>
    {
        onInterstitialAdClosedEvent = onBannerAdLoadedEvent = onRewardedVideoAdOpenedEvent = onRewardedVideoAdClosedEvent = null;
        onBannerAdLoadFailedEvent = null;
        onRewardedVideoAvailabilityChangedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
    };

    internal static void InterstitialClosed() => onInterstitialAdClosedEvent?.Invoke();

    internal static void BannerLoaded(IronSourceError error)
    {
        if (error == null) onBannerAdLoadedEvent?.Invoke();
        else onBannerAdLoadFailedEvent?.Invoke(error);
    }

    internal static void Availability(bool available) => onRewardedVideoAvailabilityChangedEvent?.Invoke(available);

    internal static void RewardedVideoWatched(bool rewarded)
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        if (rewarded) onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
        onRewardedVideoAdClosedEvent?.Invoke();
    }
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
    public const string BANNER = "banner";
}

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize RECTANGLE = new IronSourceBannerSize();
}

public enum IronSourceBannerPosition { BOTTOM }

public class IronSourceError
{
    readonly int _Code;
    readonly string _Description;
    public IronSourceError(int errorCode, string errorDescription) { _Code = errorCode; _Description = errorDescription; }
    public override string ToString() => $"{_Code} : {_Description}";
}

public class IronSourcePlacement { }
