/*
 * Shows this screen when EventsManager raises Tutorial and hides it when Game is raised. Each of
 * the four show and hide hooks only passes on to the base Screen.
 */
namespace Telretor.Application.Screens
{
    public class Tutorial : Screen
    {
        public override void Subscribe()
        {
            EventsManager.Tutorial += Show;
            EventsManager.Game += Hide;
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
    }
}
