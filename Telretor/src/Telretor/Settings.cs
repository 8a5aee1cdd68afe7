/*
 * Holds the app's inspector-configured settings as a single MonoBehaviour instance. Awake
 * registers the instance, applies the frame-rate, storage and multitouch options, then connects
 * the platform services in a fixed order. Static getters hand out the instance and its design
 * resolution, and Settings_Parameters extends it with remote-config lookups.
 */
using System;
using UnityEngine;

namespace Telretor
{
    public class Settings : MonoBehaviour
    {
        #region Enums

        public enum Publisher
        {
            NONE,
            TELRETOR,
            TELBETOR
        }

        public enum Vendor
        {
            NONE,
            HEYZAP
        }

        #endregion

        [Header("Settings references")]
        #region [Header("Settings references")]
        #endregion

        [Header("Base settings")]
        #region [Header("Base settings")]
        public Publisher publisher;
        /// <summary>
        /// GetPublisher and GetVendor read neither this field nor publisher; they take their values
        /// from Firebase parameters instead.
        /// </summary>
        public Vendor vendor;
        #endregion

        [Space]
        #region [Space]
        public bool disableStorage = false;
        public bool disableMultitouch;
        #endregion

        [Header("Design resolution settings")]
        #region [Header("Design resolution settings")]
        [SerializeField] float designResolutionWidth;
        /// <summary>
        /// These are private and serialized, and can be reached only through the static getters
        /// below.
        /// </summary>
        [SerializeField] float designResolutionHeight;
        #endregion

        [Header("Application ID")]
        #region [Header("Application ID")]
        public string applicationIDApple;
        public string applicationIDAndroid;
        #endregion

        [Header("Ad settings")]
        #region [Header("Ad settings")]
        public Platform.Ad.Settings ad;
        #endregion

        [Header("Services settings")]
        #region [Header("Services settings")]
        public Platform.Services.Settings services;
        #endregion

        [Header("Firebase settings")]
        #region [Header("Firebase settings")]
        public Platform.Firebase.Settings firebase;
        #endregion

        //Singleton
        static private Settings instance = null;

        #region Unity Lifecycle

        protected virtual void Awake()
        {
            //Singleton
            if (instance != null)
            {
                // Throws before assigning, so after a second Settings the first registered
                // instance is kept.
                throw new Exception("Error: Settings instance already created");
            }
            instance = this;

            Application.targetFrameRate = 60;

            // Runs on every Awake while the flag is set, erasing every saved PlayerPrefs value
            // each time this object loads.
            if (disableStorage == true)
            {
                Storage.Clear();
            }

            if (disableMultitouch == true)
            {
                Input.multiTouchEnabled = false;
            }

            //Platform Initialization

            Platform.Purchases.Connect();

            Platform.Firebase.Connect();

            Platform.Tenjin.Connect();

            Platform.Ad.Connect();
        }

        #endregion

        #region Singleton Methods

        static public Settings GetInstance()
        {
            if (instance == null)
            {
                throw new Exception("Error: Settings instance does not created");
            }

            return instance;
        }

        static public float GetDesignResolutionWidth()
        {
            // Reads instance without GetInstance's check, so a call before Awake throws
            // NullReferenceException instead of the descriptive exception.
            return instance.designResolutionWidth;
        }

        static public float GetDesignResolutionHeight()
        {
            return instance.designResolutionHeight;
        }

        #endregion
    }
}
