/*
 * A poolable obstacle that gets a random Vertex colour when created, and destroys the Node on any
 * TAP-tagged collider that enters its trigger; that collider must carry a Node.
 */
using Telretor.Entities;
using UnityEngine;

namespace Telretor.Application.Entities
{
    public class LegoSmall : Obstacle, IPoolable
    {
        public Color32[] colors;

        protected override void OnCreate()
        {
            base.OnCreate();

            GetComponent<Vertex>().SetColor(colors[UnityEngine.Random.Range(0, colors.Length)]);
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
