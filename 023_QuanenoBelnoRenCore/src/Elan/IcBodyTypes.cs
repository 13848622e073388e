/*
 * Chip bodies of the Elan family labelled by NameDisplay; EM78P156N_1ST and EM78P156N_2ND share
 * the same NameDisplay and Description text, so only the enum value tells them apart.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Elan
{
	internal enum IcBodyTypes
	{
		[NameDisplay("EM78P447S")]
		EM78P447S,
		[NameDisplay("EM78P447N")]
		EM78P447N,
		[NameDisplay("EM78P156K")]
		EM78P156K,
		[NameDisplay("EM78P153K")]
		EM78P153K,
		[NameDisplay("EM78P153S")]
		EM78P153S,
		[NameDisplay("EM78P153B")]
		EM78P153B,
		[NameDisplay("EM78P156E")]
		EM78P156E,
		[NameDisplay("EM78156E")]
		EM78156E,
		[NameDisplay("EM78P156EL")]
		EM78P156EL,
		[NameDisplay("EM78156EL")]
		EM78156EL,
		[NameDisplay("EM78P156N")]
		[Description("EM78P156N")]
		EM78P156N_1ST,
		[NameDisplay("EM78P156N")]
		[Description("EM78P156N")]
		EM78P156N_2ND,
		[NameDisplay("EM78P153A")]
		EM78P153A,
		[NameDisplay("EM78P153")]
		EM78P153,
		[NameDisplay("EM78P173N")]
		EM78P173N,
		/// <summary>
		/// UNKNOWN has no attributes; ConfigTypes uses it in the NameDisplay lists of Sut0 to Osc3,
		/// Rcm0 and Rcm1.
		/// </summary>
		UNKNOWN,
	}
}
