/*
 * Lists room furniture kinds in declaration order, CHAIR being 0.
 */
namespace Telretor.Application.Entities
{
    public enum RoomItems
    {
        CHAIR, LAMP, SHELF_1, SHELF_2, SHELF_3, SHELF_4, SHELF_5
    }
}
