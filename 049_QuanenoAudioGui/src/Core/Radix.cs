/*
 * Two number bases, decimal and hexadecimal, each with a short label.
 */
using System.ComponentModel;

namespace Quaneno.Audio.Gui.Core
{
    public enum Radix
    {
        [Description("Dec")]
        Dec,
        [Description("Hex")]
        Hex,
    }
}
