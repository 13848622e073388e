/*
 * Internal RC or external-R frequency choices in rising order, with Null, shown as dashes, last.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Alpha
{
    internal enum IrcExtrTypes
    {
        [NameDisplay("32K Hz")]
        K32, 
        [NameDisplay("455K Hz")]
        K455, 
        [NameDisplay("1M Hz")]
        M1, 
        [NameDisplay("2M Hz")]
        M2, 
        /// <summary>
        /// K3580 counts in kHz: 3580 kHz is the 3.58 MHz shown.
        /// </summary>
        [NameDisplay("3.58M Hz")]
        K3580,
        [NameDisplay("4M Hz")]
        M4, 
        [NameDisplay("8M Hz")]
        M8,
        [NameDisplay("16M Hz")]
        M16, 
        [NameDisplay("20M Hz")]
        M20,
        [NameDisplay("-----")]
        Null
    }
}
