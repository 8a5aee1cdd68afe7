/*
 * Enumerates item kinds; ordinals follow declaration order, COIN being 0.
 */
namespace Telretor.Application.Entities
{
    public enum ItemType { COIN, COLA, CUP, LEGO_BIG, LEGO_SMALL, PENCIL, DICE, RULER }
}
