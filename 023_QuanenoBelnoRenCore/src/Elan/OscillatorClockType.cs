/*
 * Oscillator frequencies in rising order, from 1 MHz at value 0 to 16 MHz at value 3.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Elan
{
    internal enum OscillatorClockType
    {
        [NameDisplay("1M Hz")]
        Hz_1M,
        [NameDisplay("4M Hz")]
        Hz_4M,
        [NameDisplay("8M Hz")]
        Hz_8M,
        [NameDisplay ("16M Hz")]
        Hz_16M
    }
}
