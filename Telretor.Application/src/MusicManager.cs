/*
 * Plays one looping background theme per MusicType and crossfades between them when the menu,
 * store, game, revive, finish and game-over events fire. Initialize must run first: it takes four
 * pooled audio nodes, starts every theme looping at volume zero, subscribes the handlers and makes
 * the menu theme current. A switch only changes volumes. ChangeTheme tweens the current theme down
 * and the next one up, then a timer promotes the next theme to current. currentThemeInfo,
 * nextThemeInfo and isThemeChanging are shared by these steps and by OnMusicSetActive.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Telretor.Audio;
using Telretor.Application;
using Telretor.Application.Managers;

public static class MusicManager
{
    /// <summary>
    /// Kept from Initialize; here only its fade times are read, to size the timer that ends a
    /// crossfade.
    /// </summary>
    public static SoundSettings soundSettings;
    
    private class ThemeInfo
    {
        public MusicType type;
        public Reference reference;
        public Node node;
    }
    
    public enum MusicType 
    {
        MENU, GAME, REVIVE, FINISH
    }

    private static ThemeInfo currentThemeInfo;
    /// <summary>
    /// Set only while a crossfade runs, holding the theme that is fading in.
    /// </summary>
    private static ThemeInfo nextThemeInfo;
    private static bool isThemeChanging;
    private static List<ThemeInfo> themes;

    /// <summary>
    /// Restoring sets only the current theme to its full volume; muting also silences a theme that
    /// is mid-fade-in.
    /// </summary>
    public static void OnMusicSetActive(bool isActive)
    {
        if (isActive)
        {
            currentThemeInfo.node.source.volume = currentThemeInfo.reference.volume;
        }
        else
        {
            if (nextThemeInfo != null)
                nextThemeInfo.node.source.volume = 0;
            currentThemeInfo.node.source.volume = 0;
        }
    }

    public static void Initialize(SoundSettings soundSettings)
    {
        MusicManager.soundSettings = soundSettings;
        themes = new List<ThemeInfo>();
        themes.Add(new ThemeInfo{ type = MusicType.GAME, reference = soundSettings.gameTheme, 
            node = PoolsManager.CreateElement<Node>() });
        themes.Add(new ThemeInfo{ type = MusicType.MENU, reference = soundSettings.menuTheme, 
            node = PoolsManager.CreateElement<Node>() });
        themes.Add(new ThemeInfo{ type = MusicType.REVIVE, reference = soundSettings.reviveTheme, 
            node = PoolsManager.CreateElement<Node>() });
        themes.Add(new ThemeInfo{ type = MusicType.FINISH, reference = soundSettings.finishTheme, 
            node = PoolsManager.CreateElement<Node>() });

        // Every theme plays silently in parallel, so a switch is only a volume change and the
        // incoming theme resumes wherever its silent playback has reached.
        foreach (var theme in themes)
        {
            theme.node.source.playOnAwake = false;
            theme.node.source.loop = true;
            theme.node.source.clip = theme.reference.clip;
            theme.node.source.volume = 0;
            theme.node.source.Play();
        }

        EventsManager.Menu += OnMenu;
        EventsManager.Store += OnStore;
        EventsManager.Game += OnGame;
        EventsManager.Revive += OnRevive;
        EventsManager.Finish += OnFinish;
        EventsManager.GameOver += OnGameOver;

        // Single throws unless exactly one theme has the type, so each MusicType may be added only
        // once.
        currentThemeInfo = themes.Single(theme => theme.type == MusicType.MENU);
        nextThemeInfo = null;

        if (Music.state != Telretor.Audio.Music.State.ENABLED)
            return;
        currentThemeInfo.node.source.volume = currentThemeInfo.reference.volume;
    }

    private static void OnGameOver()
    {
        // Game over plays FINISH, while the Finish event itself returns to MENU.
        ChangeTheme(MusicType.FINISH);
    }

    private static void OnMenu()
    {
        ChangeTheme(MusicType.MENU);
    }

    private static void OnStore()
    {
        ChangeTheme(MusicType.MENU);
    }

    private static void OnGame()
    {
        ChangeTheme(MusicType.GAME);
    }

    private static void OnRevive()
    {
        ChangeTheme(MusicType.REVIVE);
    }

    private static void OnFinish()
    {
        ChangeTheme(MusicType.MENU);
    }

    private static void ChangeTheme(MusicType type)
    {
        if (Music.state == Telretor.Audio.Music.State.DISABLED)
            return;

        // Requesting the theme already playing, or the one already fading in, does nothing.
        if (currentThemeInfo.type == type && nextThemeInfo == null)
            return;

        if (nextThemeInfo != null && nextThemeInfo.type == type)
            return;

        var currentThemeStartVolume = 0f;

        // For an interrupted crossfade, the outgoing theme is cut to zero and the half-faded
        // incoming theme becomes current, fading out from the volume it reached. Example: MENU to
        // GAME, stopped by a REVIVE request with GAME at 0.3, silences MENU, fades GAME out from
        // 0.3 and fades REVIVE in from zero.
        if (isThemeChanging)
        {
            DOTween.Kill("fade-in");
            DOTween.Kill("fade-out");
            DOTween.Kill("timer");
            
            currentThemeInfo.node.source.volume = 0;
            currentThemeStartVolume = nextThemeInfo.node.source.volume;
            currentThemeInfo = themes.Single(theme => theme.type == nextThemeInfo.type);
        }
        else
        {
            currentThemeStartVolume = currentThemeInfo.reference.volume;
        }

        isThemeChanging = true;
        nextThemeInfo = themes.Single(theme => theme.type == type);

        // The tweened value runs 0 to 1, and the volume is Lerp(start, 0, 1 - curve), so a curve
        // value of 1 keeps the start volume and 0 gives silence; a start of 0.8 with a curve value
        // of 0.25 gives 0.2.
        DOTween.Sequence().Append(DOTween.To(value =>
        {
            var curveValue = SettingsManager.sound.fadeOutCurve.Evaluate(value);
            currentThemeInfo.node.source.volume = Mathf.Lerp(currentThemeStartVolume, 0, 1 - curveValue);
        }, 0, 1, SettingsManager.sound.fadeOutTime)).SetId("fade-out");

        DOTween.Sequence().Append(DOTween.To(value =>
        {
            var curveValue = SettingsManager.sound.fadeInCurve.Evaluate(value);
            nextThemeInfo.node.source.volume = Mathf.Lerp(0, nextThemeInfo.reference.volume, curveValue);
        }, 0, 1, SettingsManager.sound.fadeInTime)).SetId("fade-in");

        // Waits for the longer fade before promoting the next theme; the ids let an interrupting
        // change kill all three tweens by name.
        DOTween.Sequence().AppendInterval(Mathf.Max(soundSettings.fadeInTime, soundSettings.fadeOutTime))
            .AppendCallback(() =>
            {
                isThemeChanging = false;
                currentThemeInfo = nextThemeInfo;
                nextThemeInfo = null;

            }).SetId("timer");
    }
}
