/*
 * Promotion, square and privacy-settings entry points. Only ShowPromotion does work, calling a
 * static method on an Android Java helper class. The other show, hide and fetch methods are empty,
 * and the availability checks return fixed answers.
 */
using System.Runtime.InteropServices;

using UnityEngine;

namespace Telretor
{
	namespace Platform
	{
		public class Telbetor
		{
			[DllImport("__Internal")]
			private static extern void Telbetor_ShowPromotion();

			[DllImport("__Internal")]
			private static extern void Telbetor_HidePromotion();

			[DllImport("__Internal")]
			private static extern void Telbetor_ShowSquare(float x, float y);

			[DllImport("__Internal")]
			private static extern void Telbetor_HideSquare();

			[DllImport("__Internal")]
			private static extern void Telbetor_FetchPromotion();

			[DllImport("__Internal")]
			private static extern void Telbetor_FetchSquare();

			[DllImport("__Internal")]
			private static extern void Telbetor_ShowPrivacySettings();

			[DllImport("__Internal")]
			private static extern void Telbetor_HidePrivacySettings();

			[DllImport("__Internal")]
			private static extern bool Telbetor_IsPromotionAvailable();

			[DllImport("__Internal")]
			private static extern bool Telbetor_IsSquareAvailable();

			[DllImport("__Internal")]
			private static extern bool Telbetor_IsPrivacySettingsAvailable();

			[DllImport("__Internal")]
			private static extern bool Telbetor_IsPrivacySettingsAccepted();

			public static void ShowPromotion()
			{
				new AndroidJavaClass("com.telbetor.promotion.Unity3d.Unity3dHelper").CallStatic("showPromotion");
			}

			public static void ShowSquare(double x, double y)
			{

			}

			public static void HidePromotion()
			{

			}

			public static void HideSquare()
			{

			}

			public static void FetchPromotion()
			{

			}

			public static void FetchSquare()
			{

			}

			public static void ShowPrivacySettings()
			{

			}

			public static void HidePrivacySettings()
			{

			}

			public static bool IsPromotionAvailable()
			{
				// Always true, so code that checks availability before ShowPromotion always goes
				// on to call it.
				return true;
			}

			public static bool IsSquareAvailable()
			{
				// Always false, matching the empty ShowSquare and FetchSquare.
				return false;
			}

			public static bool IsPrivacySettingsAvailable()
			{
				// Privacy settings are always reported as unavailable.
				return false;
			}

			public static bool IsPrivacySettingsAccepted()
			{
				// Always false, so this class never reports consent as given.
				return false;
			}
		}
	}
}
