/*
 * An abstract Element base for the track items that ItemGenerator pools, places and culls.
 */
namespace Telretor.Application.Entities
{
    public abstract class TableObject : Element
    {
        protected TableObject() : base()
        {
        }
    }
}
