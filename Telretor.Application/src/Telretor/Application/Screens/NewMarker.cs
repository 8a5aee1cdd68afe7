/*
 * Preview screen that shows on the new-marker event. It takes a store item from the pool, removes
 * its hat, places it under Parent turned 180° about Y, and fills it with the current item. Parent
 * pops in from zero scale through three chained scale tweens eased with OutCirc. Meanwhile the
 * item spins until hiding stops the loop.
 */
using System.Collections;
using Telretor.Entities;
using UnityEngine;
using DG.Tweening;


namespace Telretor.Application.Screens
{
    public class NewMarker : Screen
    {
        public Node Parent;
        private Node newMarker;

        public override void Subscribe()
        {
            EventsManager.NewMarker += Show;
        }

        public override void Unsubscribe()
        {
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            // A marker left from an earlier showing is destroyed first, so repeated showings keep
            // a single preview.
            if (newMarker != null)
            {
                newMarker.Destroy();
            }

            newMarker = Managers.PoolsManager.GetPool<StoreItem>().Create();
            newMarker.GetComponent<StoreItem>().hat.Destroy();

            newMarker.SetParent(Parent, false);
            newMarker.SetPosition(0f, -1f, -0.3f);
            newMarker.SetScale(1f);
            newMarker.SetRotation(0f, 180f, 0f);
            newMarker.GetComponent<StoreItem>().Create(0, Managers.ItemsManager.current);

            newMarker.Sequence(
                newMarker.Delay(0.1f),
                newMarker.Finish(() => newMarker.StartCoroutine("HatAnimation"))
            );

            Parent.SetScale(0f);
            Parent.Sequence(
                Parent.Scale(0.6f, 300f),
                Parent.Scale(0.3f, 250f),
                Parent.Scale(0.1f, 270f)
            ).SetEase(Ease.OutCirc);

            StartCoroutine("Animation");
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
            StopCoroutine("Animation");
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }

        public void OnReturnClick()
        {
            EventsManager.OnStore();
            Hide();
        }
        /// <summary>
        /// Turns the marker by 2° about Y every frame with no end; at 60 frames per second that is
        /// 120° per second. OnStartHiding stops it by name.
        /// </summary>
        IEnumerator Animation()
        {
            while (true)
            {
                yield return null;
                newMarker.SetRotation(0f, newMarker.GetRotationY() + 2, 0f);
            }
        }
    }
}
