/*
 * A poolable obstacle that takes a random mesh when created and destroys the Node on any
 * TRAP-tagged collider that enters its trigger; meshes must not be empty.
 */
using Telretor;
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class Pin : Obstacle, IPoolable
    {
        public Mesh[] meshes;
        protected override void OnCreate()
        {
            base.OnCreate();
            GetComponent<MeshFilter>().mesh = meshes[UnityEngine.Random.Range(0, meshes.Length)];
        }

        protected void OnTriggerEnter(Collider col)
        {
            if (col.CompareTag("TRAP"))
            {
                col.GetComponent<Node>().Destroy(true);
            }
        }
    }
}
