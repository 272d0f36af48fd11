// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api), an ad service that is not
// rebuilt: a banner that loads at once and is shown or hidden, and an interstitial that, when
// shown, is closed by the user at once. No ad is fetched.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> AdLoaded;

        /// <summary>Whether the banner is on screen; the host shows it.</summary>
        public bool visible { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            visible = true;
            if (AdLoaded != null)
                AdLoaded(this, EventArgs.Empty);
        }

        public void Show()
        {
            visible = true;
        }

        public void Hide()
        {
            visible = false;
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> AdClosed;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Debug.Log("[ad] interstitial shown and closed");
            if (AdClosed != null)
                AdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }
}
