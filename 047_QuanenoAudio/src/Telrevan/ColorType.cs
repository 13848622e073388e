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
	}
    #endregion
}
