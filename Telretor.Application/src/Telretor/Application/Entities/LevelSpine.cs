/*
 * Pooled entity that also destroys its GameObject whenever the entity itself is destroyed.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class LevelSpine : Entity, IPoolable
    {
        public LevelSpine() {}

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Destroy(gameObject);
        }
    }
}
