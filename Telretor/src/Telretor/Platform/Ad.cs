/*
 * Drives in-game advertising from a few static entry points. Game screens call OnMenu, OnGame and
 * OnFinish, and each hook reads the current settings through Settings_Parameters to decide which
 * formats to fetch, show or hide. Work for each format is routed by vendor (the Heyzap SDK) or by
 * publisher (Telbetor) through private Show*, Hide*, Fetch* and Is*Available helpers. SDK
 * listeners registered in Connect feed results back into the On*Success and On*Error handlers,
 * which fire the one-shot callbacks parked in the static actions and proccess structs. Static
 * counters and a timestamp pace interstitials and squares, and the ENABLE/DISABLE state, persisted
 * through Storage, gates most fetching and showing.
 */
using System;
using System.Diagnostics;
using UnityEngine;

using DG.Tweening;

using Telretor;
using Telretor.Audio;
using Debug = UnityEngine.Debug;

using Heyzap;

namespace Telretor.Platform
{
    public class Ad
    {
        /// <summary>
        /// Stored as its int value under "states.ad". ENABLE is the first member, so
        /// default(State), which the static initializer passes when loading, is ENABLE.
        /// </summary>
        public enum State
        {
            ENABLE,
            DISABLE
        }

        /// <summary>
        /// The outcome passed to the Action&lt;EventType&gt; callbacks. In this class SHOW and HIDE
        /// reach only the promotion callback, and NONE is never sent.
        /// </summary>
        public enum EventType                                                                                       
        {
            NONE,
            SUCCESS,
            FAIL,
            SHOW,
            HIDE
        }

        /// <summary>
        /// Selects the ad format for Show, Hide, Fetch, Available and Display. NONE matches no case
        /// in Hide or Fetch and reads as unavailable, while MEDIATIONS always reads as available.
        /// </summary>
        public enum Type
        {
            NONE,
            MEDIATIONS,
            PROMOTION,
            SQUARE,
            BANNER,
            INTERSTITIAL,
            INCENTIVIZED,
            VIDEO
        }

        /// <summary>
        /// DISPLAY turns a format on. CUSTOM matches no case in any switch of this class, so it
        /// behaves like NONE here.
        /// </summary>
        public enum DisplaySettings
        {
            NONE,
            DISPLAY,
            CUSTOM
        }
        
        /// <summary>
        /// FETCH_STATIC preloads ahead of time, at Connect and again after each success, and then
        /// shows only what is already loaded. FETCH_DYNAMIC fetches when a show is requested and
        /// then polls until the ad is ready. NONE takes neither fetch step.
        /// </summary>
        public enum FetchSettings
        {
            NONE,
            FETCH_STATIC,
            FETCH_DYNAMIC
        }

        /// <summary>
        /// Each STATIC value picks the one screen hook that requests the banner: STATIC in OnMenu,
        /// STATIC_GAME in OnGame and STATIC_FINISH in OnFinish. DYNAMIC and STATIC_TUTORIAL have no
        /// branch in this class that shows anything.
        /// </summary>
        public enum BannerDisplaySettings
        {
            NONE,
            STATIC,
            STATIC_GAME,
            STATIC_FINISH,
            STATIC_TUTORIAL,
            DYNAMIC,
        }

        /// <summary>
        /// STATIC and DYNAMIC are paced the same way in OnFinish. They differ only in
        /// OnIncentivizedSuccess, where DYNAMIC lets a completed rewarded view reset the
        /// interstitial counter.
        /// </summary>
        public enum InterstitialDisplaySettings
        {
            NONE,
            STATIC,
            DYNAMIC,
        }

        /// <summary>
        /// Settings that can be edited in the inspector, one struct per format. The Range
        /// attributes limit the frequency fields to 1 through 10 in the Unity inspector only.
        /// </summary>
        [Serializable]
        public struct Settings
        {
            public InterstitialSettings interstitial;
            public IncentivizedSettings incentivized;
            public VideoSettings video;
            public BannerSettings banner;
            public PromotionSettings promotion;
            public SquareSettings square;
        }
    
        [Serializable]
        public struct InterstitialSettings
        {
            public InterstitialDisplaySettings display;
            public FetchSettings fetch;
            
            [Range(1, 10)]
            public int frequency;
        }
    
        [Serializable]
        public struct IncentivizedSettings
        {
            public DisplaySettings display;
            public FetchSettings fetch;
        }
        
        [Serializable]
        public struct VideoSettings
        {
            public DisplaySettings display;
            public FetchSettings fetch;
        }
        
        [Serializable]
        public struct BannerSettings
        {
            public BannerDisplaySettings display;
        }
        
        [Serializable]
        public struct PromotionSettings
        {
            public DisplaySettings display;
        }
        
        [Serializable]
        public struct SquareSettings
        {
            public DisplaySettings display;
            
            [Range(1, 10)]
            public int frequency;
        }

