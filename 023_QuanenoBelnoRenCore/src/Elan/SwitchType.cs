/*
 * On/off switch with Enable as value 0 and Disable as 1, the reverse of the Alpha SwitchType.
 */
using System.Windows.Forms;
using Quaneno.Tools;
using Quaneno.BelnoRen.Core;

namespace Quaneno.BelnoRen.Core.Elan
{
    internal enum SwitchType
    {
        [NameDisplay("Enable")]
        Enable,
        [NameDisplay("Disable")]
        Disable
    }
}
