// Stands in for DOTween (DG.Tweening), the tweening library the project animates with. A small
// working replacement written from the project's calls: value tweens and sequences that really run
// on the engine's scaled time, advanced from a hidden MonoBehaviour's Update.
//
// Decisions: a value tween's default ease is OutQuad (the library's documented default); a
// sequence's default ease is Linear, so its intervals and callbacks keep their written times.
// A tween that is not appended into a sequence plays by itself from the next update; a tween
// appended into a sequence plays only as part of it. Loops restart from the start values.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        InOutCubic,
        InOutQuart,
        OutCirc
    }

    public static class DOTween
    {
        // Tweens playing by themselves (not inside a sequence), in creation order.
        internal static readonly List<Tween> tweens = new List<Tween>();
        private static TweenDriver driver;

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tween To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Add(new ValueTween<float>(() => startValue, setter, endValue, duration, ValueLerp.Lerp));
        }

        public static Tween To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new ValueTween<float>(getter, setter, endValue, duration, ValueLerp.Lerp));
        }

        /// <summary>
        /// Kills every tween whose id or target is targetOrId, sequences included; as in the
        /// library, a tween nested in a sequence is not reached. With complete, each first jumps
        /// to its end (callbacks run).
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> found = Find(targetOrId);
            foreach (Tween tween in found)
            {
                tween.Kill(complete);
            }
            return found.Count;
        }

        public static int Pause(object targetOrId)
        {
            List<Tween> found = Find(targetOrId);
            foreach (Tween tween in found)
            {
                tween.playing = false;
            }
            return found.Count;
        }

        public static int Play(object targetOrId)
        {
            List<Tween> found = Find(targetOrId);
            foreach (Tween tween in found)
            {
                tween.playing = true;
            }
            return found.Count;
        }

        /// <summary>
        /// Live tweens with this id, nested ones left out.
        /// </summary>
        public static List<Tween> TweensById(object id)
        {
            List<Tween> found = new List<Tween>();
            Collect(tweens, id, false, found);
            return found;
        }

        private static List<Tween> Find(object targetOrId)
        {
            List<Tween> found = new List<Tween>();
            Collect(tweens, targetOrId, true, found);
            return found;
        }

        private static void Collect(IEnumerable<Tween> list, object key, bool byTarget, List<Tween> found)
        {
            if (key == null)
            {
                return;
            }

            foreach (Tween tween in list)
            {
                if (tween.killed)
                {
                    continue;
                }
                if (key.Equals(tween.id) || byTarget && key.Equals(tween.target))
                {
                    found.Add(tween);
                }
            }
        }

        private static T Add<T>(T tween) where T : Tween
        {
            // The driver is an engine object: when the engine tore it down (a reset of the
            // world), the tweens of that world go with it.
            if (driver == null)
            {
                if (!ReferenceEquals(driver, null))
                {
                    tweens.Clear();
                }
                GameObject holder = new GameObject("DOTween");
                holder.hideFlags = HideFlags.HideInHierarchy;
                driver = holder.AddComponent<TweenDriver>();
            }
            tweens.Add(tween);
            return tween;
        }

        /// <summary>
        /// One update of every tween playing by itself. Tweens created meanwhile (in callbacks)
        /// wait for the next update.
        /// </summary>
        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.playing && tween.owner == null && !tween.killed && !tween.completed)
                {
                    tween.Step(deltaTime * tween.timeScale);
                }
            }
            tweens.RemoveAll(tween => tween.killed || tween.completed);
        }
    }

    /// <summary>
    /// The hidden object whose Update drives every tween on the scaled time.
    /// </summary>
    internal sealed class TweenDriver : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public abstract class Tween
    {
        public object id;
        public object target;
        public float timeScale = 1;

        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal Sequence owner;
        internal bool playing = true;
        internal bool started;
        internal bool completed;
        internal bool killed;

        private float elapsed;
        private int completedLoops;

        /// <summary>
        /// Length of one loop.
        /// </summary>
        internal abstract float Duration { get; }

        /// <summary>
        /// Reads the start values, once, when the tween first plays.
        /// </summary>
        internal abstract void Begin();

        /// <summary>
        /// Puts the tween at this time of one loop (already eased).
        /// </summary>
        internal abstract void Goto(float time);

        /// <summary>
        /// Back to the start values, for the next loop.
        /// </summary>
        internal abstract void Rewind();

        /// <summary>
        /// Length inside a sequence: every loop, an endless one counting once.
        /// </summary>
        internal float Length
        {
            get { return this.Duration * System.Math.Max(this.loops, 1); }
        }

        public void Kill(bool complete = false)
        {
            if (this.killed)
            {
                return;
            }
            if (complete && !this.completed)
            {
                this.Start();
                this.Goto(this.Duration);
                this.completed = true;
            }
            this.killed = true;
        }

        /// <summary>
        /// Advances the tween by time of its own, looping and completing as it goes.
        /// </summary>
        internal void Step(float time)
        {
            this.Start();
            this.elapsed += time;
            float duration = this.Duration;
            int loops = this.owner != null ? System.Math.Max(this.loops, 1) : this.loops;

            while (!this.killed && !this.completed)
            {
                if (this.elapsed < duration)
                {
                    this.Goto(Eases.Apply(this.ease, this.elapsed / duration) * duration);
                    return;
                }

                this.Goto(duration);
                if (this.killed)
                {
                    return;
                }

                this.completedLoops++;
                if (loops >= 0 && this.completedLoops >= System.Math.Max(loops, 1))
                {
                    this.completed = true;
                    return;
                }

                this.elapsed -= duration;
                this.Rewind();
                if (duration <= 0)
                {
                    // An empty loop plays once per update.
                    return;
                }
            }
        }

        /// <summary>
        /// Back to the beginning of the first loop, as a sequence restarting its items does.
        /// </summary>
        internal void Restart()
        {
            this.elapsed = 0;
            this.completedLoops = 0;
            this.completed = false;
            if (this.started)
            {
                this.Rewind();
            }
        }

        private void Start()
        {
            if (!this.started)
            {
                this.started = true;
                this.Begin();
            }
        }
    }

    internal sealed class ValueTween<T> : Tween
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly T endValue;
        private readonly float duration;
        private readonly Func<T, T, float, T> lerp;
        private T startValue;

        internal ValueTween(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = System.Math.Max(duration, 0);
            this.lerp = lerp;
        }

        internal override float Duration
        {
            get { return this.duration; }
        }

        internal override void Begin()
        {
            this.startValue = this.getter();
        }

        internal override void Goto(float time)
        {
            float fraction = this.duration > 0 ? time / this.duration : 1;
            this.setter(this.lerp(this.startValue, this.endValue, fraction));
        }

        internal override void Rewind()
        {
            this.setter(this.startValue);
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public float given;
            public bool done;
        }

        private readonly List<Item> items = new List<Item>();
        private float duration;

        internal Sequence()
        {
            this.ease = Ease.Linear;
        }

        internal override float Duration
        {
            get { return this.duration; }
        }

        /// <summary>
        /// The tween plays after everything appended before it, and only as part of this
        /// sequence.
        /// </summary>
        public Sequence Append(Tween tween)
        {
            tween.owner = this;
            DOTween.tweens.Remove(tween);
            this.items.Add(new Item { at = this.duration, tween = tween });
            this.duration += tween.Length;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            this.duration += System.Math.Max(interval, 0);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            this.items.Add(new Item { at = this.duration, callback = callback });
            return this;
        }

        internal override void Begin()
        {
        }

        internal override void Goto(float time)
        {
            foreach (Item item in this.items)
            {
                if (this.killed || time < item.at)
                {
                    return;
                }

                if (item.callback != null)
                {
                    if (!item.done)
                    {
                        item.done = true;
                        item.callback();
                    }
                }
                else if (!item.tween.killed && !item.tween.completed)
                {
                    float given = System.Math.Min(time - item.at, item.tween.Length);
                    item.tween.Step(given - item.given);
                    item.given = given;
                }
            }
        }

        internal override void Rewind()
        {
            for (int i = this.items.Count - 1; i >= 0; i--)
            {
                Item item = this.items[i];
                item.done = false;
                item.given = 0;
                if (item.tween != null && !item.tween.killed)
                {
                    item.tween.Restart();
                }
            }
        }
    }

    public static class TweenExtensions
    {
        public static T SetId<T>(this T tween, object id) where T : Tween
        {
            tween.id = id;
            return tween;
        }

        public static T SetTarget<T>(this T tween, object target) where T : Tween
        {
            tween.target = target;
            return tween;
        }

        /// <summary>
        /// -1 loops forever (inside a sequence, an endless tween plays once).
        /// </summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.loops = loops;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }
    }

    internal static class Eases
    {
        internal static float Apply(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return 1 - (1 - t) * (1 - t);
                case Ease.InOutCubic:
                    return t < 0.5f ? 4 * t * t * t : 1 - (float) System.Math.Pow(2 - 2 * t, 3) / 2;
                case Ease.InOutQuart:
                    return t < 0.5f ? 8 * t * t * t * t : 1 - (float) System.Math.Pow(2 - 2 * t, 4) / 2;
                case Ease.OutCirc:
                    return (float) System.Math.Sqrt(1 - (t - 1) * (t - 1));
                default:
                    return t;
            }
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// How the float values the tweens carry are interpolated (unclamped fraction).
    /// </summary>
    public static class ValueLerp
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