        /// <summary>
        /// Holds values from Telretor.Times.Now(), which OnFinish compares by subtraction against
        /// the current time.
        /// </summary>
        public struct Times
        {
            public int interstitial;
            public int banner;
            public int square;
        }
        
        /// <summary>
        /// interstitial and square count OnFinish calls since each was last reset. banner counts
        /// ShowBanner calls since Connect, so the STATIC banner hooks request a banner only while
        /// it is 0.
        /// </summary>
        public struct Counters
        {
            public int interstitial;
            public int banner;
            public int square;
        }

        /// <summary>
        /// Holds one pending callback per format, set by the Show helpers. The banner, interstitial
        /// and incentivized handlers, and the promotion hide and fail handlers, set the slot back
        /// to null after calling it, so a later event for that format reaches no one.
        /// </summary>
        public struct Actions
        {
            public Action<EventType> banner;
            public Action<EventType> interstitial;
            public Action<EventType> incentivized;
            public Action<EventType> promotion;
        }
        
        /// <summary>
        /// Loading-progress callbacks. ShowInterstitial and ShowIncentivized pass true when a
        /// dynamic fetch begins, and the matching success and error handlers pass false and then
        /// clear the slot.
        /// </summary>
        public struct Proccess
        {
            public Action<bool> banner;
            public Action<bool> interstitial;
            public Action<bool> incentivized;
            public Action<bool> promotion;
        }

        /// <summary>
        /// Read when the class is first used. OnEnable and OnDisable change only this field, and
        /// only ChangeState and ToogleState write it back through SaveState.
        /// </summary>
        public static State state = (State) Storage.GetInt("states.ad", (int) default(State));

        /// <summary>
        /// Only the interstitial field is read or written, as the time of the last interstitial.
        /// </summary>
        public static Times times;
        public static Counters counters;
        /// <summary>
        /// The proccess parameters of ShowInterstitial and ShowIncentivized share this name, which
        /// is why those methods write Ad.proccess explicitly.
        /// </summary>
        public static Proccess proccess;
        public static Actions actions;

        /// <summary>
        /// These are raised only when the publisher is TELBETOR, right after its square is shown or
        /// hidden.
        /// </summary>
        public static event Action SquareShowed;
        public static event Action SquareHidden;

        /// <summary>
        /// Hook for the menu screen. It fetches and requests the promotion, requests the STATIC
        /// banner while no banner has been shown since Connect, and then reports SUCCESS.
        /// </summary>
        public static void OnMenu(Action<EventType> action = null, Action<bool> proccess = null)
        {
            switch (Settings_Parameters.GetPromotionDisplay(Telretor.Settings.GetInstance()))
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                    // The fetch is made before the show request so the promotion is already
                    // loading. Fetch does nothing while state is DISABLE.
                    Fetch(Type.PROMOTION);
                    Show(Type.PROMOTION);
                    break;
            }
            
            switch (Settings_Parameters.GetBannerDisplay(Telretor.Settings.GetInstance()))
            {
                case BannerDisplaySettings.NONE:
                    break;
                case BannerDisplaySettings.DYNAMIC:
                    break;
                case BannerDisplaySettings.STATIC:
                {
                    // counters.banner is incremented only in ShowBanner and zeroed in Connect.
                    // While it stays 0, this request repeats on every menu visit.
                    if (counters.banner == 0)
                        Show(Type.BANNER);
                    break;
                }
                case BannerDisplaySettings.STATIC_GAME:
                    break;
                case BannerDisplaySettings.STATIC_FINISH:
                    break;
                case BannerDisplaySettings.STATIC_TUTORIAL:
                    break;
            }
            
            // SUCCESS is reported whatever the settings and state are, so a caller always gets
            // exactly one callback from this hook.
            if (action != null)
                action(EventType.SUCCESS);
        }
        
        /// <summary>
        /// Hook for the start of gameplay. It hides the promotion requested in OnMenu, requests the
        /// STATIC_GAME banner under the same counters.banner rule, and then reports SUCCESS.
        /// </summary>
        public static void OnGame(Action<EventType> action = null, Action<bool> proccess = null)
        {
            switch (Settings_Parameters.GetPromotionDisplay(Telretor.Settings.GetInstance()))
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                    // Hide does not check state, so a promotion shown before ads were disabled is
                    // still removed.
                    Hide(Type.PROMOTION);
                    break;
            }
            
            switch (Settings_Parameters.GetBannerDisplay(Telretor.Settings.GetInstance()))
            {
                case BannerDisplaySettings.NONE:
                    break;
                case BannerDisplaySettings.DYNAMIC:
                    break;
                case BannerDisplaySettings.STATIC:
                    break;
                case BannerDisplaySettings.STATIC_GAME:
                {
                    if (counters.banner == 0)
                        Show(Type.BANNER);
                    break;
                }
                case BannerDisplaySettings.STATIC_FINISH:
                    break;
                case BannerDisplaySettings.STATIC_TUTORIAL:
                    break;
            }
            
