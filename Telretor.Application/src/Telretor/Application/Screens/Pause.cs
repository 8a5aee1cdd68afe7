/*
 * Pause screen shown on the pause event. Continue and settings switch state and hide at once.
 * Restart and menu hide first and switch state only once hiding completes, and restart raises the
 * reset event before returning to the game state.
 */
using Telretor.Audio;
using Telretor.Entities;

namespace Telretor.Application.Screens
{
    public class Pause : Screen
    {
        public override void Subscribe()
        {
            EventsManager.Pause += Show;
        }

        public override void Unsubscribe()
        {
        }

        protected override void OnStartShowing()
        {
            base.OnStartShowing();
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

        public void OnSettingsClick()
        {
			StatesManager.ChangeState(StatesManager.State.SETTINGS);
            Hide();
        }

        public void OnContinueClick()
        {
			StatesManager.ChangeState(StatesManager.State.GAME);
            Hide();
        }

        public void OnRestartClick()
        {
			// Reset is raised inside the hide callback, so it happens after the screen has gone
			// and before the game state resumes.
			Hide(() => 
			{
                EventsManager.OnReset();
                StatesManager.ChangeState(StatesManager.State.GAME);
            });
        }

        public void OnMenuClick()
        {
			Hide(() => StatesManager.ChangeState(StatesManager.State.MENU));
		}
	}
}
