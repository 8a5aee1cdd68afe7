/*
 * Popup node whose show and hide each run a timed delay before finishing. Show creates the node,
 * runs the start hook, and after showingAnimationTime calls the stored callback and unlocks
 * content. Hide locks content, and after hidingAnimationTime calls its callback and destroys the
 * node. states.create decides which direction Toggle takes.
 */
using UnityEngine;

using Telretor.Entities;

namespace Telretor
{
	namespace Popups
	{
		public class Popup : Node
		{
			[Header("Screen settings")]
			public bool shouldLockContentOnStartShowing;

			[Space, Range(0, 10)]
			public float showingAnimationTime;
			[Range(0, 10)]
			public float hidingAnimationTime;

			private bool contentLocked;

			protected System.Action showAction, hideAction;

			public void Show(System.Action action)
			{
				if (this.states.create == false)
				{
					this.showAction = action;

					this.Create(true);
					this.OnStartShowing();

					this.Sequence
					(
						Tweener_Delay.Delay(this, this.showingAnimationTime),
						Tweener_Misc.Finish(this, this.OnFinishShowing)
					);
				}
				else
				{
					// Already shown: the callback runs at once instead of being stored.
					if (action != null)
					{
						action();
					}
				}
			}

			public void Show()
			{
				this.Show(null);
			}

			public void Hide(System.Action action)
			{
				// When the popup is not shown there is no else branch, so the callback is dropped
				// without running.
				if (this.states.create == true)
				{
					this.hideAction = action;

					this.OnStartHiding();

					this.Sequence
					(
						Tweener_Delay.Delay(this, this.hidingAnimationTime),
						Tweener_Misc.Finish(this, this.OnFinishHiding)
					);
				}
			}

			public void Hide()
			{
				this.Hide(null);
			}

			public virtual void Toggle(System.Action action = null)
			{
				if (this.states.create == true)
				{
					this.Hide(action);
				}
				else
				{
					this.Show(action);
				}
			}

			protected virtual void OnStartShowing()
			{
				// Locks on showing only when the inspector setting asks for it; otherwise any lock
				// left over is released.
				if (this.shouldLockContentOnStartShowing == true && this.contentLocked == false)
				{
					this.LockContent();
				}
				else if (this.shouldLockContentOnStartShowing == false)
				{
					this.UnlockContent();
				}
			}

			protected virtual void OnStartHiding()
			{
				if (this.contentLocked == false)
				{
					this.LockContent();
				}
			}

			protected virtual void OnFinishShowing()
			{
				if (this.showAction != null)
				{
					this.showAction();
					// Cleared after the call so each callback fires once.
					this.showAction = null;
				}

				if (this.contentLocked == true)
				{
					this.UnlockContent();
				}
			}

			protected virtual void OnFinishHiding()
			{
				// Runs before Destroy(true), while the popup still exists.
				if (this.hideAction != null)
				{
					this.hideAction();
					this.hideAction = null;
				}

				this.Destroy(true);
			}

			protected virtual void LockContent()
			{
				this.contentLocked = true;
			}

			protected virtual void UnlockContent()
			{
				this.contentLocked = false;
			}

			protected override void Update()
			{
				base.Update();
			}
		}
	}
}
