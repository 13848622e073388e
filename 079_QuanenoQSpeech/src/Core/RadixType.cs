/*
 * Two radix choices, decimal and hexadecimal, fixed at values 0 and 1.
 */
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    public enum RadixType
    {
        [Description("Dec")]
        Dec = 0,
        [Description("Hex")]
        Hex = 1,
    }
}
