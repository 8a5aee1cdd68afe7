using UnityEngine;

using Telretor.Entities;

namespace Telretor.Containers
{
    /// <summary>
    /// A set of sprites for the Node on the same object; the index picks one of them.
    /// </summary>
    public class ContainerSprite : MonoBehaviour
    {
        public Sprite[] sprites;

        public void Set(int index)
        {
            this.GetComponent<Node>().SetSprite(this.sprites[index]);
        }

        public void Random()
        {
            this.Set(UnityEngine.Random.Range(0, this.sprites.Length));
        }
    }
}
