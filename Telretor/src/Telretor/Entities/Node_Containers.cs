using System;
using UnityEngine;
using Telretor.Containers;

namespace Telretor.Entities
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to manipulate with containers-component.
    /// </summary>
    public static class Node_Containers
    {
        /// <summary>
        /// Both helpers need a ContainerSprite component on the same object. The meaning of the
        /// index is defined there.
        /// </summary>
        public static void SetSpriteContainerIndex(this Node node, int index)
        {
            node.GetComponent<ContainerSprite>().Set(index);
        }

        public static void SetRandomSpriteContainerIndex(this Node node)
        {
            node.GetComponent<ContainerSprite>().Random();
        }
    }
}
