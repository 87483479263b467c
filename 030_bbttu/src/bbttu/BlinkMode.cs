/*
 * Three blink states; the default value 0 is None.
 */
namespace bbttu;

enum BlinkMode
{
    None = 0,

    Blinking = 1,

    Steady = 2
}
