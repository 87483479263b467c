/*
 * Exposes a read-only integer width and height.
 */
namespace bbttu;

interface ISizeProvider
{
    int Width { get; }

    int Height { get; }

}
