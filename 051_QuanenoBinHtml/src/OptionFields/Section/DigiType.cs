/*
 * Chooses whether a section number is shown as decimal or hex.
 */
using System;

namespace Quaneno.Bin.Html.OptionFields.Section
{
    enum DigiType
    {
        Decimal,
        Hex,
    }
}
