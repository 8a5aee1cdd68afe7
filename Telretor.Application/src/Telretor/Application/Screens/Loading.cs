/*
 * Loading screen driven by three events. OnLoading decides whether to go straight to MENU or to
 * show the screen while a promotion plays, moving to MENU when the promotion's callback fires,
 * whatever its result. Show fades the background in and scales the decoration up; Hide reverses
 * both.
 */
using Telretor.Application.Screens;
using Telretor.Entities;

using UnityEngine;
using Telretor.Platform;

namespace Telretor.Application.Screens
{
    public class Loading : Screen
    {
        [Header("Loading references")]
        public Node background;
        public Node decoration;
        
        public override void Subscribe()
        {
            EventsManager.Loading             += OnLoading;
            EventsManager.ShowLoading         += OnShowLoading;
            EventsManager.HideLoading         += OnHideLoading; 
        }

        public override void Unsubscribe()
        {

        }
        
        protected virtual void OnShowLoading(System.Action action)
        {
            Show(action);
        }

        /// <summary>
        /// The action is invoked right after Hide is called, not when hiding finishes. A null
        /// action is skipped.
        /// </summary>
        protected virtual void OnHideLoading(System.Action action)
        {
            Hide();
            action?.Invoke();
        }
        
        protected virtual void OnLoading()
        {
            Internet.Type internetType = Internet.Status();           
            bool isInternetAvaliable = internetType != Internet.Type.NONE;
            
            // Without internet, or with the DISABLE ad state, the menu opens straight away.
            if (isInternetAvaliable)
            {
                Ad.State adBehavior = Ad.state;
                
                if (adBehavior == Ad.State.DISABLE)
                {
                    StatesManager.ChangeState(StatesManager.State.MENU);
                }
                else if (adBehavior == Ad.State.ENABLE)
                {
                    Show();
                    // Sets the background fully opaque after Show is called.
                    background.SetFade(1.0f);
                    // The callback's bool is ignored, so MENU follows whatever the promotion
                    // reports.
                    ServicesManager.ShowPromotion((bool state) =>
                    {
                        StatesManager.ChangeState(StatesManager.State.MENU);
                    });
                }
            }
            else
            {
				StatesManager.ChangeState(StatesManager.State.MENU);
            }
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();
            background.SetFade(0);
            // The background fades from 0 to 1 over 0.2 s, and the decoration grows from 0 to 0.8
            // after a 0.1 s delay.
            background.Sequence(Tweener.Fade(background, 0.2f, 1));
            decoration.SetScale(0);
            decoration.Sequence(Tweener.Delay(decoration, 0.1f), Tweener.Scale(decoration, 0.1f, 0.8f));
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
            // The decoration shrinks first, and the background starts fading out 0.1 s later.
            decoration.Sequence(Tweener.Scale(decoration, 0.1f, 0));
            background.Sequence(Tweener.Delay(background, 0.1f), Tweener.Fade(background, 0.1f, 0));
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }
    }
}
