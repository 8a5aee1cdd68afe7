/*
 * Forwards each privacy (GDPR) query, and the request to show the settings, straight to
 * Platform.Telbetor, with no state or checks of its own.
 */
namespace Telretor
{
    /// <summary>
    /// The privacy (GDPR) settings, answered by the platform.
    /// </summary>
    public static class Permissions
    {
        public static bool IsPrivacySettingsAvailable()
        {
            return Platform.Telbetor.IsPrivacySettingsAvailable();
        }

        public static bool IsPrivacySettingsAccepted()
        {
            return Platform.Telbetor.IsPrivacySettingsAccepted();
        }

        /// <summary>
        /// Returns nothing, so whether the settings were accepted has to be read later through
        /// IsPrivacySettingsAccepted.
        /// </summary>
        public static void ShowPrivacySettings()
        {
            Platform.Telbetor.ShowPrivacySettings();
        }
    }
}
