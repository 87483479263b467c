/*
 * Draws a character at a position with selection, scheme and colors; SetClip takes a
 * System.Drawing Rectangle.
 */
using System.Drawing;

namespace bbttu;

interface ICellRenderer
{
    void SetClip(Rectangle clipRectangle);
    void DrawCharacter(char character, int left, int top, wpmmo selectionMode, uauru colorScheme, oowhm foreground, oowhm background);
}
