/*
 * Rendering options: a wpmgc palette and a settable flag for highlighting all blinking types.
 */
namespace bbttu;

interface IRenderingOptions
{
    wpmgc Palette { get; }

    bool HighlightAllBlinkingTypes { get; set; }
}
