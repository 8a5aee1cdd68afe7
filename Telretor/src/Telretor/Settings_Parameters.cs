/*
 * Extends Settings with lookups that turn remote Firebase parameter strings into enum values, and
 * that map the resolved publisher to per-publisher identifiers for social accounts and for ad and
 * attribution services. Every lookup queries Platform.Firebase.Parameters anew with no caching,
 * and any unrecognised string or publisher falls back to NONE or string.Empty. The social ID
 * methods share one shape: an explicit publisher argument wins, while the default NONE defers to
 * GetPublisher. Store and application values come from Unity or the inspector fields instead.
 */
using UnityEngine;

namespace Telretor
{
    public static class Settings_Parameters
    {
        /// <summary>
        /// Returns only the Android ID; applicationIDApple is not read anywhere in this class.
        /// </summary>
        public static string GetApplicationID(this Settings settings)
        {
            return settings.applicationIDAndroid;
        }

        /// <summary>
        /// Ignores settings and returns the running app's identifier from Unity.
        /// </summary>
        public static string GetApplicationBundle(this Settings settings)
        {
            return Application.identifier;
        }

        public static string GetStoreLink(this Settings settings)
        {
            // The bundle identifier is appended as the id query value of the store page, so the
            // link follows whatever Application.identifier returns.
            return "http://play.google.com/store/apps/details?id=" + GetApplicationBundle(settings);
        }

        public static string GetTwitterID(this Settings settings, Settings.Publisher publisher = Settings.Publisher.NONE)
        {
            // Passing NONE cannot force the NONE case, because it means "use GetPublisher". For
            // example, with the publisher parameter set to TELRETOR, GetTwitterID() returns the
            // TELRETOR case; if the parameter is missing, GetPublisher yields NONE, the switch
            // matches nothing and string.Empty is returned.
            var id = publisher == Settings.Publisher.NONE ? GetPublisher(settings) : publisher;

            switch (id)
            {
                case Settings.Publisher.TELBETOR:
                    return "PUBLISHER_TWITTER_ID";

                case Settings.Publisher.TELRETOR:
                    return "STUDIO_TWITTER_ID";
            }

            return string.Empty;
        }

        public static string GetTwitterName(this Settings settings, Settings.Publisher publisher = Settings.Publisher.NONE)
        {
            // Resolves the publisher the same way as GetTwitterID; the names it returns are the
            // same strings GetInstagramID gives for each publisher.
            var id = publisher == Settings.Publisher.NONE ? GetPublisher(settings) : publisher;

            switch (id)
            {
                case Settings.Publisher.TELBETOR:
                    return "examplepublisher";

                case Settings.Publisher.TELRETOR:
                    return "examplestudio";
            }

            return string.Empty;
        }

        public static string GetFacebookID(this Settings settings, Settings.Publisher publisher = Settings.Publisher.NONE)
        {
            var id = publisher == Settings.Publisher.NONE ? GetPublisher(settings) : publisher;

            switch (id)
            {
                case Settings.Publisher.TELBETOR:
                    return "PUBLISHER_FACEBOOK_ID";

                case Settings.Publisher.TELRETOR:
                    return "STUDIO_FACEBOOK_ID";
            }

            return string.Empty;
        }

        public static string GetInstagramID(this Settings settings, Settings.Publisher publisher = Settings.Publisher.NONE)
        {
            var id = publisher == Settings.Publisher.NONE ? GetPublisher(settings) : publisher;

            switch (id)
            {
                case Settings.Publisher.TELBETOR:
                    return "examplepublisher";

                case Settings.Publisher.TELRETOR:
                    return "examplestudio";
            }

            return string.Empty;
        }

        public static string GetYoutubeID(this Settings settings, Settings.Publisher publisher = Settings.Publisher.NONE)
        {
            var id = publisher == Settings.Publisher.NONE ? GetPublisher(settings) : publisher;

            switch (id)
            {
                case Settings.Publisher.TELBETOR:
                    return "examplepublisher";

                case Settings.Publisher.TELRETOR:
                    // Only this case carries a channel/ prefix while the TELBETOR value is a bare
                    // name, so a caller joining the result to a base path gets a different path
                    // shape for each publisher.
                    return "channel/STUDIO_YOUTUBE_CHANNEL_ID";
            }

            return string.Empty;
        }

        // Firebase Parameters -------------------------------------------------

