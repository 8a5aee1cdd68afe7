/*
 * Camera entity that trails the marker at a fixed height, offsetZ units behind it in z, and
 * follows the player's sideways shift clamped to ±6. It reacts to game events. Entering the menu
 * recentres it. Starting or resuming play snaps it onto the marker unless the game came from
 * PAUSE. Any run end captures a screenshot into shareRenderTexture, and show/hide events create or
 * destroy the entity. FixedUpdate only moves it during MENU, TUTORIAL and GAME, so in other states
 * it holds still.
 */
using System;
using DG.Tweening;
using Telretor.Application;
using UnityEngine;
using Telretor.Platform;
using Object = UnityEngine.Object;

namespace Telretor.Application.Entities
{
    public class MainCamera : Entity
    {
        public global::MarkerManager markerManager;

        public Control control;
        private Camera cam;

        /// <summary>
        /// Target for the share screenshot taken when a run ends.
        /// </summary>
        public RenderTexture shareRenderTexture;

        #region INSPECTOR

        /// <summary>
        /// Negative, so the camera stays behind the marker; the default is -11.5.
        /// </summary>
        [Range(-20, -1)]
        public float offsetZ = -11.5f;

        #endregion INSPECTOR

        #region ACTIONS

        protected override void Awake()
        {
            base.Awake();
            
            cam = GetComponent<Camera>();
            // Far clip distance matches fogEndDistance set below (250).
            cam.farClipPlane = 250;
            #region STATES MANAGEMENT 

            // Initial pose: 6 units up, 5 back, pitched down 20 degrees.
            transform.position = new Vector3(0, 6.0f, -5);
            transform.eulerAngles = new Vector3(20, 0, 0);

            RenderSettings.fogDensity = 60.0f;
            RenderSettings.fogEndDistance = 250.0f;

            #endregion STATES MANAGEMENT
        }

        #endregion ACTIONS

        #region EVENTS

        /// <summary>
        /// GameOver, Lose and Complete share OnFinish; GameHide and SpineScreen both destroy the
        /// entity.
        /// </summary>
        public override void Subscribe()
        {
            EventsManager.Menu += OnMenu;
            EventsManager.Game += OnGame;
            EventsManager.Resume += OnResume;
            EventsManager.GameOver += OnFinish;
            EventsManager.Lose += OnFinish;
            EventsManager.Complete += OnFinish;
            EventsManager.GameShow += OnGameShow;
            EventsManager.GameHide += OnGameHide;
            EventsManager.SpineScreen += OnGameHide;
        }

        public override void Unsubscribe()
        {
        }

        private void OnMenu()
        {
            ResetToZero();
        }

        private void OnFinish()
        {
            // After 0.2 s the screenshot callbacks point the camera at shareRenderTexture, render
            // one frame and set the target back to null.
            this.Sequence(new Tween[]
            {
                Tweener_Delay.Delay(this,0.2f),

                Tweener_Misc.Finish(this, () =>
                {
                    Media.MakeScreenshot(shareRenderTexture, () =>
                    {
                        Telretor.Entities.Node_Camera.SetRenderTexture(this, shareRenderTexture);
                    }, () =>
                    {
                        GetComponent<Camera>().Render();
                    }, () =>
                    {
                        Telretor.Entities.Node_Camera.SetRenderTexture(this, null);
                    }, 0, 0);
                }),
            });
        }

        private void OnGame()
        {
            // Coming back from PAUSE keeps the camera where it was; any other previous state snaps
            // it to the marker.
            if (global::StatesManager.previousState != global::StatesManager.State.PAUSE)
            {
                Reset();
            }
        }

        private void OnResume()
        {
            if (global::StatesManager.previousState != global::StatesManager.State.PAUSE)
            {
                Reset();
            }
        }

        protected virtual void OnGameShow()
        {
            Create(true);
        }

        protected virtual void OnGameHide()
        {
            Destroy(true);
        }

        protected virtual void OnGameHide(int i)
        {
            Destroy(true);
        }

        private void ResetToZero()
        {
            // Zeroing shift keeps FixedUpdate from pulling the camera back off centre.
            control.shift = 0;
            transform.position = new Vector3(0, 6.0f, offsetZ);
        }

        private void Reset()
        {
            if (markerManager.marker == null)
                return;
            // Keeps the current height; e.g. a marker at (2, 0, 40) with the default offset puts
            // the camera at x 2, z 28.5, and shift becomes 2 so FixedUpdate continues from there.
            transform.position = new Vector3(markerManager.marker.transform.position.x, transform.position.y, markerManager.marker.transform.position.z + offsetZ);
            control.shift = markerManager.marker.transform.position.x;
        }

        #endregion EVENTS

        protected override void FixedUpdate()
        {
            // With no marker there is nothing to follow, so the camera stays put.
            if (markerManager.marker == null)
                return;

            switch (global::StatesManager.currentState)
            {
                case global::StatesManager.State.MENU:
                case global::StatesManager.State.TUTORIAL:
                case global::StatesManager.State.GAME:
                    // x follows the control shift clamped to [-6, 6], e.g. a shift of 8 gives x 6;
                    // z trails the marker by offsetZ.
                    transform.position = new Vector3(Mathf.Clamp(control.GetShift() , -6, 6), transform.position.y, markerManager.marker.transform.position.z + offsetZ);
                    break;
            }
        }
    }
}
