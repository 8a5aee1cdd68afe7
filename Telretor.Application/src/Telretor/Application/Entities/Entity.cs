namespace Telretor.Application.Entities
{
    /// <summary>
    /// Base entity class
    /// </summary>
    public class Entity : Node
    {

    }
}
