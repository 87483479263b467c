using System;

namespace bbttu;

[Flags]
enum TextHighlight
{
    /// <summary>Cell does not have any special text formatting.</summary>
    None = 0,

    Light = 1,

    Italic = 2,

    Underline = 4,

    /// <summary>
    /// All is 7, the three styles together.
    /// </summary>
    All = Light | Italic | Underline
}
