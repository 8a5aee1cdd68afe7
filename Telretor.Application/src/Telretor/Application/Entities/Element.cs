/*
 * An empty Entity subclass; room objects, table objects, points and lines derive from it.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
    public class Element : Entity
    {

    }
}
