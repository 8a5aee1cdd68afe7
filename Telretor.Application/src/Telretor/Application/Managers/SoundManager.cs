/*
 * Plays one-shot sound effects in response to UI and gameplay events. Initialize stores the sound
 * settings and subscribes every handler. Each handler picks a Reference from the settings,
 * sometimes after a check or a short delay. The Play overloads take a fresh pooled audio Node for
 * each sound, so overlapping sounds each get their own node. Pitch and volume come from the
 * reference unless the handler supplies them.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Telretor.Entities;

namespace Telretor.Application.Managers
{
    public static class SoundManager
    {
        private static SoundSettings soundSettings;
 
        public static void Initialize(SoundSettings soundSettings)
        {
            SoundManager.soundSettings = soundSettings;
            Subscribe();
        }

        private static void Subscribe()
        {
            // Switching a toggle off and collecting a checkpoint are subscribed, but their
            // handlers play nothing.
            Toggle.SwitchedOn += OnSwitchedOn;
            Toggle.SwitchedOff += OnSwitchedOff;
            Button.Clicked += OnButtonClicked;
            EventsManager.CoinCollected += OnCoinCollected;
            EventsManager.DropCollected += OnDropCollected;
            EventsManager.PointCollected += OnCheckPointCollected;
            EventsManager.PlayerLose += OnPlayerLose;
            EventsManager.StoreItemSelected += OnStoreItemSelected;
            EventsManager.PictureCompleteAnimation += OnPictureCompleteAnimation;
            EventsManager.LevelNotAvailable += OnLevelNotAvailable;
            EventsManager.LevelItemSpawn += OnLevelItemSpawn;
            EventsManager.ReviveDefaultTimer += OnReviveDefaultTimer;
            EventsManager.ReviveFinalTimer += OnReviveFinalTimer;
            EventsManager.ReviveBubbles += OnReviveBubbles;
            EventsManager.GiftCoinAnimation += OnGiftCoinAnimation;
            EventsManager.SpineEvent += OnSpineEvent;
            EventsManager.ItemBuy += OnItemBuy;
            EventsManager.StoreSelect += OnStoreSelected;
            EventsManager.PerfectModeNodePulsation += OnPerfectModeNodePulsation;
            EventsManager.NoInkBlink += OnNoInkBlink;
            EventsManager.PlayerFinishedLevel += OnPlayerFinishedLevel;
        }

        private static void OnPlayerFinishedLevel(int stars, int progressPercents)
        {
            // A finish with zero stars plays no sound.
            if (stars == 0)
                return;
            
            Play(soundSettings.levelComplete);
        }

        private static void OnNoInkBlink()
        {
            Play(soundSettings.noInkBlink);
        }

        private static void OnPerfectModeNodePulsation(Line line)
        {
            // The distance d along z between the marker and the line's last point, clamped to
            // 0..20, gives v = (20 - d) / 20, so the pulse gets louder and lower as the marker
            // nears the line. Example: d = 5 gives v = 0.75, pitch 0.25 and volume 0.75; a d of 20
            // or more gives volume 0 and pitch 1.
            var distanceToLine = Mathf.Abs(MarkerManager.Instance.marker.transform.position.z -
                                           line.lastPointPositionZ);
            const float maxV = 20f;
                
            var v = (maxV - Mathf.Clamp(distanceToLine, 0, maxV)) / maxV;
                
            Play(soundSettings.levelItemSpawn, 1 - v, v);
        }

        private static void OnSpineEvent(string name)
        {
            // Only Zipper and Star make a sound, each 0.15 seconds after the event; other names
            // are ignored.
            switch (name)
            {
                case "Zipper":
                    DOTween.Sequence().AppendInterval(0.15f)
                        .AppendCallback(() => Play(soundSettings.giftZip));
                    break;
                case "Star":
                    DOTween.Sequence().AppendInterval(0.15f)
                        .AppendCallback(() => Play(soundSettings.starAppearing));
                    break;
            }
        }

        private static void OnGiftCoinAnimation() => Play(soundSettings.giftCoin);
        
        private static void OnGiftZip() => Play(soundSettings.giftZip);

        private static void OnReviveDefaultTimer() => Play(soundSettings.reviveDefaultTimer);
        
        private static void OnReviveFinalTimer() => Play(soundSettings.reviveFinalTimer);
        
        private static void OnReviveBubbles() => Play(soundSettings.reviveBubbles);

        private static void OnLevelItemSpawn() => Play(soundSettings.levelItemSpawn);

        private static void OnLevelNotAvailable() => Play(soundSettings.notAvailableLevel);

        private static void OnPictureCompleteAnimation() => Play(soundSettings.pictureComplete);
        
        private static void OnStoreSelected() {
            Play(soundSettings.storeSelect);
            Vibration.Vibrate(Vibration.Style.LIGHT);
        }

        private static void OnStoreItemSelected() => Play(soundSettings.storeItemSelect);
        
        private static void OnItemBuy() => Play(soundSettings.itemBuy);

        private static void OnPlayerLose(Marker.LoseReason loseReason)
        {
            // A lose reason not listed here plays nothing.
            switch (loseReason)
            {
                case Marker.LoseReason.FALL:
                    Play(soundSettings.fallDeath);
                    break;
                case Marker.LoseReason.OBSTACLE:
                    Play(soundSettings.obstacleDeath);
                    break;
                case Marker.LoseReason.NO_INK:
                    Play(soundSettings.noInkDeath);
                    break;
            }
        }
    
        private static void OnCheckPointCollected() { }

        private static void OnCoinCollected() => Play(soundSettings.coinCollect);

        private static void OnDropCollected() => Play(soundSettings.dropCollect);
        
        private static void OnSwitchedOn() => Play(soundSettings.switchOn);
        
        private static void OnSwitchedOff() { }
        
        private static void OnButtonClicked(Button button)
        {
            // Buttons with disableStaticHandlers set stay silent here; others play their own
            // pointerClickSound when useCustomSounds is set, else the default click.
            if (button.disableStaticHandlers)
                return;

            if (button.useCustomSounds)
                Play(button.pointerClickSound);
            else
                Play(soundSettings.defaultButtonClick);
        }
        
        private static void Unsubscribe()
        {
            
        }

        /// <summary>
        /// Every call creates a new pooled Node and plays the reference on it with the given pitch
        /// and volume.
        /// </summary>
        private static Node Play(Telretor.Audio.Reference reference, double pitch, double volume)
        {
            return PoolsManager.CreateElement<Telretor.Audio.Node>().Play(reference, pitch, volume);
        }
        
        private static Node Play(Telretor.Audio.Reference reference, double pitch)
        {
            return Play(reference, pitch, reference.volume);
        }
        
        private static Node Play(Telretor.Audio.Reference reference)
        {
            // With randomPitch set, the pitch comes from Math.Random between minRandomPitch and
            // maxRandomPitch; otherwise the fixed pitch is used. The volume is always the
            // reference's own.
            return Play(reference, !reference.randomPitch ? reference.pitch : Math.Random(reference.minRandomPitch, reference.maxRandomPitch), reference.volume);
        }
    }
}
