/*
 * Chip bodies of the Feeling family labelled by NameDisplay; members with _1ST, _2ND or _3RD
 * suffixes share one display text, so only the enum value tells them apart. Members take values 0
 * upward in declared order.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Feeling
{
	internal enum IcBodyTypes
	{
		[NameDisplay("FM8PE54")]
		FM8PE54,
		[NameDisplay("FM8PE55")]
		FM8PE55,
		[NameDisplay("FM8PE53")]
		FM8PE53,
		[NameDisplay("FM8PE56")]
		FM8PE56,
		[NameDisplay("FM8PE57")]
		FM8PE57,
		[NameDisplay("FM8PB53B")]
		FM8PB53B_1ST,
		[NameDisplay("FM8PB53B")]
		FM8PB53B_2ND,
		[NameDisplay("FM8PB53B")]
		FM8PB53B_3RD,
		[NameDisplay("FM8PE53B")]
		FM8PE53B,
		[NameDisplay("FM8PE53M")]
		FM8PE53M,
		[NameDisplay("FM8PS53")]
		FM8PS53,
		[NameDisplay("AT8PB53B")]
		AT8PB53B,
		[NameDisplay("AT8PB56B")]
		AT8PB56B_1ST,
		[NameDisplay("AT8PB56B")]
		AT8PB56B_2ND,
		[NameDisplay("FM8PB56B")]
		FM8PB56B_1ST,
		[NameDisplay("FM8PB56B")]
		FM8PB56B_2ND,
		[NameDisplay("FM8P73B")]
		FM8P73B,
		[NameDisplay("AT8PE53M")]
		AT8PE53M,
		[NameDisplay("FM8P513CM")]
		FM8P513CM,
		[NameDisplay("AT8P513CM")]
		AT8P513CM,
		[NameDisplay("AT8PE513M")]
		AT8PE513M,
		[NameDisplay("AT8PE56M")]
		AT8PE56M,
		[NameDisplay("FM8PE56M")]
		FM8PE56M,
		[NameDisplay("FM8PE513M")]
		FM8PE513M,
		/// <summary>
		/// UNKNOWN, last at value 24, has no NameDisplay.
		/// </summary>
		UNKNOWN
	}
}
