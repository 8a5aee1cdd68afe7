namespace Telretor
{
    /// <summary>
    /// Extended class for Node.
    /// It's allow to read and write the node's slot in its pool.
    /// </summary>
    public static class Node_Pool
    {
        public static int GetPoolIndex(this Node node)
        {
            return node.poolIndex;
        }

        public static void SetPoolIndex(this Node node, int index)
        {
            node.poolIndex = index;
        }
    }
}
