/*
 * Turns horizontal touch drags into the marker's x position. OnPointerDown records where the drag
 * began relative to shift, OnPointerMove moves markerManager.joints toward that start plus the
 * drag distance, and Update slides shift after the joints when they drift away in the drag's
 * direction. Reset, Game and Tutorial events recentre shift on the marker.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Telretor.Application;
using Telretor.Application.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application
{
    public class Control : Entity
    {
        public MarkerManager markerManager;

        private float Y_POS;
        [Range(3f, 20f)]
        public float speed = 10;
        protected float start, finish;
        float startPoint, endPoint;
        bool isMoving, firstStep = true;
        public float shift, mouseX;
        public float ballStartPos;
        public float border;
        protected override void Awake()
        {
            base.Awake();

            EventsManager.Reset += OnReset;
            EventsManager.Game += OnReset;
            EventsManager.Tutorial += OnReset;
        }
        protected override void OnCreate()
        {
            base.OnCreate();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventsManager.Reset -= OnReset;
            EventsManager.Game -= OnReset;
            EventsManager.Tutorial -= OnReset;
        }

        public virtual void OnPointerDown()
        {
            // A touch during TUTORIAL first switches to GAME, so the second switch sees GAME and
            // starts the drag on that same touch.
            switch (StatesManager.currentState)
            {
                case StatesManager.State.TUTORIAL:
                    StatesManager.ChangeState(StatesManager.State.GAME);
                    break;

                default:
                    break;
            }

            switch (StatesManager.currentState)
            {
                case StatesManager.State.GAME:
                case StatesManager.State.TUTORIAL:
                    startPoint = Input.mousePosition.x;
                    // Stored relative to shift, so when Update moves shift the drag target moves
                    // with it.
                    ballStartPos = markerManager.joints.transform.position.x - shift;
                    isMoving = true;
                    break;

                default:
                    break;
            }

            
            this.Sequence(Tweener_Delay.Delay(this, 0.4f),
                Tweener_Misc.Finish(this, () => { 
                    firstStep = false;
                }));
        }

        public virtual void OnPointerUp()
        {
            switch (StatesManager.currentState)
            {
                case StatesManager.State.GAME:
                    isMoving = false;
                    break;

                default:
                    break;
            }
        }
        public virtual void OnPointerMove()
        {
            // Half-width of the allowed range around shift: the aspect ratio times 6, e.g.
            // 1080x1920 gives 3.375.
            border = (float)Screen.width/(float)Screen.height*6;
            switch (StatesManager.currentState)
            {
                case StatesManager.State.GAME:
                    if (isMoving)
                    {
                        endPoint = Input.mousePosition.x;
                        // The drag as a fraction of half the screen width, times 5: on a screen
                        // 1080 wide a 270-pixel drag gives 2.5 units.
                        mouseX = (endPoint - startPoint) / (Screen.width / 2);
                        mouseX *= 5;
                        // The target is clamped to shift plus or minus border, approached 40% of
                        // the way on each move event, then kept within -7 to 7.
                        Vector3 pos = new Vector3(
                            Mathf.Clamp(Mathf.Lerp(markerManager.joints.transform.position.x, Mathf.Clamp(ballStartPos + mouseX + shift, shift - border, shift + border), 0.4f), -7, 7),
                            markerManager.joints.transform.position.y, markerManager.joints.transform.position.z);
                        // Nothing in this class assigns Y_POS, so unless it is changed it stays 0
                        // and pins the joints to y = 0.
                        pos.y = Y_POS;
                        if (markerManager.state == MarkerManager.State.MOVING)
                        {
                            markerManager.joints.transform.position = pos;
                        }
                    }

                    break;

                default:
                    break;
            }
        }

        public float GetShift()
        {
            return shift;
        }

        protected virtual void OnReset()
        {
            firstStep = true;
            if (markerManager.marker != null)
            {
                // Resuming from PAUSE keeps the old shift; any other entry recentres on the
                // marker, and with no marker shift returns to 0.
                if (StatesManager.previousState != StatesManager.State.PAUSE)
                {
                    shift = markerManager.joints.transform.position.x;
                }
            }
            else
            {
                shift = 0;
            }
        }
        protected override void Update()
        {
            switch (StatesManager.currentState)
            {
                case StatesManager.State.GAME:
                case StatesManager.State.TUTORIAL:
                    // Shift follows only when the joints are more than 1.2 units away and the last
                    // drag pointed that way, easing toward 1 unit behind them; with speed 10 and a
                    // 2-unit gap, shift moves 6 units per second at first.
                    if (markerManager.joints.transform.position.x > shift + 1.2f && endPoint - startPoint > 0)
                    {
                        shift +=  (markerManager.joints.transform.position.x - (shift + 1)) * Time.deltaTime * speed * 0.6f;
                    }
                    else if (markerManager.joints.transform.position.x < shift - 1.2f && endPoint - startPoint < 0)
                    {
                        shift +=  (markerManager.joints.transform.position.x - (shift - 1)) * Time.deltaTime * speed * 0.6f;
                    }
                    
                    break;
                default:
                    break;
            }
            
            // Sent every frame, in every state.
            EventsManager.OnControlChanged(finish);
        }
    }
}
