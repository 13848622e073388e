/*
 * Whether the instruction clock is output: ICWBO, value 0, outputs it; ICWBNO does not.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Feeling
{
	internal enum CoutTypes
	{
		[NameDisplay("Instruction Clock will be Output")]
		ICWBO,
		[NameDisplay("Instruction Clock will be not Output")]
		ICWBNO
	}
}
