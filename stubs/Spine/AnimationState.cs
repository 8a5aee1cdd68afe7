// Stands in for the Spine runtime (Esoteric.Spine): animation state with tracks, track entries,
// events and the skeleton. A plain stand-in written from the project's calls: nothing is posed or
// drawn; animations only take their time and raise Complete and Event as they would.
using System.Collections.Generic;

namespace Esoteric.Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    /// <summary>
    /// Timing of the animations a skeleton data names: duration and events.
    /// </summary>
    internal sealed class AnimationTiming
    {
        public float duration = 1;
        public readonly List<Event> events = new List<Event>();
    }

    public class Event
    {
        public readonly string name;
        public readonly float time;

        public Event(string name, float time)
        {
            this.name = name;
            this.time = time;
        }

        public override string ToString()
        {
            return this.name;
        }
    }

    public class TrackEntry
    {
        public readonly string animation;
        public readonly bool loop;

        internal readonly AnimationTiming timing;
        internal float delay;
        internal float time;
        internal bool ended;

        internal TrackEntry(string animation, bool loop, float delay, AnimationTiming timing)
        {
            this.animation = animation;
            this.loop = loop;
            this.delay = delay;
            this.timing = timing;
        }

        public override string ToString()
        {
            return this.animation;
        }
    }

    /// <summary>
    /// Bones are not simulated, so there is no pose to reset.
    /// </summary>
    public class Skeleton
    {
        public void SetToSetupPose()
        {
        }
    }

    /// <summary>
    /// Placeholder for a texture atlas page; nothing is loaded.
    /// </summary>
    public class AtlasPage
    {
    }

    public class AnimationState
    {
        private sealed class Track
        {
            public TrackEntry current;
            public readonly Queue<TrackEntry> queue = new Queue<TrackEntry>();
        }

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        private readonly Dictionary<int, Track> tracks = new Dictionary<int, Track>();
        private readonly System.Func<string, AnimationTiming> timings;

        internal AnimationState(System.Func<string, AnimationTiming> timings)
        {
            this.timings = timings;
        }

        /// <summary>
        /// Plays the animation on the track at once, dropping what was playing or queued there.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Track track = this.GetTrack(trackIndex);
            track.queue.Clear();
            track.current = new TrackEntry(animationName, loop, 0, this.timings(animationName));
            return track.current;
        }

        /// <summary>
        /// Queues the animation to start delay seconds after the track's current entry ends (its
        /// first loop, for a looping one); on an empty or finished track it starts after delay.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            Track track = this.GetTrack(trackIndex);
            TrackEntry entry = new TrackEntry(animationName, loop, System.Math.Max(delay, 0), this.timings(animationName));
            if (track.current == null || track.current.ended)
            {
                track.current = entry;
            }
            else
            {
                track.queue.Enqueue(entry);
            }
            return entry;
        }

        public void ClearTracks()
        {
            foreach (Track track in this.tracks.Values)
            {
                track.current = null;
            }
            this.tracks.Clear();
        }

        /// <summary>
        /// A cleared track's entry stops at once, even while its own Complete is being raised.
        /// </summary>
        public void ClearTrack(int trackIndex)
        {
            Track track;
            if (this.tracks.TryGetValue(trackIndex, out track))
            {
                track.current = null;
                this.tracks.Remove(trackIndex);
            }
        }

        /// <summary>
        /// Advances every track; Complete fires each time an entry reaches its end (every loop),
        /// Event as the entry passes each event's time.
        /// </summary>
        internal void Update(float delta)
        {
            List<int> indices = new List<int>(this.tracks.Keys);
            indices.Sort();
            foreach (int index in indices)
            {
                Track track;
                if (this.tracks.TryGetValue(index, out track) && track.current != null)
                {
                    this.Advance(track, delta);
                }
            }
        }

        private Track GetTrack(int trackIndex)
        {
            Track track;
            if (!this.tracks.TryGetValue(trackIndex, out track))
            {
                track = new Track();
                this.tracks[trackIndex] = track;
            }
            return track;
        }

        private void Advance(Track track, float delta)
        {
            TrackEntry entry = track.current;
            if (entry.delay > 0)
            {
                float wait = System.Math.Min(entry.delay, delta);
                entry.delay -= wait;
                delta -= wait;
                if (entry.delay > 0)
                {
                    return;
                }
            }
            if (entry.ended)
            {
                return;
            }

            float from = entry.time;
            entry.time += delta;
            float duration = entry.timing.duration;

            while (entry.time >= duration)
            {
                this.Raise(entry, from, duration, true);
                if (track.current == entry)
                {
                    this.Complete?.Invoke(entry);
                }
                if (track.current != entry)
                {
                    // A handler replaced or cleared the track.
                    return;
                }

                float left = entry.time - duration;
                if (track.queue.Count > 0)
                {
                    TrackEntry next = track.queue.Dequeue();
                    track.current = next;
                    this.Advance(track, left);
                    return;
                }
                if (!entry.loop)
                {
                    entry.time = duration;
                    entry.ended = true;
                    return;
                }
                entry.time = left;
                from = 0;
                if (duration <= 0)
                {
                    return;
                }
            }
            this.Raise(entry, from, entry.time, false);
        }

        private void Raise(TrackEntry entry, float from, float to, bool end)
        {
            foreach (Esoteric.Spine.Event e in entry.timing.events)
            {
                if (e.time >= from && (e.time < to || end && e.time >= to))
                {
                    this.Event?.Invoke(entry, e);
                }
            }
        }
    }
}