            if (action != null)
                action(EventType.SUCCESS);
        }

        /// <summary>
        /// Hook for the end of a round. Both pacing counters advance first, and then square, banner
        /// and interstitial are handled in that order. Only the interstitial step calls action, at
        /// most once, and under fetch NONE it does not call it at all.
        /// </summary>
        public static void OnFinish(Action<EventType> action = null, Action<bool> proccess = null)
        {
            // Incremented before any check. With frequency N, the Nth finish after a reset is the
            // first one that qualifies.
            counters.interstitial++;
            counters.square++;
            
            switch (Settings_Parameters.GetPromotionDisplay(Telretor.Settings.GetInstance()))
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                    break;
            }
            
            switch (Settings_Parameters.GetSquareDisplay(Telretor.Settings.GetInstance()))
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                {
                    // Example with frequency 3, starting from 0. Finish 1 makes the counter 1.
                    // Finish 2 makes it 2 and starts the prefetch. Finish 3 makes it 3 and shows
                    // the square if one is available, resetting the counter to 0. If none is
                    // available, the counter keeps climbing and a show is tried on every later
                    // finish, with no new fetch. With frequency 1 the counter is never 0 here, so
                    // no prefetch is made.
                    int frequency = Settings_Parameters.GetSquareFrequency(Telretor.Settings.GetInstance());
                
                    if (counters.square == frequency - 1)
                    {
                        Fetch(Type.SQUARE);
                    }

                    if (counters.square >= frequency && Available(Type.SQUARE))
                    {
                        // Reset before showing. This also makes Display(Type.SQUARE) true until
                        // the next finish. Only Fetch and Show check state, so when ads are
                        // disabled a due square still resets the counter.
                        counters.square = 0;
                        // These are fixed on-screen coordinates passed through to
                        // Telbetor.ShowSquare.
                        Show(Type.SQUARE, 3, 8.4);
                    }
                    break;
                }
            }
            
            switch (Settings_Parameters.GetBannerDisplay(Telretor.Settings.GetInstance()))
            {
                case BannerDisplaySettings.NONE:
                    break;
                case BannerDisplaySettings.DYNAMIC:
                    break;
                case BannerDisplaySettings.STATIC:
                    break;
                case BannerDisplaySettings.STATIC_GAME:
                    break;
                case BannerDisplaySettings.STATIC_FINISH:
                {
                    if (counters.banner == 0)
                        Show(Type.BANNER);
                    break;
                }
                case BannerDisplaySettings.STATIC_TUTORIAL:
                    break;
            }

            // When ads are disabled, the interstitial step is skipped and FAIL is reported. The
            // square and banner steps above have already run.
            if (state == State.ENABLE)
            {
                switch (Settings_Parameters.GetInterstitialDisplay(Telretor.Settings.GetInstance()))
                {
                    case InterstitialDisplaySettings.NONE:
                    {
                        if (action != null)
                            action(EventType.FAIL);
                        break;
                    }
                    case InterstitialDisplaySettings.DYNAMIC:
                    case InterstitialDisplaySettings.STATIC:
                    {
                        // There is a 30 second cooldown after the last shown interstitial, counted
                        // in the units of Telretor.Times.Now(). times.interstitial starts at 0 and
                        // is stamped in Connect, so the check is only meaningful after Connect has
                        // run.
                        if (Telretor.Times.Now() - times.interstitial > 30)
                        {
                            // The counter is zeroed below only when a show is actually requested.
                            // An unready FETCH_STATIC ad, or fetch NONE, leaves it at or above the
                            // frequency, so the next finish qualifies again if the cooldown
                            // allows.
                            if (counters.interstitial >= Settings_Parameters.GetInterstitialFrequency(Telretor.Settings.GetInstance()))
                            {
                                switch (Settings_Parameters.GetInterstitialFetch(Telretor.Settings.GetInstance()))
                                {
                                    // With fetch NONE, no show is requested and action is not
                                    // called.
                                    case FetchSettings.NONE:
                                    {
                                        break;
                                    }
                                    // Shows only an ad that is already loaded. If none is ready,
                                    // it starts a fetch for a later finish and reports FAIL now.
                                    case FetchSettings.FETCH_STATIC:
                                    {
                                        if (Available(Type.INTERSTITIAL))
                                        {
                                            counters.interstitial = 0;
                                            Show(Type.INTERSTITIAL, action, proccess);
                                        }
                                        else
                                        {
                                            Fetch(Type.INTERSTITIAL);
                                                
                                            if (action != null)
                                                action(EventType.FAIL);
                                        }
                                        break;
                                    }
                                    case FetchSettings.FETCH_DYNAMIC:
                                    {
                                        // Zeroes the counter and requests the show without
                                        // checking availability first.
                                        counters.interstitial = 0;
                                        Show(Type.INTERSTITIAL, action, proccess);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                if (action != null)
                                    action(EventType.FAIL);
                            }
                        }
                        else
                        {
                            if (action != null)
                                action(EventType.FAIL);
                        }
                        break;
                    }
                }
            }
            else
            {
                if (action != null)
                    action(EventType.FAIL);
            }
        }
        
        /// <summary>
        /// Handles the notification that the promotion was shown. The callback is kept after SHOW,
        /// since only the hide and fail handlers clear it. The parameter "audio" also freezes time
        /// and pauses every AudioSource.
        /// </summary>
        public static void OnPromotionShow(string parameter)
        {
            if (actions.promotion != null)
                actions.promotion(EventType.SHOW);

            switch (parameter)
            {
                case "audio":
                    OnPause(true);
                    break;
            }
        }
        
        /// <summary>
        /// Always resumes with audio, even if the show did not pause audio. OnResume still leaves
        /// audio paused while Music is disabled.
        /// </summary>
        public static void OnPromotionHide(string parameter)
        {
            if (actions.promotion != null)
            {
                actions.promotion(EventType.HIDE);
                actions.promotion = null;
            }
            
            OnResume(true);
        }
        
        /// <summary>
        /// SUCCESS leaves actions.promotion in place, so the same callback can later also receive
        /// HIDE or FAIL.
        /// </summary>
        public static void OnPromotionSuccess(string parameter)
        {
            if (actions.promotion != null)
                actions.promotion(EventType.SUCCESS);
        }
        
        public static void OnPromotionFail(string parameter)
        {
            if (actions.promotion != null)
            {
                actions.promotion(EventType.FAIL);
                actions.promotion = null;
            }
        }
        
        /// <summary>
        /// The callback fires once and is then cleared, so repeated "loaded" events from the banner
        /// listener reach it only the first time.
        /// </summary>
        private static void OnBannerSuccess()
        {
            if (actions.banner != null)
            {
                actions.banner(EventType.SUCCESS);
                actions.banner = null;
            }
        }
        
        private static void OnBannerError()
        {
            if (actions.banner != null)
            {
                actions.banner(EventType.FAIL);
                actions.banner = null;
            }
        }
        
        /// <summary>
        /// Runs on a completed rewarded view, and once from Connect. Under DYNAMIC interstitial
        /// display, a completed view restarts interstitial pacing. Under FETCH_STATIC, the next
        /// incentivized ad is preloaded, and this fetch does not check state. Then the pending
        /// callbacks receive SUCCESS and false and are cleared.
        /// </summary>
        private static void OnIncentivizedSuccess()
        {
            switch (Settings_Parameters.GetInterstitialDisplay(Telretor.Settings.GetInstance()))
            {
                case InterstitialDisplaySettings.NONE:
                    break;
                case InterstitialDisplaySettings.DYNAMIC:
                    counters.interstitial = 0;
                    break;
                case InterstitialDisplaySettings.STATIC:
                    break;
            }
            
            switch (Settings_Parameters.GetIncentivizedDisplay(Telretor.Settings.GetInstance()))
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                    
                    switch (Settings_Parameters.GetIncentivizedFetch(Telretor.Settings.GetInstance()))
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            Fetch(Type.INCENTIVIZED);
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                            break;
                    }
                    break;
            }

            if (actions.incentivized != null)
            {
                actions.incentivized(EventType.SUCCESS);
                actions.incentivized = null;
            }

            if (proccess.incentivized != null)
            {
                proccess.incentivized(false);
                proccess.incentivized = null;
            }
        }
        
        /// <summary>
        /// Reports FAIL and ends loading. Unlike the success path, it does not fetch a new ad.
        /// </summary>
        private static void OnIncentivizedError()
        {
            if (actions.incentivized != null)
            {
                actions.incentivized(EventType.FAIL);
                actions.incentivized = null;
            }

            if (proccess.incentivized != null)
            {
                proccess.incentivized(false);
                proccess.incentivized = null;
            }
        }
        
        /// <summary>
        /// Called from the Heyzap listener on both "show" and "hide", and once from Connect. Each
        /// call stamps times.interstitial again, so the OnFinish cooldown counts from the last of
        /// these calls. Under FETCH_STATIC, each call also starts a fetch, which Fetch skips while
        /// ads are disabled. The pending callbacks fire only on the first call, because they are
        /// cleared afterwards.
        /// </summary>
        private static void OnInterstitialSuccess()
        {
            switch (Settings_Parameters.GetInterstitialDisplay(Telretor.Settings.GetInstance()))
            {
                case InterstitialDisplaySettings.NONE:
                    break;
                case InterstitialDisplaySettings.STATIC:
                case InterstitialDisplaySettings.DYNAMIC:
                    
                    times.interstitial = Telretor.Times.Now();
                    
                    switch (Settings_Parameters.GetInterstitialFetch(Telretor.Settings.GetInstance()))
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            Fetch(Type.INTERSTITIAL);
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                            break;
                    }
                    break;
            }

            if (actions.interstitial != null)
            {
                actions.interstitial(EventType.SUCCESS);
                actions.interstitial = null;
            }

            if (proccess.interstitial != null)
            {
                proccess.interstitial(false);
                proccess.interstitial = null;
            }
        }
        
        private static void OnInterstitialError()
        {
            if (actions.interstitial != null)
            {
                actions.interstitial(EventType.FAIL);
                actions.interstitial = null;
            }

            if (proccess.interstitial != null)
            {
                proccess.interstitial(false);
                proccess.interstitial = null;
            }
        }

        /// <summary>
        /// Freezes gameplay by setting Time.timeScale to 0. With audio set, it also pauses every
        /// AudioSource that Resources.FindObjectsOfTypeAll returns, which includes inactive
        /// objects, not only active ones in the scene.
        /// </summary>
        private static void OnPause(bool audio = false)
        {
            Time.timeScale = 0;

            if (audio)
            {
                AudioSource[] sources = (AudioSource[]) Resources.FindObjectsOfTypeAll(typeof(AudioSource));

                for (int i = 0; i < sources.Length; i++)
                    sources[i].Pause();
            }
        }
        
        /// <summary>
        /// Time is always resumed, but sources are unpaused only while Music.state is ENABLED. This
        /// way, audio the player has switched off stays silent.
        /// </summary>
        private static void OnResume(bool audio = false)
        {
            Time.timeScale = 1;
            
            if (audio)
            {
                switch (Music.state)
                {
                    case Music.State.ENABLED:
                        
                        AudioSource[] sources = (AudioSource[]) Resources.FindObjectsOfTypeAll(typeof(AudioSource));
                        
                        for (int i = 0; i < sources.Length; i++)
                            sources[i].UnPause();
                        break;
                    
                    case Music.State.DISABLED:
                        break;
                }
            }
        }

        private static void OnSquareShowed()
        {
            if (SquareShowed != null)
                SquareShowed();
        }
        
        private static void OnSquareHidden()
        {
            if (SquareHidden != null)
                SquareHidden();
        }
        
        /// <summary>
        /// Starts the vendor SDK and resets pacing. Interstitial and banner counters are zeroed,
        /// but counters.square is not, so square pacing carries over when Connect runs again. The
        /// Heyzap listeners map string states onto the handlers in this class.
        /// </summary>
        public static void Connect()
        {
            counters.interstitial = 0;
            counters.banner = 0;
            
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                
                    HeyzapAds.Start(Settings_Parameters.GetHeyzapID(Telretor.Settings.GetInstance()), 1);
                    // Consent is read from Permissions at the moment Connect runs.
                    HeyzapAds.SetGdprConsent(Permissions.IsPrivacySettingsAccepted());
                
                    // Only "loaded" and "error" are acted on, and any other banner state is
                    // ignored.
                    HZBannerAd.SetDisplayListener(delegate(string state, string tag) 
                    {
                        if (state.Equals("loaded"))
                            OnBannerSuccess();
                    
                        if (state.Equals("error"))
                            OnBannerError();
                    });
                
                    // Both "show" and "hide" count as success. "show" freezes time without pausing
                    // audio, because audio follows the separate "audio_starting" and
                    // "audio_finished" states.
                    HZInterstitialAd.SetDisplayListener(delegate(string state, string tag) 
                    {
                        if (state.Equals("show"))
                        {
                            OnInterstitialSuccess();
                            OnPause();
                        }
                        
                        if (state.Equals("hide"))
                        {
                            OnInterstitialSuccess();
                            OnResume();
                        }
                    
                        if (state.Equals("failed"))
                            OnInterstitialError();
                    
                        if (state.Equals("audio_starting"))
                            OnPause(true);
    
                        if (state.Equals("audio_finished"))
                            OnResume(true);
                    });
                
                    // The rewarded ad pauses time and audio between "show" and "hide". The reward
                    // outcome arrives separately as a complete or incomplete result.
                    HZIncentivizedAd.SetDisplayListener(delegate(string state, string tag) 
                    {
                        if (state.Equals("show"))
                        {
                            OnPause(true);
                        }
                        
                        if (state.Equals("hide"))
                        {
                            OnResume(true);
                        }
                        
                        if (state.Equals("incentivized_result_complete"))
                            OnIncentivizedSuccess();
                        
                        if (state.Equals("incentivized_result_incomplete"))
                            OnIncentivizedError();
                    });
                    break;
            }
            
            // These three calls set up the starting state. times.interstitial gets the current
            // time, so the first interstitial waits out the cooldown from Connect. Formats set to
            // FETCH_STATIC get their first fetch. Any callbacks still parked from earlier are
            // flushed with SUCCESS.
            OnInterstitialSuccess();
            OnIncentivizedSuccess();
            OnBannerSuccess();
            
            // Video is only preloaded here, under DISPLAY with FETCH_STATIC, and Fetch also
            // requires state ENABLE.
            switch (Settings_Parameters.GetVideoDisplay(Telretor.Settings.GetInstance()))
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                    
                    switch (Settings_Parameters.GetVideoFetch(Telretor.Settings.GetInstance()))
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            Fetch(Type.VIDEO);
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                            break;
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Only changes the in-memory state. Nothing is fetched or shown until the next hook or
        /// Fetch call.
        /// </summary>
        public static void OnEnable()
        {
            state = State.ENABLE;
        }

        /// <summary>
        /// Disabling hides the banner at once. Other formats already on screen are left as they
        /// are.
        /// </summary>
        public static void OnDisable()
        {
            state = State.DISABLE;
            Hide(Type.BANNER);
        }
        
        /// <summary>
        /// Acts only when the requested state differs, so a call that changes nothing neither hides
        /// the banner nor writes to Storage. It returns the resulting state. Example:
        /// ChangeState(DISABLE) while ENABLE runs OnDisable, saves, and returns DISABLE.
        /// </summary>
        public static State ChangeState(State state)
        {
            if (Ad.state != state)
            {
                switch (state)
                {
                    case State.ENABLE:
                        OnEnable();
                        break;
                    case State.DISABLE:
                        OnDisable();
                        break;
                }
                SaveState();
            }
            return Ad.state;
        }
        
        /// <summary>
        /// Flips between the two states and saves on every call, even when the switch matched
        /// neither case.
        /// </summary>
        public static State ToogleState()
        {
            switch (state)
            {
                case State.ENABLE:
                    OnDisable();
                    break;
                case State.DISABLE:
                    OnEnable();
                    break;
            }
            SaveState();
            return state;
        }
        
        /// <summary>
        /// Writes under the same key that the static initializer of state reads from.
        /// </summary>
        public static void SaveState()
        {
            Storage.SetInt("states.ad", (int) state);
            Storage.Save();
        }

        public static void Show(Type type, Action<EventType> action = null, Action<bool> proccess = null)
        {
            if (action != null)
                action(EventType.FAIL);
        }
        
        /// <summary>
        /// Positioned show, used only for squares. Any other type is ignored, and nothing is shown
        /// while state is DISABLE. ShowSquare still checks the square display setting and the
        /// publisher.
        /// </summary>
        public static void Show(Type type, double x, double y)
        {
            if (type == Type.SQUARE)
            {
                if (state == State.ENABLE)
                    ShowSquare(x, y);
            }
        }
        
        /// <summary>
        /// Does not check state, so ads can still be hidden after disabling. NONE matches no case
        /// and is ignored.
        /// </summary>
        public static void Hide(Type type)
        {
            switch (type)
            {
                case Type.MEDIATIONS:
                    HideMediations();
                    break;
                case Type.PROMOTION:
                    HidePromotion();
                    break;
                case Type.SQUARE:
                    HideSquare();
                    break;
                case Type.BANNER:
                    HideBanner();
                    break;
                case Type.INTERSTITIAL:
                    HideInterstitial();
                    break;
                case Type.INCENTIVIZED:
                    HideIncentivized();
                    break;
                case Type.VIDEO:
                    HideVideo();
                    break;
            }
        }
        
        /// <summary>
        /// Every fetch except INCENTIVIZED requires state ENABLE, so rewarded ads keep loading
        /// after ads are disabled. MEDIATIONS and NONE do nothing.
        /// </summary>
        public static void Fetch(Type type)
        {
            switch (type)
            {
                case Type.PROMOTION:
                    if (state == State.ENABLE)
                        FetchPromotion();
                    break;
                case Type.SQUARE:
                    if (state == State.ENABLE)
                        FetchSquare();
                    break;
                case Type.BANNER:
                    if (state == State.ENABLE)
                        FetchBanner();
                    break;
                case Type.INTERSTITIAL:
                    if (state == State.ENABLE)
                        FetchInterstitial();
                    break;
                case Type.INCENTIVIZED:
                    FetchIncentivized();
                    break;
                case Type.VIDEO:
                    if (state == State.ENABLE)
                        FetchVideo();
                    break;
            }
        }
        
        /// <summary>
        /// MEDIATIONS always reports available, and NONE or any unknown value reports false. The
        /// other formats ask their vendor or publisher helper.
        /// </summary>
        public static bool Available(Type type)
        {
            switch (type)
            {
                case Type.MEDIATIONS:
                    return true;
                case Type.PROMOTION:
                    return IsPromotionAvailable();
                case Type.SQUARE:
                    return IsSquareAvailable();
                case Type.BANNER:
                    return IsBannerAvailable();
                case Type.INTERSTITIAL:
                    return IsInterstitialAvailable();
                case Type.INCENTIVIZED:
                    return IsIncentivizedAvailable();
                case Type.VIDEO:
                    return IsVideoAvailable();
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// Only SQUARE can return true. Example with frequency 2: the square shows on finish 2 and
        /// the counter resets to 0, so this is true. Finish 3 raises it to 1, so this is false. It
        /// is also true before the first finish.
        /// </summary>
        public static bool Display(Type type)
        {
            switch (type)
            {
                case Type.MEDIATIONS:
                    return false;
                case Type.PROMOTION:
                    return false;
                case Type.SQUARE:
                    return counters.square == 0;
                case Type.BANNER:
                    return false;
                case Type.INTERSTITIAL:
                    return false;
                case Type.INCENTIVIZED:
                    return false;
                case Type.VIDEO:
                    return false;
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// Opens the Heyzap mediation test suite. Other vendors do nothing.
        /// </summary>
        private static void ShowMediations()
        {
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    HeyzapAds.ShowMediationTestSuite();
                    break;
            }
        }
        
        /// <summary>
        /// The callback is stored before the publisher call, so promotion events raised by Telbetor
        /// reach it.
        /// </summary>
        private static void ShowPromotion(Action<EventType> action)
        {
            actions.promotion = action;

            switch (Settings_Parameters.GetPublisher(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Publisher.TELBETOR:
                    Telbetor.ShowPromotion();
                    break;
            }
        }
        
        /// <summary>
        /// A square is shown only when its display setting is DISPLAY and the publisher is
        /// TELBETOR. SquareShowed is raised only on that path.
        /// </summary>
        private static void ShowSquare(double x = 0, double y = 0)
        {
            switch (Settings_Parameters.GetSquareDisplay(Telretor.Settings.GetInstance()))
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                    switch (Settings_Parameters.GetPublisher(Telretor.Settings.GetInstance()))
                    {
                        case Telretor.Settings.Publisher.TELBETOR:
                            Telbetor.ShowSquare(x, y);
                            OnSquareShowed();
                            break;
                    }
                    break;
            }
        }
        
        /// <summary>
        /// The counter is incremented before anything else, so the STATIC banner hooks stop
        /// requesting once this has run, whatever the vendor then does. The Heyzap banner is always
        /// placed at the bottom.
        /// </summary>
        private static void ShowBanner(Action<EventType> action)
        {
            counters.banner++;
            
            actions.banner = action;
            
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    
                    HZBannerShowOptions options = new HZBannerShowOptions();
                    options.Position = HZBannerShowOptions.POSITION_BOTTOM;
                    
                    HZBannerAd.ShowWithOptions(options);
                    break;
            }
        }
        
        /// <summary>
        /// Stores the callbacks, tells proccess that loading has started when under FETCH_DYNAMIC,
        /// and then either shows at once (FETCH_STATIC) or starts a fetch (FETCH_DYNAMIC).
        /// </summary>
        private static void ShowInterstitial(Action<EventType> action, Action<bool> proccess)
        {
            actions.interstitial = action;
            Ad.proccess.interstitial = proccess;

            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    
                    switch (Settings_Parameters.GetInterstitialFetch(Telretor.Settings.GetInstance()))
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                            if (Ad.proccess.interstitial != null)
                                Ad.proccess.interstitial(true);
                            break;
                    }
                    break;
            }
            
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    
                    switch (Settings_Parameters.GetInterstitialFetch(Telretor.Settings.GetInstance()))
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            HZInterstitialAd.Show();
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                            Fetch(Type.INTERSTITIAL);
                            break;
                    }
                    
                    // Two sequences share one id, so killing that id stops both. The 15 second
                    // sequence gives up, kills the poll and reports an error. The poll loops
                    // forever once a second, and when the ad is ready it kills the timeout and
                    // shows the ad. Example: if the ad becomes ready at 3.5 seconds, it is shown
                    // at the 4 second tick and no error is reported.
                    DOTween.Sequence().AppendInterval(15).AppendCallback(delegate
                    {
                        DOTween.Kill("telretor.ad.interstitial");
                        OnInterstitialError();
                    }).SetId("telretor.ad.interstitial");
                    
                    DOTween.Sequence().AppendInterval(1).AppendCallback(delegate
                    {
                        if (Available(Type.INTERSTITIAL))
                        {
                            DOTween.Kill("telretor.ad.interstitial");
                            HZInterstitialAd.Show();
                        }
                        
                    }).SetLoops(-1).SetId("telretor.ad.interstitial");
                    break;
            }
        }
        
        /// <summary>
        /// Same shape as ShowInterstitial, except that FETCH_STATIC does not show at once, so every
        /// show goes through the one-second poll. Available(INCENTIVIZED) is false unless the
        /// incentivized display setting is DISPLAY. Under any other setting the poll never
        /// succeeds, and the 15 second timeout reports the error.
        /// </summary>
        private static void ShowIncentivized(Action<EventType> action, Action<bool> proccess)
        {
            actions.incentivized = action;
            Ad.proccess.incentivized = proccess;

            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    
                    switch (Settings_Parameters.GetIncentivizedFetch(Telretor.Settings.GetInstance()))
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                            if (Ad.proccess.incentivized != null)
                                Ad.proccess.incentivized(true);
                            break;
                    }
                    break;
            }
            
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    
                    switch (Settings_Parameters.GetIncentivizedFetch(Telretor.Settings.GetInstance()))
                    {
                        case FetchSettings.NONE:
                            break;
                        case FetchSettings.FETCH_STATIC:
                            break;
                        case FetchSettings.FETCH_DYNAMIC:
                            Fetch(Type.INCENTIVIZED);
                            break;
                    }
                    
                    // These intervals run on DOTween's default scaled time, so they stand still
                    // while OnPause holds Time.timeScale at 0.
                    DOTween.Sequence().AppendInterval(15).AppendCallback(delegate
                    {
                        DOTween.Kill("telretor.ad.incentivized");
                        OnIncentivizedError();
                    }).SetId("telretor.ad.incentivized");
                    
                    DOTween.Sequence().AppendInterval(1).AppendCallback(delegate
                    {
                        if (Available(Type.INCENTIVIZED))
                        {
                            DOTween.Kill("telretor.ad.incentivized");
                            HZIncentivizedAd.Show();
                        }
                        
                    }).SetLoops(-1).SetId("telretor.ad.incentivized");
                    break;
            }
        }
        
        /// <summary>
        /// Shows through Heyzap directly, with no availability check and no timeout.
        /// </summary>
        private static void ShowVideo(Action<EventType> action, Action<bool> proccess)
        {
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    HZVideoAd.Show();
                    break;
            }
        }
        
        private static void HideMediations()
        {
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    break;
            }
        }
        
        private static void HidePromotion()
        {
            switch (Settings_Parameters.GetPublisher(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Publisher.TELBETOR:
                    Telbetor.HidePromotion();
                    break;
            }
        }
        
        private static void HideSquare()
        {
            switch (Settings_Parameters.GetPublisher(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Publisher.TELBETOR:
                    Telbetor.HideSquare();
                    OnSquareHidden();
                    break;
            }
        }
        
        private static void HideBanner()
        {
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    HZBannerAd.Hide();
                    break;
            }
        }
        
        private static void HideInterstitial()
        {
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    break;
            }
        }
        
        private static void HideIncentivized()
        {
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    break;
            }
        }
        
        private static void HideVideo()
        {
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    break;
            }
        }
        
        /// <summary>
        /// The fetch helpers do not check state themselves. The calls to them in this class go
        /// through Fetch, which does.
        /// </summary>
        private static void FetchPromotion()
        {
            switch (Settings_Parameters.GetPublisher(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Publisher.TELBETOR:
                    Telbetor.FetchPromotion();
                    break;
            }
        }
        
        private static void FetchSquare()
        {
            switch (Settings_Parameters.GetPublisher(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Publisher.TELBETOR:
                    Telbetor.FetchSquare();
                    break;
            }
        }
        
        private static void FetchBanner()
        {
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    break;
            }
        }
        
        private static void FetchInterstitial()
        {
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    HZInterstitialAd.Fetch();
                    break;
            }
        }
        
        private static void FetchIncentivized()
        {
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    HZIncentivizedAd.Fetch();
                    break;
            }
        }
        
        private static void FetchVideo()
        {
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    HZVideoAd.Fetch();
                    break;
            }
        }
        
        /// <summary>
        /// Any publisher other than TELBETOR reports promotion as unavailable.
        /// </summary>
        private static bool IsPromotionAvailable()
        {
            switch (Settings_Parameters.GetPublisher(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Publisher.TELBETOR:
                    return Telbetor.IsPromotionAvailable();
            }
            return false;
        }
        
        private static bool IsSquareAvailable()
        {
            switch (Settings_Parameters.GetPublisher(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Publisher.TELBETOR:
                    return Telbetor.IsSquareAvailable();
            }
            return false;
        }
        
        /// <summary>
        /// Heyzap banners are reported as available without asking the SDK.
        /// </summary>
        private static bool IsBannerAvailable()
        {
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    return true;
            }
            return false;
        }
        
        private static bool IsInterstitialAvailable()
        {
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    return HZInterstitialAd.IsAvailable();
            }
            return false;
        }
        
        /// <summary>
        /// The incentivized display setting must be DISPLAY before Heyzap is asked, so NONE or
        /// CUSTOM reads as unavailable even when an ad is loaded.
        /// </summary>
        private static bool IsIncentivizedAvailable()
        {
            switch (Settings_Parameters.GetIncentivizedDisplay(Telretor.Settings.GetInstance()))
            {
                case DisplaySettings.NONE:
                    break;
                case DisplaySettings.DISPLAY:
                    switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
                    {
                        case Telretor.Settings.Vendor.HEYZAP:
                            return HZIncentivizedAd.IsAvailable();
                    }
                    break;
            }

            return false;
        }
        
        private static bool IsVideoAvailable()
        {
            switch (Settings_Parameters.GetVendor(Telretor.Settings.GetInstance()))
            {
                case Telretor.Settings.Vendor.HEYZAP:
                    return HZVideoAd.IsAvailable();
            }
            return false;
        }
    }
}
