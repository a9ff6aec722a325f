// Stand-in for the Tapdaq ads SDK: loads make an ad type's tag available, shows of a loaded ad report display (and, for rewarded videos, validation) on a later frame.
using System;
using System.Collections.Generic;

namespace Tapdaq
{
    public class TDAdEvent
    {
        public string adType { get; }
        public string tag { get; }

        internal TDAdEvent(string adType, string tag)
        {
            this.adType = adType;
            this.tag = tag;
        }
    }

    public class TDVideoReward
    {
        internal string tag { get; }

        internal TDVideoReward(string tag)
        {
            this.tag = tag;
        }
    }

    public static class TDCallbacks
    {
        public static event Action TapdaqConfigLoaded;
        public static event Action<TDAdEvent> AdAvailable;
        public static event Action<TDAdEvent> AdDidDisplay;
        public static event Action<TDVideoReward> RewardVideoValidated;

        internal static void RaiseConfigLoaded()
        {
            TapdaqConfigLoaded?.Invoke();
        }

        internal static void RaiseAdAvailable(TDAdEvent e)
        {
            AdAvailable?.Invoke(e);
        }

        internal static void RaiseAdDidDisplay(TDAdEvent e)
        {
            AdDidDisplay?.Invoke(e);
        }

        internal static void RaiseRewardVideoValidated(TDVideoReward reward)
        {
            RewardVideoValidated?.Invoke(reward);
        }

        internal static void Reset()
        {
            TapdaqConfigLoaded = null;
            AdAvailable = null;
            AdDidDisplay = null;
            RewardVideoValidated = null;
        }
    }

    public static class AdManager
    {
        internal const string Interstitial = "INTERSTITIAL";
        internal const string Video = "VIDEO";
        internal const string RewardedVideo = "REWARD_AD";

        internal sealed class Show
        {
            internal readonly string adType;
            internal readonly string tag;
            // False when nothing was loaded for that type and tag, so nothing was shown.
            internal readonly bool displayed;

            internal Show(string adType, string tag, bool displayed)
            {
                this.adType = adType;
                this.tag = tag;
                this.displayed = displayed;
            }
        }

        internal static bool initialized;
        // Loaded tags of each ad type.
        internal static readonly Dictionary<string, HashSet<string>> loaded = new Dictionary<string, HashSet<string>>();
        // Every show call, in order.
        internal static readonly List<Show> shows = new List<Show>();

        /// <summary>
        /// Configuration loading ends at once here, with TapdaqConfigLoaded raised before Init
        /// returns; the Tapdaq SDK fetches its configuration over the network and raises the event
        /// later.
        /// </summary>
        public static void Init()
        {
            initialized = true;
            TDCallbacks.RaiseConfigLoaded();
        }

        public static bool IsRewardedVideoReady(string tag = "default")
        {
            return IsLoaded(RewardedVideo, tag);
        }

        public static void LoadInterstitial(string tag = "default")
        {
            Load(Interstitial, tag);
        }

        public static void LoadRewardedVideo(string tag = "default")
        {
            Load(RewardedVideo, tag);
        }

        public static void LoadVideo(string tag = "default")
        {
            Load(Video, tag);
        }

        public static void ShowInterstitial(string tag = "default")
        {
            Display(Interstitial, tag);
        }

        public static void ShowRewardVideo(string tag = "default")
        {
            Display(RewardedVideo, tag);
        }

        public static void ShowVideo(string tag = "default")
        {
            Display(Video, tag);
        }

        internal static bool IsLoaded(string adType, string tag)
        {
            HashSet<string> tags;
            return loaded.TryGetValue(adType, out tags) && tags.Contains(tag);
        }

        /// <summary>
        /// A load always succeeds at once and raises AdAvailable before returning; the SDK requests
        /// the ad from its networks and reports availability later, or a failure.
        /// </summary>
        static void Load(string adType, string tag)
        {
            HashSet<string> tags;
            if (!loaded.TryGetValue(adType, out tags))
            {
                tags = new HashSet<string>();
                loaded[adType] = tags;
            }
            tags.Add(tag);
            TDCallbacks.RaiseAdAvailable(new TDAdEvent(adType, tag));
        }

        /// <summary>
        /// Showing leaves the tag loaded, so the same ad can be shown again without a new load,
        /// whereas the SDK uses up a loaded ad when it is shown; every displayed rewarded video is
        /// also validated here, with no way for the viewer to skip it.
        /// </summary>
        static void Display(string adType, string tag)
        {
            bool ready = IsLoaded(adType, tag);
            shows.Add(new Show(adType, tag, ready));
            if (!ready)
                return;
            UnityEngine.Engine.Later(() =>
            {
                TDCallbacks.RaiseAdDidDisplay(new TDAdEvent(adType, tag));
                if (adType == RewardedVideo)
                    TDCallbacks.RaiseRewardVideoValidated(new TDVideoReward(tag));
            });
        }

        internal static void Reset()
        {
            initialized = false;
            loaded.Clear();
            shows.Clear();
        }
    }
}
