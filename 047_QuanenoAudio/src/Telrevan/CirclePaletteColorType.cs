#region using
using System.ComponentModel;
#endregion

namespace Quaneno.Audio.Telrevan
{
    #region CirclePaletteColorType
	/// <summary>
	/// 円形パレットパターン
	/// </summary>
	public enum CirclePaletteColorType : int
	{
		/// <summary>
		/// 初期値
		/// </summary>
		[Description("Type 1")]
		Type1 = 0,

		/// <summary>
		/// 60度のフェーズから3方向グラデーション
		/// </summary>
		[Description("Type 2")]
		Type2,

		/// <summary>
		/// The implicit values are Type1 = 0, Type2 = 1 and Type3 = 2.
		/// </summary>
		[Description("Type 3")]
		Type3,

		/// <summary>
		/// Other names the tools use: the initial palette (RGB, Color) is Type1, and the bell
		/// mode, whose value also depends on the distance from the centre, is Type3.
		/// </summary>
		[Description("Type 1")]
		RGB = Type1,

		[Description("Type 1")]
		Color = Type1,

		[Description("Type 3")]
		BellMode = Type3,
	}
    #endregion
}
