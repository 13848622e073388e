/*
 * Low-voltage reset thresholds, Disable at value 0 and then rising voltages; the digits are tenths
 * of a volt, so V26 is 2.6 V.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Alpha
{
	internal enum  LowVoltageResetTypes
    {
        [NameDisplay("Disable")]
        Disable,
        [NameDisplay("2.0V")]
        V20,
        [NameDisplay("2.2V")]
        V22,
        [NameDisplay("2.6V")]
        V26,
        [NameDisplay("2.8V")]
        V28,
        [NameDisplay("3.2V")]
        V32,
        [NameDisplay("3.6V")]
        V36,
        [NameDisplay("4.3V")]
        V43
    }
}
