// Stands in for the Android Java plugin com.google.littleDog.ReviewGuide (the rewarded video).
// The video "plays" and, on the next frame, the plugin tells the object named RewardUtils the outcome.

using UnityEngine;

namespace com.google.littleDog
{
	public class ReviewGuide
	{
		/// <summary>
		/// Whether the video is watched to the end (giveReward) or not (rewardFail). Tests may clear it.
		/// </summary>
		public static bool rewarded = true;

		public static void postShowReviewGuide(long id, int type)
		{
			string answer = rewarded ? "giveReward" : "rewardFail";

			PlayerLoop.Post(() =>
			{
				GameObject target = GameObject.Find("RewardUtils");

				if (target != null)
				{
					target.SendMessage(answer);
				}
			});
		}
	}
}
