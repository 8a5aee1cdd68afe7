/*
 * Turns pointer input from Unity's EventSystem into visual feedback and callbacks for a Node. Each
 * public pointer handler passes control to a protected virtual On* method, but only while the
 * button is interactable. That method invokes its inspector UnityEvent, swaps in the sprite for
 * that state through SetSprite, and starts a named scale tween. Pointer down shifts the child
 * transforms by contentOffset, and pointer up or exit shifts them back. A click also raises the
 * static Clicked event, and while a press is held, Update calls OnMove every frame to fire
 * pointerMove.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Telretor.Entities
{
    /// <summary>
    /// Button class that provides simple interactions with humans.
    /// </summary>
    public class Button : Node, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler
    {
        #region Elements

        /// <summary>
        /// One sprite per pointer state. A null entry leaves the shown sprite unchanged, except for
        /// exit and up, which fall back to onEnabled.
        /// </summary>
        [Serializable]
        public struct ButtonSprites
        {
            public Sprite onPointerEnter;   // Change sprite when pointer is on the button (hover state).
            public Sprite onPointerExit;    // Change sprite when pointer exits from the button.
            public Sprite onPointerDown;    // Change sprite when pointer down event triggered.
            public Sprite onPointerUp;      // Change sprite when pointer up event triggered.
            public Sprite onPointerClick;   // Change sprite when pointer click event triggered.
            public Sprite onSelect;         // Change sprite when pointer select event triggered (doesn't work in overlay mode canvas for UI button).
            public Sprite onDisabled;       // Change sprite when pointer is disabled.
            /// <summary>
            /// Awake overwrites this, and so does every SetSprite call, so it holds the last sprite
            /// this button set.
            /// </summary>
            public Sprite onEnabled;        // Save current active state sprite.
        }

        /// <summary>
        /// A scale of 0, which is the default, means that state starts no scale tween. Otherwise
        /// scale and time are passed together to the Scale tween.
        /// </summary>
        [Serializable]
        public struct ButtonScaleParameter
        {
            public double scale;    // Scale target.
            public double time;     // Changing time.
        }

        [Serializable]
        public struct ButtonScale
        {
            public ButtonScaleParameter onPointerEnter;   // Change scale when pointer is on the button (hover state).
            public ButtonScaleParameter onPointerExit;    // Change scale when pointer exits from the button.
            public ButtonScaleParameter onPointerDown;    // Change scale when pointer down event triggered.
            public ButtonScaleParameter onPointerUp;      // Change scale when pointer up event triggered.
            public ButtonScaleParameter onPointerClick;   // Change scale when pointer Click event triggered.
            public ButtonScaleParameter onSelect;         // Change scale when pointer select event triggered.
        }

        #endregion

        #region Fields

        [Header("Button references")]
        public ButtonSprites buttonSprites; // Button sprite references.
        public ButtonScale buttonScale;     // Button scale references.

        /// <summary>
        /// Every pointer handler checks this flag. The interaction methods near the end change it
        /// together with the matching sprite.
        /// </summary>
        [Header("Button settings")]
        protected bool interactable = true;         // Ignore possibility for user interactions (disable/enable)
        /// <summary>
        /// When false, pointer down never shifts the children. Up and exit then find isContentMoved
        /// false and leave the children alone too.
        /// </summary>
        [SerializeField]
        protected bool isDependentContent = true;   // Move content offset when button down/up.

        [Tooltip("If toggled, then handlers which subscribed as to default button will not react to static events")]
        public bool disableStaticHandlers;
        /// <summary>
        /// Static, so one subscription hears clicks from every Button instance. It is raised after
        /// the instance's own click handling.
        /// </summary>
        public static event Action<Button> Clicked;

        [HideInInspector]
        public bool useCustomSounds;
        [HideInInspector]
        public Audio.Reference pointerDownSound;
        [HideInInspector]
        public Audio.Reference pointerUpSound;
        [HideInInspector]
        public Audio.Reference pointerClickSound;

        /// <summary>
        /// Set on pointer down and cleared on pointer up even while not interactable. Update reads
        /// it to call OnMove on each frame of a press.
        /// </summary>
        protected bool active; // Pointer on the button, but also can be pointer down.

        [Header("Button events")]
        [SerializeField]
        protected UnityEvent pointerClick;
        [SerializeField]
        protected UnityEvent pointerUp;
        [SerializeField]
        protected UnityEvent pointerDown;
        [SerializeField]
        protected UnityEvent pointerMove;
        [SerializeField]
        protected Vector3 contentOffset; // Button content offset. Cane be used as "fake" pressing effect.
        /// <summary>
        /// Pointer up and exit both undo the offset, but only the first of them after a down does
        /// so, because that first one clears this flag.
        /// </summary>
        bool isContentMoved; // Flag for button content offset.

        #endregion

        /// <summary>
        /// Takes the sprite the Image or SpriteRenderer shows at load as the default for the up,
        /// exit and enabled states. Up and exit keep any inspector value, while onEnabled is always
        /// replaced. With both components present, up and exit get the Image sprite because it is
        /// read first, and onEnabled ends as the SpriteRenderer sprite.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Search for button sprites.
            if (GetComponent<Image>() != null)
            {
                if (buttonSprites.onPointerUp == null) buttonSprites.onPointerUp = GetComponent<Image>().sprite;
                if (buttonSprites.onPointerExit == null) buttonSprites.onPointerExit = GetComponent<Image>().sprite;
                buttonSprites.onEnabled = GetComponent<Image>().sprite;
            }

            if (GetComponent<SpriteRenderer>() != null)
            {
                if (buttonSprites.onPointerUp == null) buttonSprites.onPointerUp = GetComponent<SpriteRenderer>().sprite;
                if (buttonSprites.onPointerExit == null) buttonSprites.onPointerExit = GetComponent<SpriteRenderer>().sprite;
                buttonSprites.onEnabled = GetComponent<SpriteRenderer>().sprite;
            }
        }

        /// <summary>
        /// Records the sprite as onEnabled before showing it, so the exit and up fallbacks return
        /// to the last sprite passed here, including state sprites set by the handlers. A null
        /// sprite clears onEnabled, while Node_Misc.SetSprite leaves the display as it was.
        /// </summary>
        public void SetSprite(Sprite sprite)
        {
            buttonSprites.onEnabled = sprite;
            Node_Misc.SetSprite(this.GetComponent<Node>(), sprite);
        }

        /// <summary>
        /// Node.Create calls this. Clearing active keeps Update from firing pointerMove for a press
        /// that was in progress before the node was last destroyed.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            this.active = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        //-----------------------------------IHandlers-----------------------------------------

        public void OnPointerEnter(PointerEventData e)
        {
            if (this.interactable)
            {
                this.OnPointerEnter();
            }
        }

        public void OnPointerExit(PointerEventData e)
        {
            if (this.interactable)
            {
                this.OnPointerExit();
            }
        }

        /// <summary>
        /// active is set before the interactable check, so a press on a disabled button still
        /// counts as held. OnMove filters by interactable afterwards.
        /// </summary>
        public void OnPointerDown(PointerEventData e)
        {
            this.active = true;
            if (this.interactable)
            {
                this.OnPointerDown();
            }
        }

        public void OnPointerUp(PointerEventData e)
        {
            this.active = false;
            if (this.interactable)
            {
                this.OnPointerUp();
            }
        }

        /// <summary>
        /// Instance handling runs first, then the static event. disableStaticHandlers suppresses
        /// only the static event, not pointerClick.
        /// </summary>
        public void OnPointerClick(PointerEventData e)
        {
            if (this.interactable)
            {
                this.OnPointerClick();

                if (!disableStaticHandlers)
                {
                    // Clicked is null when nothing has subscribed, so invoking it without this
                    // check would throw.
                    if (Clicked != null)
                        Clicked(this);
                }
            }
        }

        /// <summary>
        /// Called from Update while a press is held, not by the EventSystem.
        /// </summary>
        public void OnMove()
        {
            if (this.interactable)
            {
                this.OnPointerMove();
            }
        }

        public void OnSelect(BaseEventData e)
        {
            if (this.interactable)
            {
                this.OnSelect();
            }
        }

        //--------------------------------Interactions--------------------------

        protected virtual void OnPointerEnter()
        {
            this.OnPointerEnterSprites();
            this.OnPointerEnterScale();
        }

        /// <summary>
        /// Leaving while pressed undoes the content offset here. A later pointer up then finds
        /// isContentMoved false and does not move the children a second time.
        /// </summary>
        protected virtual void OnPointerExit()
        {
            this.OnPointerExitSprites();
            this.OnPointerExitScale();

            if (isDependentContent && this.isContentMoved)
            {
                this.MoveContent(-this.contentOffset);
                this.isContentMoved = false;
            }
        }

        /// <summary>
        /// The UnityEvent fires before the sprite, scale and content changes, so listeners still
        /// see the pre-press look.
        /// </summary>
        protected virtual void OnPointerDown()
        {
            if (this.pointerDown != null)
            {
                this.pointerDown.Invoke();
            }

            this.OnPointerDownSprites();
            this.OnPointerDownScale();

            // Example: with offset (0,-4,0), a child at (0,10,0) moves to (0,6,0), and the
            // matching up or exit moves it back to (0,10,0).
            if (isDependentContent)
            {
                this.MoveContent(this.contentOffset);
                this.isContentMoved = true;
            }
        }

        /// <summary>
        /// Enumerating a Transform gives only its direct children. Each child moves in its parent's
        /// local space, and the button's own transform is left alone.
        /// </summary>
        void MoveContent(Vector3 offset)
        {
            foreach (Transform subTransform in this.transform)
            {
                var position = subTransform.localPosition;
                position += offset;
                subTransform.localPosition = position;
            }
        }

        /// <summary>
        /// Same order as pointer down: the UnityEvent first, then sprite, scale and the undo of the
        /// content offset.
        /// </summary>
        protected virtual void OnPointerUp()
        {
            if (this.pointerUp != null)
            {
                this.pointerUp.Invoke();
            }

            this.OnPointerUpSprites();
            this.OnPointerUpScale();

            if (isDependentContent && this.isContentMoved)
            {
                this.MoveContent(-this.contentOffset);
                this.isContentMoved = false;
            }
        }

        /// <summary>
        /// With no click sprite set, the sprite from pointer up stays in place.
        /// </summary>
        protected virtual void OnPointerClick()
        {
            if (this.pointerClick != null)
            {
                this.pointerClick.Invoke();
            }

            this.OnPointerClickSprites();
            this.OnPointerClickScale();
        }

        protected virtual void OnPointerMove()
        {
            if (this.pointerMove != null)
            {
                this.pointerMove.Invoke();
            }
        }

        protected virtual void OnSelect()
        {
        }

        //----------------------------------Sprites-----------------------------------------

        protected virtual void OnPointerEnterSprites()
        {
            if (this.buttonSprites.onPointerEnter != null)
            {
                this.SetSprite(this.buttonSprites.onPointerEnter);
            }
        }

        /// <summary>
        /// onPointerExit is normally filled by Awake, so the onEnabled fallback applies only when
        /// it is still null.
        /// </summary>
        protected virtual void OnPointerExitSprites()
        {
            if (this.buttonSprites.onPointerExit != null)
            {
                this.SetSprite(this.buttonSprites.onPointerExit);
            }
            else
            {
                this.SetSprite(this.buttonSprites.onEnabled);
            }
        }

        protected virtual void OnPointerDownSprites()
        {
            if (this.buttonSprites.onPointerDown != null)
            {
                this.SetSprite(this.buttonSprites.onPointerDown);
            }
        }

        protected virtual void OnPointerUpSprites()
        {
            if (this.buttonSprites.onPointerUp != null)
            {
                this.SetSprite(this.buttonSprites.onPointerUp);
            }
            else
            {
                this.SetSprite(this.buttonSprites.onEnabled);
            }
        }

        protected virtual void OnPointerClickSprites()
        {
            if (this.buttonSprites.onPointerClick != null)
            {
                this.SetSprite(this.buttonSprites.onPointerClick);
            }
        }

        protected virtual void OnSelectSprites()
        {
            if (this.buttonSprites.onSelect != null)
            {
                this.SetSprite(this.buttonSprites.onSelect);
            }
        }

        //-----------------------------------Scale----------------------------------------

        protected virtual void OnPointerEnterScale()
        {
            if (this.buttonScale.onPointerEnter.scale != 0)
            {
                this.StopTween("button.animation");
                this.Sequence
                (
                    this.Scale(this.buttonScale.onPointerEnter.time, this.buttonScale.onPointerEnter.scale),
                    this.Name("button.animation")
                );
            }
        }

        protected virtual void OnPointerExitScale()
        {
            if (this.buttonScale.onPointerExit.scale != 0)
            {
                this.StopTween("button.animation");
                this.Sequence
                (
                    this.Scale(this.buttonScale.onPointerExit.time, this.buttonScale.onPointerExit.scale),
                    this.Name("button.animation")
                );
            }
        }

        protected virtual void OnPointerDownScale()
        {
            if (this.buttonScale.onPointerDown.scale != 0)
            {
                this.StopTween("button.animation");
                this.Sequence
                (
                    this.Scale(this.buttonScale.onPointerDown.time, this.buttonScale.onPointerDown.scale),
                    this.Name("button.animation")
                );
            }
        }

        protected virtual void OnPointerUpScale()
        {
            if (this.buttonScale.onPointerUp.scale != 0)
            {
                this.StopTween("button.animation");
                this.Sequence
                (
                    this.Scale(this.buttonScale.onPointerUp.time, this.buttonScale.onPointerUp.scale),
                    this.Name("button.animation")
                );
            }
        }

        protected virtual void OnPointerClickScale()
        {
            if (this.buttonScale.onPointerClick.scale != 0)
            {
                this.StopTween("button.animation");
                this.Sequence
                (
                    this.Scale(this.buttonScale.onPointerClick.time, this.buttonScale.onPointerClick.scale),
                    this.Name("button.animation")
                );
            }
        }

        protected virtual void OnSelectScale()
        {
            if (this.buttonScale.onSelect.scale != 0)
            {
                this.StopTween("button.animation");
                this.Sequence
                (
                    this.Scale(this.buttonScale.onSelect.time, this.buttonScale.onSelect.scale),
                    this.Name("button.animation")
                );
            }
        }


        //------------------------------------Interactions----------------------------------------

        protected virtual void OnInteractionsEnable()
        {
            // A null onEnabled is skipped, so the current sprite stays.
            if (this.buttonSprites.onEnabled != null)
            {
                this.SetSprite(this.buttonSprites.onEnabled);
            }

            // Button here resolves to Telretor.Entities.Button, not the UnityEngine.UI one,
            // because types in the enclosing namespace are found before using directives. So this
            // sets the flag on the first such component of this game object.
            if (this.GetComponent<Button>() != null)
            {
                this.GetComponent<Button>().interactable = true;
            }
        }

        protected virtual void OnInteractionsDisable()
        {
            if (this.buttonSprites.onDisabled != null)
            {
                this.SetSprite(this.buttonSprites.onDisabled);
            }

            if (this.GetComponent<Button>() != null)
            {
                this.GetComponent<Button>().interactable = false;
            }
        }

        // Change state of interactable.
        public virtual void EnableInteractions()
        {
            this.interactable = true;
            this.OnInteractionsEnable();
        }

        public virtual void DisableInteractions()
        {
            this.interactable = false;
            this.OnInteractionsDisable();
        }

        public virtual void SetInteractions(bool interactable)
        {
            // Calls the OnInteractions hooks directly, so overrides of EnableInteractions or
            // DisableInteractions are not reached through this method.
            this.interactable = interactable;

            if (this.interactable)
            {
                this.OnInteractionsEnable();
            }
            else
            {
                this.OnInteractionsDisable();
            }
        }

        public virtual bool IsInteractable()
        {
            return this.interactable;
        }

        protected override void Update()
        {
            base.Update();

            // Fires pointerMove on every frame of a held press. OnMove drops it while not
            // interactable.
            if (this.active)
            {
                this.OnMove();
            }
        }
    }
}
