/*
 * Runs the in-game HUD: a row of fill bars tracks level progress, stars pop in at quarter steps,
 * and the coin text follows currency changes. While the state is GAME, Update eases progress
 * toward the level's dash-line progress and spreads it across the bars. Reset clears progress and
 * star scales, which showing relies on to empty the bars.
 */
using System;
using Telretor.Application.Managers;
using Telretor.Entities;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 108,114

namespace Telretor.Application.Screens
{
    public class Game: Screen
    {
        public Telretor.Entities.Text CoinText;
        public System.Collections.Generic.List<Image> Bars = new System.Collections.Generic.List<Image>();
        public System.Collections.Generic.List<Node> Stars = new System.Collections.Generic.List<Node>();
        private int size = 536;
        private float oneBarAmount;
        private int points;
        /// <summary>
        /// Level progress from 0 to 1 between frames; Update multiplies it by the bar count only
        /// for the span of the fill loop.
        /// </summary>
        public float progress;
        public int i;
        /// <summary>
        /// Index of the next star to pop; clamped so it never passes the last star.
        /// </summary>
        public int j;

        public override void Subscribe()
        {
            EventsManager.Game += Show;
            EventsManager.Reset += OnRestart;
            EventsManager.GameOver += Hide;
            EventsManager.Complete += Hide;
            EventsManager.Pause += Hide;
            EventsManager.Revive += Hide;
            EventsManager.CurrencyChange += OnCoinsAdded;
        }
        public override void Unsubscribe()
        {

        }
        protected override void Update()
        {
            oneBarAmount = 1f / Bars.Count;
            base.Update();
            if (StatesManager.currentState == StatesManager.State.GAME)
            {
                // A lerp factor of 0.95 covers 95% of the remaining gap each frame, so the bars
                // catch up with the target within a few frames.
                progress = Mathf.Lerp(progress, LevelsManager.GetLevelDashLineProgress(), 0.95f);
                StarsAnimation();
                // Scaled to bar units: with 4 bars, progress 0.6 becomes 2.4, so bars 0 and 1 fill
                // fully and bar 2 fills to 0.4; dividing back restores 0.6 for the next frame's
                // lerp.
                progress *= Bars.Count;
                i = (int)progress;
                // Bars passed between two frames are filled too, not left at their last fill.
                for (int k = 0; k < i && k < Bars.Count; k++)
                {
                    Bars[k].fillAmount = 1;
                }
                if (i < Bars.Count)
                {
                    Bars[i].fillAmount = Mathf.Clamp(progress - i, 0, 1);
                }
                progress /= Bars.Count;
            }
        }
        protected void OnCoinsAdded()
        {
            CoinText.SetData(CounterManager.values.currency);
        }
        protected override void OnStartShowing()
        {
            base.OnStartShowing();
            foreach (Image bar in Bars)
            {
                // Bars are emptied only when progress is 0, as after OnRestart; a show after a
                // pause keeps the current fill.
                if (progress == 0)
                {
                    bar.fillAmount = 0;
                }
            }
            CoinText.SetData(CounterManager.values.currency);
            Sequence(
                Tweener_Delay.Delay(this, 0.1f),
                Tweener_Misc.Finish(this, () =>
                {
                    foreach (Image bar in Bars)
                    {
                        bar.color = ColorsManager.GetInkColor(ItemsManager.RandomMarker);
                    }
                })
                );
        }
        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }
        protected override void OnStartHiding()
        {
            base.OnStartHiding();
        }
        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }
        private void StarsAnimation()
        {
            // Star j pops once progress passes 0.25 × (j + 1), i.e. 0.25, 0.5, 0.75 and 1.0 for j
            // from 0 to 3; the zero-scale check stops a popped star from replaying once j is
            // clamped at the last index.
            if (progress > 0.25f * (j + 1))
            {
                if (Stars[j].transform.localScale.x <= 0)
                {
                    Node_Scale.SetScale(Stars[j], 1);
                    Stars[j].Sequence(
                        Tweener_Scale.Scale(Stars[j], 0.2f, 1.2f),
                        Tweener_Scale.Scale(Stars[j], 0.1f, 1)
                        );
                    j++;
                    j = Mathf.Clamp(j, 0, Stars.Count-1);
                }
            }
        }
        private void OnRestart()
        {
            progress = 0;
            points = 0;
            progress = 0;
            j = 0;
            foreach (Node star in Stars)
            {
                // Scale 0 marks each star as not yet popped, which StarsAnimation checks before
                // popping it.
                Node_Scale.SetScale(star, 0);
            }
        }
    }
}