        public static Settings.Publisher GetPublisher(this Settings settings)
        {
            // Matching is exact and case-sensitive. A missing or unrecognised value such as
            // "telbetor" falls back to NONE.
            string str_value = Platform.Firebase.Parameters.GetString("publisher");

            switch (str_value)
            {
                case "NONE":
                    return Settings.Publisher.NONE;

                case "TELRETOR":
                    return Settings.Publisher.TELRETOR;

                case "TELBETOR":
                    return Settings.Publisher.TELBETOR;
            }

            // The explicit NONE string and any other value both reach NONE, so callers cannot tell
            // a missing parameter from one set to NONE.
            return Settings.Publisher.NONE;
        }

        public static Settings.Vendor GetVendor(this Settings settings)
        {
            string str_value = Platform.Firebase.Parameters.GetString("vendor");

            // Uses the same exact-match rule as GetPublisher, and only NONE and HEYZAP are
            // recognised.
            switch (str_value)
            {
                case "NONE":
                    return Settings.Vendor.NONE;

                case "HEYZAP":
                    return Settings.Vendor.HEYZAP;
            }

            return Settings.Vendor.NONE;
        }

        public static string GetHeyzapID(this Settings settings)
        {
            // Keyed on the publisher rather than on GetVendor, so an ID is chosen even when the
            // vendor resolves to NONE; an unresolved publisher gives string.Empty.
            switch (GetPublisher(settings))
            {
                case Settings.Publisher.TELBETOR:
                    return "HEYZAP_PUBLISHER_ID";

                case Settings.Publisher.TELRETOR:
                    return "?";
            }

            return string.Empty;
        }

        public static string GetTenjinID(this Settings settings)
        {
            // Like GetHeyzapID, it resolves through the remote publisher parameter on each call.
            switch (GetPublisher(settings))
            {
                case Settings.Publisher.TELBETOR:
                    return "TENJIN_PUBLISHER_API_KEY";

                case Settings.Publisher.TELRETOR:
                    return "TENJIN_STUDIO_API_KEY";
            }

            return string.Empty;
        }

        // Ad Parameters -------------------------------------------------------

        public static Platform.Ad.InterstitialDisplaySettings GetInterstitialDisplay(this Settings settings)
        {
            // Recognises NONE, STATIC and DYNAMIC; an empty or misspelled value maps to NONE.
            string str_value = Platform.Firebase.Parameters.GetString("ad_interstitial_display");

            switch (str_value)
            {
                case "NONE":
                    return Platform.Ad.InterstitialDisplaySettings.NONE;

                case "STATIC":
                    return Platform.Ad.InterstitialDisplaySettings.STATIC;

                case "DYNAMIC":
                    return Platform.Ad.InterstitialDisplaySettings.DYNAMIC;

            }

            return Platform.Ad.InterstitialDisplaySettings.NONE;
        }

        public static Platform.Ad.FetchSettings GetInterstitialFetch(this Settings settings)
        {
            string str_value = Platform.Firebase.Parameters.GetString("ad_interstitial_fetch");

            // The accepted strings carry the FETCH_ prefix, so a value of STATIC here maps to
            // NONE.
            switch (str_value)
            {
                case "NONE":
                    return Platform.Ad.FetchSettings.NONE;

                case "FETCH_STATIC":
                    return Platform.Ad.FetchSettings.FETCH_STATIC;

                case "FETCH_DYNAMIC":
                    return Platform.Ad.FetchSettings.FETCH_DYNAMIC;

            }

            return Platform.Ad.FetchSettings.NONE;
        }

        public static int GetInterstitialFrequency(this Settings settings)
        {
            // Returned as read with no range check, so zero or a negative value reaches callers
            // unchanged.
            return Platform.Firebase.Parameters.GetInt("ad_interstitial_frequency");
        }

        public static Platform.Ad.DisplaySettings GetIncentivizedDisplay(this Settings settings)
        {
            string str_value = Platform.Firebase.Parameters.GetString("ad_incentivized_display");

            // Only NONE and DISPLAY are accepted; CUSTOM, which GetPromotionDisplay accepts for
            // the same enum, maps to NONE here.
            switch (str_value)
            {
                case "NONE":
                    return Platform.Ad.DisplaySettings.NONE;

                case "DISPLAY":
                    return Platform.Ad.DisplaySettings.DISPLAY;

            }

            return Platform.Ad.DisplaySettings.NONE;
        }

