// Stand-ins for the ad and analytics services, which are not rebuilt: Google Mobile Ads banners
// (GoogleMobileAds.Api), Unity Ads rewarded video (UnityEngine.Advertisements) and Unity Analytics
// (UnityEngine.Analytics). No ad is fetched or played: a banner loads and a rewarded ad finishes on a
// later frame, and what would be shown or sent is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GoogleMobileAds.Api {
    public class AdSize {
        public static readonly AdSize SmartBanner = new AdSize();
    }
    public enum AdPosition { Bottom }
    public class AdRequest {
        public class Builder {
            public Builder AddKeyword(string keyword) => this;
            public Builder AddTestDevice(string deviceId) => this;
            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) => this;
            public AdRequest Build() => new AdRequest();
        }
    }
    public class BannerView {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdFailedToLoad, OnAdClosed, OnAdOpening;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
        public void LoadAd(AdRequest request) {
            Debug.Log("Banner: loading");
            Engine.Schedule(0, this, "LoadAd", () => OnAdLoaded?.Invoke(this, EventArgs.Empty));
        }
        public void Show() => Debug.Log("Banner: shown");
        public void Destroy() => Debug.Log("Banner: destroyed");
    }
}

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }
    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }
    public static class Advertisement {
        public static void Show(string placementId, ShowOptions options) {
            Debug.Log("Ad: " + placementId);
            Engine.Schedule(0, options, placementId, () => options.resultCallback(ShowResult.Finished));
        }
    }
}

namespace UnityEngine.Analytics {
    public static class Analytics {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
            Debug.Log("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
