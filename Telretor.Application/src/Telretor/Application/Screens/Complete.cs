/*
 * Runs the level-complete screen, shown whenever EventsManager.Complete fires. Showing starts the
 * background animation and the shared global spine for the current level. Hiding stops the
 * background animation as it begins, and stops the light, stars and spine once it ends.
 */
using Telretor.Application.Managers;
using Telretor.Entities;

namespace Telretor.Application.Screens
{
    public class Complete: Screen
    {
        public GlobalElements @global;
        public BGAnimate bGAnimate;
        public Esoteric.Spine.Unity.SkeletonAnimation light;

        public override void Subscribe()
        {
            EventsManager.Complete += Show;
        }
        public override void Unsubscribe()
        {

        }
        protected override void OnStartShowing()
        {
            base.OnStartShowing();
            bGAnimate.StartAnimation();
            @global.StartSpine(true, true, true, LevelsManager.currentLevel);
            @global.MoveBySpine(0.5f, -100);
        }
        protected override void OnFinishShowing()
        {
            base.OnFinishShowing();
        }
        protected override void OnStartHiding()
        {
            base.OnStartHiding();
            bGAnimate.StopAnimation();
        }
        protected override void OnFinishHiding()
        {
            base.OnFinishHiding();
            @global.StopLight();
            @global.StopStars();
            @global.StopSpine();
        }

        public void OnContinueClick()
        {
            // The state change runs in the hide callback, so FINISH is entered only after this
            // screen has fully hidden.
            Hide(()=>
            {
                StatesManager.ChangeState(StatesManager.State.FINISH);
            });
        }
    }
}
