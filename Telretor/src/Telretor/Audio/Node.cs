using UnityEngine;

using Telretor.Entities;

namespace Telretor.Audio
{
    /// <summary>
    /// A pooled node with an AudioSource. Play is for one-shot sounds: the node goes back to its
    /// pool when the clip has played.
    /// </summary>
    public class Node : Telretor.Node, IPoolable
    {
        public AudioSource source;

        /// <summary>
        /// With sound switched off nothing is heard, but the node still waits out the clip.
        /// </summary>
        public Telretor.Node Play(Reference reference, double pitch, double volume)
        {
            this.source.loop = false;
            this.source.clip = reference.clip;
            this.source.pitch = (float)pitch;
            this.source.volume = (float)volume;

            if (Sound.state == Sound.State.ENABLED)
            {
                this.source.Play();
            }

            // Pitch scales the playing time; at pitch 0 the clip would never end, so its own
            // length is used.
            double time = pitch > 0 ? reference.clip.length / pitch : reference.clip.length;

            this.Sequence(this.Delay(time), this.Finish(() => this.Destroy()));

            return this;
        }
    }
}
