/*
 * Button with a scrolling particle texture: every frame it turns the RawImage to particleAngle and
 * moves its UV rectangle by speed per second, e.g. speed 0.5 moves one texture height every 2
 * seconds, and a negative speed scrolls the other way.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telretor.Entities
{
    public class ParticlesButton : Button
    {
        [Header("Particles settings")]
        public RawImage image;
        [Range(-1, 1)]
        public float speed;
        [Range(-180, 180)]
        public float particleAngle;

        float yUVCoordinate;

        public ParticlesButton() {}

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        protected override void Update()
        {
            base.Update();

            image.transform.localEulerAngles = new Vector3(0, 0, particleAngle);
            yUVCoordinate += speed * Time.deltaTime;
            image.uvRect = new Rect(0, yUVCoordinate, 1, 1);
        }
    }
}
