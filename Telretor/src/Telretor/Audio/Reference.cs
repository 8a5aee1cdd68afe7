using UnityEngine;

namespace Telretor.Audio
{
    /// <summary>
    /// A clip with the volume and pitch it plays at. With randomPitch, each play draws its pitch
    /// from minRandomPitch to maxRandomPitch instead.
    /// </summary>
    [System.Serializable]
    public class Reference
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool randomPitch;
        public float minRandomPitch = 1f;
        public float maxRandomPitch = 1f;
    }
}
