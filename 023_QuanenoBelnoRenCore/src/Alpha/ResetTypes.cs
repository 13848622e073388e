/*
 * Choices for the Reset item: the Reset entry itself or the pin names PA5 and PB3.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Alpha
{
	internal enum  ResetTypes
    {
        [NameDisplay("Reset")]
        Reset, 
        [NameDisplay("PA5")]
        PA5,
        [NameDisplay("PB3")]
        PB3
    }
}
