// Stand-in for the Google Mobile Ads (AdMob) Unity SDK: an interstitial that loads when asked and,
// when shown, raises opening then closed at once; nothing is fetched or drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdRequest
    {
        private readonly List<string> testDevices;

        private AdRequest(List<string> testDevices)
        {
            this.testDevices = testDevices;
        }

        public IList<string> TestDevices
        {
            get { return testDevices.AsReadOnly(); }
        }

        public class Builder
        {
            private readonly List<string> testDevices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(new List<string>(testDevices));
            }
        }
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;
        private bool destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            if (destroyed)
            {
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "The ad was destroyed" });
                }
                return;
            }
            // Loading finishes inside LoadAd, and OnAdLoaded is raised before it returns. The real
            // SDK fetches the ad over the network and raises its load events later.
            loaded = true;
            if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded()
        {
            return loaded && !destroyed;
        }

        // A shown ad is used up: load another before the next Show.
        public void Show()
        {
            if (!IsLoaded())
            {
                Debug.Log("AdMob: no interstitial loaded for " + adUnitId);
                return;
            }
            loaded = false;
            Debug.Log("AdMob: interstitial " + adUnitId + " shown and closed");
            if (OnAdOpening != null)
            {
                OnAdOpening(this, EventArgs.Empty);
            }
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }

    // Named by the scripts only; no rewarded AdMob video is played here.
    public class RewardBasedVideoAd
    {
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }
}
