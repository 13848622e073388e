/*
 * Oscillator kinds for Elan chips, each shown by its own name, valued ERC 0 through XT 5.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Elan
{
    internal enum OscillatorType
    {
        [NameDisplay("ERC")]
        ERC,
        [NameDisplay("IRC")]
        IRC,
        [NameDisplay("LXT")]
        LXT, 
        [NameDisplay("HXT")]
        HXT, 
        [NameDisplay("XTAL")]
        XTAL,
        [NameDisplay("XT")]
        XT
    }
}
