/*
 * Wraps Unity's Social API on the Google Play Games platform. Every public call first goes through
 * Connect, which activates the platform and signs the player in when needed, and does its work in
 * the callback only when that reports success. Display calls connect with automatic false, so they
 * may prompt each time, while score and progress updates connect with automatic true.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Telretor
{
	namespace Platform
	{
		public class Services
		{
			[System.Serializable]
			public struct Leaderboards
			{
				public List<string> ios;
				public List<string> android;
			}

			[System.Serializable]
			public struct Settings
			{
				public Leaderboards leaderboards;
			}

			/// <summary>
			/// Set on the first Connect of any kind and never reset here, which is what limits
			/// automatic sign-in to one attempt.
			/// </summary>
			private static bool connections = false;

			public static void ShowLeaderboard(int index)
			{
				// Connects but takes no further step on success.
				Services.Connect(false, delegate (bool state)
				{
					if (state == true)
					{

					}
				});
			}

			public static void ShowLeaderboards(System.Action<bool> action = null)
			{
				Services.Connect(false, delegate (bool state)
				{
					if (state == true)
					{
						Social.ShowLeaderboardUI();

						// The callback only ever gets true; on failure it is not called.
						if (action != null) { action(true); }
					}
				});
			}

			public static void UpdateLeaderboard(int index, long value, System.Action<bool> action = null)
			{
				Services.Connect(true, delegate (bool state)
				{
					if (state == true)
					{
						// When sign-in has already been tried and failed, state is false and the
						// callback is not called at all.
						Social.ReportScore(value, Settings_Parameters.GetServicesLeaderboardID(Telretor.Settings.GetInstance(), index), (bool res) => { if (action != null) { action(res); } });
					}
				});
			}

			public static void ClearLeaderboards()
			{
				Services.Connect(false, delegate (bool state)
				{
					if (state == true)
					{

					}
				});
			}

			public static void ShowAchievements()
			{
				Services.Connect(false, delegate (bool state)
				{
					if (state == true)
					{
						Social.ShowAchievementsUI();
					}
				});
			}

			public static void UpdateAchievement(string id, double value, System.Action<bool> action = null)
			{
				Services.Connect(true, delegate (bool state)
				{
					if (state == true)
					{
						Social.ReportProgress(id, value, (bool res) => { if (action != null) { action(res); } });
					}
				});
			}

			public static void ClearAchievements()
			{
				Services.Connect(false, delegate (bool state)
				{
					if (state == true)
					{

					}
				});
			}

			/// <summary>
			/// Automatic calls only try once per session; a failed or declined sign-in is not
			/// retried automatically, and later automatic calls report whether the player is signed in.
			/// </summary>
			public static void Connect(bool automatic, System.Action<bool> action = null)
			{
				if ((automatic == false || connections == false))
				{
					connections = true;

					GooglePlayGames.PlayGamesPlatform.Activate();

					// Already signed in: report success without showing a sign-in prompt.
					if (State() == true)
					{
						if (action != null) { action(true); }
					}
					else
					{
						Social.localUser.Authenticate(delegate (bool state)
						{
							if (action != null) { action(state); }
						});
					}
				}
				else
				{
					if (action != null) { action(State()); }
				}
			}

			public static void Disconnect()
			{

			}

			public static bool State()
			{
				return (Social.localUser.authenticated);
			}
		}
	}
}
