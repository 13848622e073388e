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
	}
    #endregion
}
