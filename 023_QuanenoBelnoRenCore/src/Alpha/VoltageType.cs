/*
 * Supply voltages from 3.0 V to 5.0 V in rising order; the digits are tenths of a volt, so V45,
 * value 5, shows 4.5V.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Alpha
{
    internal enum VoltageType
    {
        [NameDisplay("3.0V")]
        V30, 
        [NameDisplay("3.3V")]
        V33, 
        [NameDisplay("3.6V")]
        V36,
        [NameDisplay("3.9V")]
        V39, 
        [NameDisplay("4.2V")]
        V42, 
        [NameDisplay("4.5V")]
        V45, 
        [NameDisplay("5.0V")]
        V50
    }
}
