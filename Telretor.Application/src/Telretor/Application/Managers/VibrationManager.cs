/*
 * Static bridge from gameplay and revive-timer events to device vibration: after Initialize
 * subscribes, each dash-line touch vibrates with a strength that rises with the count, and each
 * revive timer tick gives a light pulse.
 */
using UnityEngine;

using System;
using Telretor.Application;

namespace Telretor.Application.Managers
{
    public static class VibrationManager
    {
        public static void Initialize()
        {
            Subscribe();
        }

        /// <summary>
        /// Calling Subscribe again adds a second handler and doubles the vibration.
        /// </summary>
        static void Subscribe()
        {
            EventsManager.PlayerTouchedDashLine += OnPlayerTouchedDashLine;

            EventsManager.ReviveDefaultTimer += OnReviveDefaultTimer;

            EventsManager.ReviveFinalTimer += OnReviveFinalTimer;
        }

        static void OnReviveDefaultTimer()
        {
            Vibration.Vibrate(Vibration.Style.LIGHT);
        }

        /// <summary>
        /// The final tick uses the same light style as the others.
        /// </summary>
        static void OnReviveFinalTimer()
        {
            Vibration.Vibrate(Vibration.Style.LIGHT);
        }

        static void OnPlayerTouchedDashLine(int perfectModeDashLinesCollected)
        {
            // 1, 2 and 3 map to light, medium and heavy; 0, negatives and anything above 3 fall
            // back to light.
            switch (perfectModeDashLinesCollected)
            {
                case 1:
                    Vibration.Vibrate(Vibration.Style.LIGHT);
                    break;
                case 2:
                    Vibration.Vibrate(Vibration.Style.MEDIUM);
                    break;
                case 3:
                    Vibration.Vibrate(Vibration.Style.HEAVY);
                    break;
                default:
                    Vibration.Vibrate(Vibration.Style.LIGHT);
                    break;
            }
        }

        static void Unsubscribe()
        {
        }
    }
}
