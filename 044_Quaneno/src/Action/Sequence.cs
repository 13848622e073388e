/*
 * Sequence choices with display text. InOrder shares Normal's value and OddEvenAlternating shares
 * Reverse's, so each pair compares equal.
 */
using System.ComponentModel;

namespace Quaneno.Action
{
    public enum Sequence
    {
        [Description("Normal")]
        Normal,
        [Description("Reverse")]
        Reverse,
        [Description("In Order")]
        InOrder = Normal,
        [Description("Odd-Even Alternating")]
        OddEvenAlternating = Reverse
    }
}
