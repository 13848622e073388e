/*
 * Sets the scrolling-text cell size to 8x8 or 16x16.
 */
using System.ComponentModel;

namespace Quaneno.QCode.Core.Project
{
	/// <summary>
	/// Describes the ScrollingTextUnit enumeration.
	/// </summary>
    public enum ScrollingTextUnit {
        [Description("8x8")]
        U8x8 = 0,
        [Description("16x16")]
        U16x16 = 1,

        /// <summary>
        /// Pixel aliases U8x8 (0) and Panel aliases U16x16 (1).
        /// </summary>
        Pixel = U8x8,
        Panel = U16x16,
    }
}
