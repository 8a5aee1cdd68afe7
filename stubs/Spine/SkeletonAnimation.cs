// Stands in for the Spine Unity runtime (Esoteric.Spine.Unity): the skeleton data asset, the
// skeleton renderer and the SkeletonAnimation component. A plain stand-in: nothing is drawn; the
// animation state is advanced every Update by the scaled frame time times timeScale, and each
// animation lasts the duration the skeleton data's JSON names
// ({"animations":{"Name":{"duration":2,"events":[{"name":"Star","time":0.5}]}}}), one second
// when it names none.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Esoteric.Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public TextAsset skeletonJSON;

        private TextAsset parsed;
        private readonly Dictionary<string, AnimationTiming> timings = new Dictionary<string, AnimationTiming>();

        internal AnimationTiming GetTiming(string animationName)
        {
            if (!ReferenceEquals(this.parsed, this.skeletonJSON))
            {
                this.parsed = this.skeletonJSON;
                this.Parse(this.skeletonJSON != null ? this.skeletonJSON.text : null);
            }

            AnimationTiming timing;
            return this.timings.TryGetValue(animationName, out timing) ? timing : new AnimationTiming();
        }

        private void Parse(string json)
        {
            this.timings.Clear();
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json ?? "{}"))
                {
                    JsonElement animations;
                    if (document.RootElement.ValueKind != JsonValueKind.Object || !document.RootElement.TryGetProperty("animations", out animations) || animations.ValueKind != JsonValueKind.Object)
                    {
                        return;
                    }

                    foreach (JsonProperty animation in animations.EnumerateObject())
                    {
                        AnimationTiming timing = new AnimationTiming();
                        JsonElement value;
                        if (animation.Value.ValueKind != JsonValueKind.Object)
                        {
                            continue;
                        }
                        if (animation.Value.TryGetProperty("duration", out value) && value.ValueKind == JsonValueKind.Number)
                        {
                            timing.duration = System.Math.Max(value.GetSingle(), 0);
                        }
                        if (animation.Value.TryGetProperty("events", out value) && value.ValueKind == JsonValueKind.Array)
                        {
                            foreach (JsonElement e in value.EnumerateArray())
                            {
                                JsonElement name, time;
                                if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("name", out name) && name.ValueKind == JsonValueKind.String)
                                {
                                    float at = e.TryGetProperty("time", out time) && time.ValueKind == JsonValueKind.Number ? time.GetSingle() : 0;
                                    timing.events.Add(new Esoteric.Spine.Event(name.GetString(), at));
                                }
                            }
                        }
                        this.timings[animation.Name] = timing;
                    }
                }
            }
            catch (JsonException)
            {
                // Not JSON (a binary skeleton, or a placeholder): every animation takes one second.
            }
        }
    }

    /// <summary>
    /// Placeholder for the mesh builder the renderer would use; nothing is drawn.
    /// </summary>
    public class MeshGenerator
    {
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton skeleton = new Skeleton();

        public Skeleton Skeleton
        {
            get { return this.skeleton; }
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1;

        [System.NonSerialized]
        private AnimationState state;

        /// <summary>
        /// Durations are read from the skeleton data asset assigned when an animation is set.
        /// </summary>
        public AnimationState AnimationState
        {
            get
            {
                if (this.state == null)
                {
                    this.state = new AnimationState(name => this.skeletonDataAsset != null ? this.skeletonDataAsset.GetTiming(name) : new AnimationTiming());
                }
                return this.state;
            }
        }

        private void Update()
        {
            if (this.state != null)
            {
                this.state.Update(Time.deltaTime * this.timeScale);
            }
        }
    }
}
