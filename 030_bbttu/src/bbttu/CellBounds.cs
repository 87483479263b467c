/*
 * Mutable value type of four int edges. Assigning it copies all four, so edits to a copy leave the
 * source unchanged.
 */
namespace bbttu;

struct CellBounds
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
}