        public static Platform.Ad.FetchSettings GetIncentivizedFetch(this Settings settings)
        {
            string str_value = Platform.Firebase.Parameters.GetString("ad_incentivized_fetch");

            // Accepts the same three strings as the interstitial fetch lookup and has the same
            // NONE fallback.
            switch (str_value)
            {
                case "NONE":
                    return Platform.Ad.FetchSettings.NONE;

                case "FETCH_STATIC":
                    return Platform.Ad.FetchSettings.FETCH_STATIC;

                case "FETCH_DYNAMIC":
                    return Platform.Ad.FetchSettings.FETCH_DYNAMIC;

            }

            return Platform.Ad.FetchSettings.NONE;
        }

        public static Platform.Ad.DisplaySettings GetVideoDisplay(this Settings settings)
        {
            string str_value = Platform.Firebase.Parameters.GetString("ad_video_display");

            // Accepts the same two strings as the incentivized and square display lookups.
            switch (str_value)
            {
                case "NONE":
                    return Platform.Ad.DisplaySettings.NONE;

                case "DISPLAY":
                    return Platform.Ad.DisplaySettings.DISPLAY;

            }

            return Platform.Ad.DisplaySettings.NONE;
        }

        public static Platform.Ad.FetchSettings GetVideoFetch(this Settings settings)
        {
            string str_value = Platform.Firebase.Parameters.GetString("ad_video_fetch");

            // Accepts the same FETCH_ strings as the interstitial and incentivized fetch lookups.
            switch (str_value)
            {
                case "NONE":
                    return Platform.Ad.FetchSettings.NONE;

                case "FETCH_STATIC":
                    return Platform.Ad.FetchSettings.FETCH_STATIC;

                case "FETCH_DYNAMIC":
                    return Platform.Ad.FetchSettings.FETCH_DYNAMIC;

            }

            return Platform.Ad.FetchSettings.NONE;
        }

        public static Platform.Ad.BannerDisplaySettings GetBannerDisplay(this Settings settings)
        {
            string str_value = Platform.Firebase.Parameters.GetString("ad_banner_display");

            // There are six recognised strings, each the exact name of a BannerDisplaySettings
            // member; for example STATIC_GAME maps to STATIC_GAME, while static_game maps to NONE.
            switch (str_value)
            {
                case "NONE":
                    return Platform.Ad.BannerDisplaySettings.NONE;

                case "STATIC":
                    return Platform.Ad.BannerDisplaySettings.STATIC;

                case "STATIC_GAME":
                    return Platform.Ad.BannerDisplaySettings.STATIC_GAME;

                case "STATIC_FINISH":
                    return Platform.Ad.BannerDisplaySettings.STATIC_FINISH;

                case "STATIC_TUTORIAL":
                    return Platform.Ad.BannerDisplaySettings.STATIC_TUTORIAL;

                case "DYNAMIC":
                    return Platform.Ad.BannerDisplaySettings.DYNAMIC;

            }

            return Platform.Ad.BannerDisplaySettings.NONE;
        }

        public static Platform.Ad.DisplaySettings GetPromotionDisplay(this Settings settings)
        {
            string str_value = Platform.Firebase.Parameters.GetString("ad_promotion_display");

            switch (str_value)
            {
                case "NONE":
                    return Platform.Ad.DisplaySettings.NONE;

                case "DISPLAY":
                    return Platform.Ad.DisplaySettings.DISPLAY;

                // This is the only display lookup that accepts CUSTOM.
                case "CUSTOM":
                    return Platform.Ad.DisplaySettings.CUSTOM;

            }

            return Platform.Ad.DisplaySettings.NONE;
        }

        public static Platform.Ad.DisplaySettings GetSquareDisplay(this Settings settings)
        {
            string str_value = Platform.Firebase.Parameters.GetString("ad_square_display");

            switch (str_value)
            {
                case "NONE":
                    return Platform.Ad.DisplaySettings.NONE;

                case "DISPLAY":
                    return Platform.Ad.DisplaySettings.DISPLAY;

            }

            return Platform.Ad.DisplaySettings.NONE;
        }

        public static int GetSquareFrequency(this Settings settings)
        {
            // Like the interstitial frequency, it is returned without a range check.
            return Platform.Firebase.Parameters.GetInt("ad_square_frequency");
        }

        // Services Parameters -------------------------------------------------

        public static string GetServicesLeaderboardID(this Settings settings, int index)
        {
            // Reads only the Android leaderboard list; index is not checked here, so a value
            // outside the list fails at the indexer.
            return settings.services.leaderboards.android[index];
        }
    }

}
