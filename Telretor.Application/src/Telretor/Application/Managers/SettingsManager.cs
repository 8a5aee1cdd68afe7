/*
 * Holds the application and sound settings in static fields; Initialize must run before readers
 * such as MusicManager's fades use them.
 */
using Telretor.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using Telretor.Entities;
using Telretor.Platform;


namespace Telretor.Application.Managers
{
    public static class SettingsManager
    {
        public static ApplicationSettings application;
        public static SoundSettings sound;

        public static void Initialize(ApplicationSettings application, SoundSettings sound)
        {
            SettingsManager.application = application;
            SettingsManager.sound = sound;
        }
    }
}
