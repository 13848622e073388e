/*
 * Chip bodies of the Alpha family, each shown by its own name, and used as the chip lists in the
 * other Alpha enums' attributes.
 */
using System.Windows.Forms;
using Quaneno.BelnoRen.Core;
using Quaneno.Tools;

namespace Quaneno.BelnoRen.Core.Alpha
{
    internal enum IcBodyTypes
	{
        [NameDisplay("AM8EC704X")]
		AM8EC704X,
        [NameDisplay("AM8EC711X")]
        AM8EC711X,
        [NameDisplay("AM8EB150X")]
		AM8EB150X,
        [NameDisplay("AM8EB151X")]
		AM8EB151X,
        [NameDisplay("AM8EB153X")]
		AM8EB153X,
        [NameDisplay("AM8EB156X")]
		AM8EB156X,
        [NameDisplay("AM8EB157X")]
		AM8EB157X,
		/// <summary>
		/// UNKNOWN alone has no NameDisplay.
		/// </summary>
		UNKNOWN
	}
}
