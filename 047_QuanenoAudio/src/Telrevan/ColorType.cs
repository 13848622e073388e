#region using
using System.ComponentModel;
#endregion

namespace Quaneno.Audio.Telrevan
{
    #region ColorType
	/// <summary>
	/// 色相方向
	/// </summary>
	public enum ColorType : int
	{
		/// <summary>
		/// The declaration order fixes the values, from RGB = 0 to BGR = 5.
		/// </summary>
		[Description("R->G->B")]
		RGB = 0,

		[Description("R->B->G")]
		RBG,

		[Description("G->R->B")]
		GRB,

		[Description("G->B->R")]
		GBR,

		[Description("B->R->G")]
		BRG,

		[Description("B->G->R")]
		BGR,

		/// <summary>
		/// The orders under the names of the swatch converter, A to C1 giving the same colour
		/// orders as RGB to BGR. They are members of their own, as the colour-type button steps
		/// through every member in turn.
		/// </summary>
		[Description("R->G->B")]
		A,

		[Description("R->B->G")]
		A1,

		[Description("G->R->B")]
		B,

		[Description("G->B->R")]
		B1,

		[Description("B->R->G")]
		C,

		[Description("B->G->R")]
		C1,

		/// <summary>
		/// The colours as they are, with no reordering.
		/// </summary>
		[Description("Original")]
		Original,

		/// <summary>
		/// Colours taken from the HSL wheel.
		/// </summary>
		[Description("HSL")]
		HSL,
	}
    #endregion
}
