/*
 * Asset grouping audio references by use: four music themes with fade-out and fade-in durations
 * and curves, sounds for in-game events such as collecting, dying and completing a level, and
 * sounds for UI actions such as buttons, the store, the gift, the revive timer and level tiles.
 */
using UnityEngine;
using Telretor.Audio;

[CreateAssetMenu]
public class SoundSettings : ScriptableObject
{
    [Header("Music")]
    public Reference gameTheme;
    public Reference finishTheme;
    public Reference reviveTheme;
    public Reference menuTheme;
    /// <summary>
    /// Each fade direction pairs a duration with a curve.
    /// </summary>
    public float fadeOutTime;
    public AnimationCurve fadeOutCurve;
    public float fadeInTime;
    public AnimationCurve fadeInCurve;

    [Header("Game sounds")]
    public Reference checkPointCollect;
    public Reference coinCollect;
    public Reference dropCollect;
    public Reference markerTexture;
    public Reference obstacleDeath;
    public Reference fallDeath;
    public Reference noInkDeath;
    public Reference missPointDeath;
    public Reference noInkBlink;
    public Reference levelComplete;

    [Header("UI sounds")]
    public Reference switchOn;
    public Reference switchOff;
    public Reference defaultButtonClick;
    public Reference storeSelect;
    public Reference pictureComplete;
    public Reference levelItemSpawn;
    public Reference notAvailableLevel;
    public Reference giftZip;
    public Reference giftCoin;
    public Reference reviveDefaultTimer;
    public Reference reviveFinalTimer;
    public Reference reviveBubbles;
    public Reference itemBuy;
    public Reference storeItemSelect;
    public Reference starAppearing;
}
