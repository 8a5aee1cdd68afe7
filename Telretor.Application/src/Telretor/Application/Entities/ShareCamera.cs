/*
 * Camera used for sharing: on a level share event it creates itself, has Media.MakeScreenshot
 * capture into shareRenderTexture through callbacks that bind the texture, render this camera and
 * unbind it, and then destroys itself again through the framework's Destroy.
 */
using UnityEngine;

using Telretor.Entities;
using Telretor.Platform;

namespace Telretor.Application.Entities
{
    public class ShareCamera : Entity
    {
        public RenderTexture shareRenderTexture;

        public ShareCamera() {}

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Subscribe()
        {
            EventsManager.LevelShare += OnShare;
        }

        public override void Unsubscribe()
        {
        }

        void OnShare()
        {
            Create(true);
            Media.MakeScreenshot(shareRenderTexture, () => {
                Node_Camera.SetRenderTexture(this, shareRenderTexture);
            }, () => {
                GetComponent<Camera>().Render();
            }, () => {
                Node_Camera.SetRenderTexture(this, null);
            }, 0, 0);
            Destroy(true);
        }
    }
}
