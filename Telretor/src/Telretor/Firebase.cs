/*
 * Wraps Firebase Remote Config and Analytics behind static helpers. Connect rebuilds the
 * default-value table from the app settings. It adds the fixed publisher, vendor and ad keys
 * first, then any extra key/value pairs from the Firebase settings list, and finally calls Update
 * to push those defaults and start a fetch. The typed getters read whatever value Remote Config
 * currently holds for a key, so they return the defaults until a fetched set is activated.
 */
using DG.Tweening;
using Firebase.RemoteConfig;

using System.Collections.Generic;

namespace Telretor
{
	namespace Platform
	{
		public class Firebase
		{
			[System.Serializable]
			public struct ParametersValue
			{
				public string key;
				public string value;
			}

			[System.Serializable]
			public struct Settings
			{
				public List<ParametersValue> defaultValues;
			}

			public class Parameters
			{
				/// <summary>
				/// Pending defaults shared by all callers; Default(key, value) fills the table and
				/// Update hands it over as a whole.
				/// </summary>
				private static Dictionary<string, object> parameters = new Dictionary<string, object>();
				private static System.Action<System.Threading.Tasks.Task> act;

				public static string GetString(string key)
				{
					return FirebaseRemoteConfig.GetValue(key).StringValue;
				}

				public static int GetInt(string key)
				{
					// Remote Config stores integers as 64-bit values, so a value outside the int
					// range does not survive this cast intact.
					return (int) FirebaseRemoteConfig.GetValue(key).LongValue;
				}

				public static double GetDouble(string key)
				{
					return FirebaseRemoteConfig.GetValue(key).DoubleValue;
				}

				public static float GetFloat(string key)
				{
					return (float) FirebaseRemoteConfig.GetValue(key).DoubleValue;
				}

				public static void Default()
				{
					parameters.Clear();
				}

				public static void Default(string key, object value)
				{
					// Dictionary.Add throws on a key that is already present, so call Default() to
					// clear the table before registering the same keys again.
					parameters.Add(key, value);
				}

				public static void Update()
				{
					FirebaseRemoteConfig.SetDefaults(parameters);
					// A zero cache expiration asks for a fresh fetch on every call; activation
					// happens in the continuation, so new values appear only after the fetch task
					// ends.
					FirebaseRemoteConfig.FetchAsync(System.TimeSpan.Zero).ContinueWith((state) =>
					{
						if (state.IsCompleted)
						{
							FirebaseRemoteConfig.ActivateFetched();
						}
					});
				}
			}

			public class Events
			{
				public static void Send(string name)
				{
					global::Firebase.Analytics.FirebaseAnalytics.LogEvent(name);
				}

				public static void Send(string name, string parameter, string value)
				{
					global::Firebase.Analytics.FirebaseAnalytics.LogEvent(name, parameter, value);
				}

				public static void Send(string name, string parameter, int value)
				{
					global::Firebase.Analytics.FirebaseAnalytics.LogEvent(name, parameter, value);
				}

				public static void Send(string name, string parameter, float value)
				{
					global::Firebase.Analytics.FirebaseAnalytics.LogEvent(name, parameter, value);
				}
			}

			public static void Connect()
			{
				// Clearing first lets Connect run more than once without duplicate keys; a key in
				// defaultValues that repeats one of the fixed keys below still throws.
				Firebase.Parameters.Default();
				Firebase.Parameters.Default("publisher", Telretor.Settings.GetInstance().publisher);
				Firebase.Parameters.Default("vendor", Telretor.Settings.GetInstance().vendor);
				Firebase.Parameters.Default("ad_interstitial_display", Telretor.Settings.GetInstance().ad.interstitial.display);
				Firebase.Parameters.Default("ad_interstitial_fetch", Telretor.Settings.GetInstance().ad.interstitial.fetch);
				Firebase.Parameters.Default("ad_interstitial_frequency", Telretor.Settings.GetInstance().ad.interstitial.frequency);
				Firebase.Parameters.Default("ad_incentivized_display", Telretor.Settings.GetInstance().ad.incentivized.display);
				Firebase.Parameters.Default("ad_incentivized_fetch", Telretor.Settings.GetInstance().ad.incentivized.fetch);
				Firebase.Parameters.Default("ad_video_display", Telretor.Settings.GetInstance().ad.video.display);
				Firebase.Parameters.Default("ad_video_fetch", Telretor.Settings.GetInstance().ad.video.fetch);
				Firebase.Parameters.Default("ad_banner_display", Telretor.Settings.GetInstance().ad.banner.display);
				Firebase.Parameters.Default("ad_promotion_display", Telretor.Settings.GetInstance().ad.promotion.display);
				Firebase.Parameters.Default("ad_square_display", Telretor.Settings.GetInstance().ad.square.display);
				Firebase.Parameters.Default("ad_square_frequency", Telretor.Settings.GetInstance().ad.square.frequency);

				foreach (ParametersValue value in Telretor.Settings.GetInstance().firebase.defaultValues)
				{
					Firebase.Parameters.Default(value.key, value.value);
				}

				Firebase.Parameters.Update();
			}
		}
	}
}
