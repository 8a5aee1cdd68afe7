using System;

using Esoteric.Spine;
using Esoteric.Spine.Unity;

namespace Telretor.Entities
{
    /// <summary>
    /// A node that plays the SkeletonAnimation on the same object, on track 0.
    /// </summary>
    public class Spine : Node
    {
        /// <summary>
        /// Clears every track and puts the skeleton back in its setup pose.
        /// </summary>
        public void Reset()
        {
            SkeletonAnimation animation = this.GetComponent<SkeletonAnimation>();

            animation.AnimationState.ClearTracks();
            animation.skeleton.SetToSetupPose();
        }

        public void StartAnimation(string name)
        {
            this.StartAnimation(name, false);
        }

        public void StartAnimation(string name, bool loop)
        {
            this.GetComponent<SkeletonAnimation>().AnimationState.SetAnimation(0, name, loop);
        }

        /// <summary>
        /// Plays once and runs the action when this animation completes.
        /// </summary>
        public void StartAnimation(string name, Action action)
        {
            AnimationState state = this.GetComponent<SkeletonAnimation>().AnimationState;
            TrackEntry entry = state.SetAnimation(0, name, false);

            state.Complete += delegate(TrackEntry completed)
            {
                if (completed == entry)
                {
                    action();
                }
            };
        }
    }
}
