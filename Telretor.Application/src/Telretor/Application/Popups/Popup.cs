/*
 * Application popup that forwards the four show and hide lifecycle hooks to matching EventsManager
 * events, each after the base class has done its own handling, so listeners see the popup in the
 * state the base left it.
 */
using UnityEngine;

namespace Telretor.Application.Popups
{
    public class Popup : Telretor.Popups.Popup
    {
        public Popup() {}

        protected override void OnStartShowing()
        {
            base.OnStartShowing();
            EventsManager.OnPopupStartShowing();
        }

        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
            EventsManager.OnPopupFinishShowing();
        }

        protected override void OnStartHiding()
        {
            base.OnStartHiding();
            EventsManager.OnPopupStartHiding();
        }

        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
            EventsManager.OnPopupFinishHiding();
        }
    }
}
