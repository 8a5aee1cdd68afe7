/*
 * Gives a UI node a timed show and hide lifecycle: Show creates the node and runs the start
 * handler, and after showingAnimationTime the finish handler fires the caller's callback; Hide
 * mirrors this and destroys the node at the end. The contentLocked flag is set during transitions
 * and cleared once showing finishes. Subclasses override the handlers and the lock methods to hook
 * in.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Telretor.Screens
{
    public class Screen : Node
    {
        [Header("Screen settings")]
        public bool shouldLockContentOnStartShowing = false;
        [Space]
        [Range(0.0f, 10.0f)] public float showingAnimationTime = 0.0f;
        [Range(0.0f, 10.0f)] public float hidingAnimationTime = 0.0f;

        protected Action showAction = null;
        protected Action hideAction = null;

        bool contentLocked;

        // Commands ------------------------------------------------------------

        public void Show(Action action)
        {
            // When the screen is already created, no new sequence starts and the callback runs at
            // once, so a second Show never replaces a pending showAction.
            if (states.create == false)
            {
                this.showAction = action;

                Create(true);
                OnStartShowing();

                Sequence(Tweener_Delay.Delay(this, showingAnimationTime),
                         Tweener_Misc.Finish(this, OnFinishShowing));
            }
            else
            {
                action?.Invoke();
            }
        }

        public void Show()
        {
            Show(null);
        }

        public void Hide(Action action)
        {
            // On a screen that is not created nothing happens and action is not invoked, unlike
            // Show's already-created branch.
            if (states.create == true)
            {
                this.hideAction = action;

                OnStartHiding();

                Sequence(Tweener_Delay.Delay(this, hidingAnimationTime),
                         Tweener_Misc.Finish(this, OnFinishHiding));
            }
        }

        public void Hide()
        {
            Hide(null);
        }

        public virtual void Toggle(Action action = null)
        {
            if (states.create == true)
            {
                Hide(action);
            }
            else
            {
                Show(action);
            }
        }

        // Handlers ------------------------------------------------------------

        protected virtual void OnStartShowing()
        {
            // There are three cases: locking wanted and not yet locked locks; locking not wanted
            // unlocks; locking wanted and already locked leaves the flag as it is.
            if (shouldLockContentOnStartShowing && contentLocked == false)
            {
                LockContent();
            }
            else if (shouldLockContentOnStartShowing == false)
            {
                UnlockContent();
            }
        }

        protected virtual void OnStartHiding()
        {
            if (contentLocked == false)
            {
                LockContent();
            }
        }

        protected virtual void OnFinishShowing()
        {
            if (showAction != null)
            {
                // The callback runs before the unlock below, so inside it contentLocked is still
                // true if it was locked.
                showAction();
                showAction = null;
            }

            if (contentLocked == true)
            {
                UnlockContent();
            }
        }

        protected virtual void OnFinishHiding()
        {
            if (hideAction != null)
            {
                // Runs before Destroy, so the callback still sees the screen as created.
                hideAction();
                hideAction = null;
            }

            Destroy(true);
        }

        protected virtual void LockContent()
        {
            contentLocked = true;
        }

        protected virtual void UnlockContent()
        {
            contentLocked = false;
        }

        // Unity lifecycle -----------------------------------------------------

        protected override void Update()
        {
            base.Update();
        }
    }
}
