/*
 * Combinable flags; values start at bit 1, so no member uses value 1.
 */
using System;

namespace Quaneno.Bin.Html.Xmls
{
    [Flags]
    enum TextStyle
    {
        None = 0,
        Underline = 1 << 1,
        Bold = 1 << 2,
        ColSpan2 = 1 << 3,
        VerticalAlgn_Bottom = 1 << 4,
    }
}
