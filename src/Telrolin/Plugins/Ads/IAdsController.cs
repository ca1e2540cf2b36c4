/*
 * Declares banner, interstitial and rewarded-video operations plus parameterless events, so
 * listeners learn an outcome only from which event fires.
 */
using UnityEngine;
using System;

namespace Telrolin.Plugins.Ads
{
    public interface IAdsController
    {
        event Action OnVideoStartedEvent;
        event Action OnVideoEndedEvent;
        event Action OnIncentivizedComplete;
        event Action OnIncentivizedIncomplete;
        event Action OnIncentivizedNotFetched;

        void InitializeSdk();

        /// <summary>
        /// When called through this interface, the default true is fixed at the call site, not
        /// taken from the implementation's own default.
        /// </summary>
        void ShowBannerAd(bool bottom = true);

        void HideBannerAd();

        void FetchVideoAd();


        void ShowInterstatialAd(bool isFromRestart = false);

        bool isInterstialLoaded();

        void HideInterstatialAd();

        void ShowAwardedVideo();

        void HideAwardedVideo();

        void OpenTestSuit();

        bool AwardedVideoIsAvailable();
        bool BannerAdIsLoaded { get; }
      

    }
}
