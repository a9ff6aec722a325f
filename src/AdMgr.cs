/*
 * Wraps the Tapdaq ad manager. It initializes the SDK, loads the three ad tags once the
 * configuration arrives, and shows one promo interstitial the first time it becomes available.
 * Validated rewarded videos are routed to the matching game handler. ShowRewardedVideo stores
 * which reward to grant and, for ad-board cards, which card; OnRewardedVideoShown reads those
 * fields later, so the most recent request decides the reward.
 */
using Facebook.Unity;
using System;
using Tapdaq;
using UnityEngine;
using UnityEngine.UI;

public class AdMgr : Singleton<AdMgr> {
    const string promoTag = "promo";
    const string videoTag = "video";
    const string rewardedVideoTag = "rewarded-video";

    /// <summary>
    /// Lets only the first promo availability event show an interstitial; later loads are ignored.
    /// </summary>
    bool isPromoShown = false;

    public enum RewardType {
        freeStart, victoryDoubleReward, loseDrawRestart, halftimeFullpower, adblock, coinDouble,littleCoin
    }
    /// <summary>
    /// Last requested reward. It persists across calls, so a validation event uses whatever the
    /// latest ShowRewardedVideo set.
    /// </summary>
    public RewardType rewardType;
	
    AdBlockCard adBlockCard = null;

    void Start() {
        AdManager.Init();
    }

    void OnEnable() {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps the static Tapdaq events
        // from calling into a disabled manager.
        TDCallbacks.TapdaqConfigLoaded += OnConfigLoaded;
        TDCallbacks.AdAvailable += OnAdAvailable;
        TDCallbacks.RewardVideoValidated += OnRewardedVideoShown;
        TDCallbacks.AdDidDisplay += OnAdWatched;   
    }

    void OnDisable() {
        TDCallbacks.TapdaqConfigLoaded -= OnConfigLoaded;
        TDCallbacks.AdAvailable -= OnAdAvailable;
        TDCallbacks.RewardVideoValidated -= OnRewardedVideoShown;
        TDCallbacks.AdDidDisplay -= OnAdWatched;
    }

    public bool IsRewardedVideoReady() {
        return AdManager.IsRewardedVideoReady(rewardedVideoTag);
    }

    public void ShowVideo() {
        AdManager.ShowVideo(videoTag);
    }

    public void ShowInterstitial() {
        AdManager.ShowInterstitial(promoTag);
    }

    public void ShowRewardedVideo(RewardType reward, AdBlockCard adCard = null) {
        AdManager.ShowRewardVideo(rewardedVideoTag);

        // The reward handler reads these fields only when the validation event fires, after this
        // method has set them.
        rewardType = reward;
        adBlockCard = adCard;
    }

    void OnConfigLoaded() {
		AdManager.LoadVideo(videoTag);
        AdManager.LoadRewardedVideo(rewardedVideoTag);
        AdManager.LoadInterstitial(promoTag);
    }

    void OnAdAvailable(TDAdEvent e) {
        if (!isPromoShown && e.tag.Equals(promoTag)) {
            isPromoShown = true;
            ShowInterstitial();
        }
  	}

    /// <summary>
    /// Every case finds its receiver by type in the current scene, except adblock, which uses the
    /// card stored by ShowRewardedVideo.
    /// </summary>
    void OnRewardedVideoShown(TDVideoReward reward) {
        switch (rewardType) {
            case RewardType.freeStart:
                FindObjectOfType<GameEngine>().AdRewardGameStart();
                break;
            case RewardType.victoryDoubleReward:
                FindObjectOfType<GameMgr>().AdRewardDoubleReward();
                break;
            case RewardType.loseDrawRestart:
                FindObjectOfType<GameMgr>().AdRewardReplay();
                break;
            case RewardType.halftimeFullpower:
                FindObjectOfType<GameMgr>().AdRewardHalftimeAd();
                break;
            case RewardType.adblock:
                adBlockCard.AdRewardAdBlock();
                break;
            case RewardType.coinDouble:
                FindObjectOfType<GameEngine>().AdRewardCoin();
                break;
            case RewardType.littleCoin:
                FindObjectOfType<GameEngine>().AdReward1000Coin();
                break;
            default:
                break;
        }
    }

    void OnAdWatched(TDAdEvent e) {
        // Only events typed "VIDEO" change adWatchIndex, setting it to 2.
        if (e.adType == "VIDEO") {
            Singleton<PlayerData>.GetInstance.adWatchIndex = 2;
        }
    }
}
