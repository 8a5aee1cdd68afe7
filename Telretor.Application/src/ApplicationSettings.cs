/*
 * Asset of tuning values for touch control, marker speed and ink, and Bezier amplitudes and point
 * spacing, creatable from the Assets menu.
 */
using UnityEngine;


[CreateAssetMenu]
public class ApplicationSettings : ScriptableObject
{
    [Header("Control")]
    public float controlSensitivity;
    public float controlLimit;

    [Header("Marker")]
    [HideInInspector]
    public float markerSpeed;
    public float markerStartSpeed;
    public float markerFinishSpeed;
    public float markerInkTimeInUnits;

    [Header("Bezier")]
    public float[] allowedAmplitudes;
    public float pointsFrequency;
}
