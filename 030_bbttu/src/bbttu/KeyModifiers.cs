/*
 * Modifier bits 1, 2 and 4; ShiftAlt is 6 and ControlShiftAlt is 7, but Control | Alt, which is 5,
 * has no name.
 */
namespace bbttu;

enum KeyModifiers
{
    None = 0,

    Control = 1,

    Shift = 2,

    Alt = 4,

    ShiftAlt = Shift | Alt,

    ControlShiftAlt = Control | Alt | Shift
}
