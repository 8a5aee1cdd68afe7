/*
 * Holds one Tenjin instance that Connect creates from the app's Tenjin id; OptIn and OptOut go
 * through that instance, so Connect must run first.
 */
namespace Telretor
{
	namespace Platform
	{
		public static class Tenjin
		{
			private static BaseTenjin instance;

			public static void Connect()
			{
				instance = global::Tenjin.getInstance(Settings_Parameters.GetTenjinID(Settings.GetInstance()));
				instance.Connect();
			}

			public static void OnPrivacySettingsAccepted()
			{
				instance.OptIn();
			}

			public static void OnPrivacySettingsDeclined()
			{
				instance.OptOut();
			}
		}
	}
}
