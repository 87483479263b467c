/*
 * Reports the size of one character as a floating-point SizeF.
 */
using System.Drawing;

namespace bbttu;

interface ICharacterMeasurer
{
    SizeF GetCharacterSize();
}
