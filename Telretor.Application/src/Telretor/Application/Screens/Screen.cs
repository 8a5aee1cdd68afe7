/*
 * Base for the application's screens. On wake it moves the object to x 0, y 0, keeping its z, and
 * caches every UIMover beneath it; each showing then asks every cached mover to show its button.
 */
using Telretor.Screens;
using UnityEngine;

namespace Telretor.Application.Screens
{
    public class Screen : Telretor.Screens.Screen
    {
        private UIMover[] UIElements;

        protected override void Awake()
        {
            base.Awake();

            gameObject.transform.position = new Vector3(0, 0, gameObject.transform.position.z);

            // Passing true includes inactive children, and the array is gathered only once.
            UIElements = gameObject.GetComponentsInChildren<UIMover>(true);
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();

            foreach (UIMover mover in UIElements)
            {
                mover.ShowButton();
            }
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
            
            foreach (UIMover mover in UIElements)
            {
            }
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
        }
	}
}
