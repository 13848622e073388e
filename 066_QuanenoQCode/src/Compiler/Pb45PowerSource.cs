using System.Linq;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
	#region Pb45PowerSource

	/// <summary>
	/// Represents Power Source of PB45 designated by PB45 Power Source command.
	/// </summary>
	enum Pb45PowerSource
	{
		/// <summary>
		/// Power comes from VDD pin or from VDD fuse.  This setting conflict to SPI0PWR setting
		/// of [CONFIG] section.  Refer to ROM user's manual about VDD pin or VDD fuse.
		/// (The value of this enum corresponds to the parameter of PB45 Power Source command.
		/// Don't change the value.)
		/// </summary>
		[QcText("VDD")]
		VDD = 0,
		/// <summary>
		/// Power comes from SPI0_VDD fuse setting in OTP.  On power-up, contents of fuse are
		/// copied to registers.  Refer to ROM user's manual about SPI0_VDD fuse.
		/// (The value of this enum corresponds to the parameter of PB45 Power Source command.
		/// Don't change the value.)
		/// </summary>
		[QcText("SPI0_VDD")]
		SPI0_VDD = 1
	}

	#endregion
}
