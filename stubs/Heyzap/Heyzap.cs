// Stands in for the Heyzap ads SDK (namespace Heyzap). A plain stand-in: every call is recorded
// in HeyzapAds.calls, the interstitial's display listener is kept (Listener) and never called by
// the stand-in; no ad is ever loaded, so nothing is ever available.
using System.Collections.Generic;

namespace Heyzap
{
    public delegate void AdDisplayListener(string state, string tag);

    public static class HeyzapAds
    {
        public static readonly List<string> calls = new List<string>();

        public static void Start(string publisherId, int options)
        {
            calls.Add("HeyzapAds.Start " + publisherId + " " + options);
        }

        public static void SetGdprConsent(bool consent)
        {
            calls.Add("HeyzapAds.SetGdprConsent " + consent);
        }

        /// <summary>
        /// Only recorded here; the SDK opens its test suite screen.
        /// </summary>
        public static void ShowMediationTestSuite()
        {
            calls.Add("HeyzapAds.ShowMediationTestSuite");
        }
    }

    public class HZBannerShowOptions
    {
        public const string POSITION_BOTTOM = "bottom";

        public string Position;
    }

    public static class HZBannerAd
    {
        /// <summary>
        /// The listener is dropped, so banner state changes never reach the caller; the SDK reports
        /// them through it.
        /// </summary>
        public static void SetDisplayListener(AdDisplayListener listener)
        {
        }

        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            HeyzapAds.calls.Add("HZBannerAd.ShowWithOptions " + options.Position);
        }

        public static void Hide()
        {
            HeyzapAds.calls.Add("HZBannerAd.Hide");
        }
    }

    public static class HZInterstitialAd
    {
        public static AdDisplayListener Listener { get; private set; }

        public static void SetDisplayListener(AdDisplayListener listener)
        {
            Listener = listener;
        }

        public static void Show()
        {
            HeyzapAds.calls.Add("HZInterstitialAd.Show");
        }

        public static void Fetch()
        {
            HeyzapAds.calls.Add("HZInterstitialAd.Fetch");
        }

        public static bool IsAvailable()
        {
            return false;
        }
    }

    public static class HZIncentivizedAd
    {
        /// <summary>
        /// Dropped as well, so no result of a rewarded ad ever reaches the caller.
        /// </summary>
        public static void SetDisplayListener(AdDisplayListener listener)
        {
        }

        public static void Show()
        {
            HeyzapAds.calls.Add("HZIncentivizedAd.Show");
        }

        public static void Fetch()
        {
            HeyzapAds.calls.Add("HZIncentivizedAd.Fetch");
        }

        public static bool IsAvailable()
        {
            return false;
        }
    }

    public static class HZVideoAd
    {
        public static void Show()
        {
            HeyzapAds.calls.Add("HZVideoAd.Show");
        }

        public static void Fetch()
        {
            HeyzapAds.calls.Add("HZVideoAd.Fetch");
        }

        public static bool IsAvailable()
        {
            return false;
        }
    }
}
