/*
 * Two-state switch for Alpha items, with Disable as value 0 and Enable as 1.
 */
using System.Windows.Forms;
using Quaneno.Tools;
using Quaneno.BelnoRen.Core;

namespace Quaneno.BelnoRen.Core.Alpha
{
	internal enum SwitchType
    {
        [NameDisplay("Disable")]
        Disable,
        [NameDisplay("Enable")]
        Enable
	};
}
