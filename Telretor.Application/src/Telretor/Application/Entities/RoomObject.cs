/*
 * An abstract Element base for room pieces such as Ground, Floor, Table and bridges.
 */
namespace Telretor.Application.Entities
{
    public abstract class RoomObject : Element
    {
        protected RoomObject() : base()
        {
        }
    }
}
