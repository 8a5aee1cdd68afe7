namespace Telretor.Entities
{
    /// <summary>
    /// Marks a Node type whose prefab under Resources/Prefabs gets a pool.
    /// </summary>
    public interface IPoolable
    {
    }
}
