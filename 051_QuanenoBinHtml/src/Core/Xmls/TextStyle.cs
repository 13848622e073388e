/*
 * Because this is a flags enum, Underline | Bold equals 3 and applies both styles together.
 */
using System;
namespace Quaneno.Bin.Html.Core.Xmls
{
    [Flags]
    enum TextStyle
    {
        None = 0,
        Underline = 1,
        Bold = 2
    }
}
