/*
 * I2C roles and bus speeds. Members with QcText carry text, and members without it carry none.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler
{
	internal enum I2cMode
	{
		/// <summary>
		/// UNKNOWN is 0, so an unassigned I2cMode field reads as UNKNOWN.
		/// </summary>
		UNKNOWN = 0,

		[QcText("Disable")]
		DISABLE = 1,

		[QcText("Master")]
		MASTER = 2,

		[QcText("Slave")]
		SLAVE = 3,
		// Names the chip compilers (068-072) and the editor (076) use.
		NONE = DISABLE,
		PHC_I2CMASTER = 5,
		PHC_SMBus = 6,
		PHC_SOFT = 7,
		SlaveWithMaster = 8,
		SlaveWithoutMaster = 9,
		SUPERIO = 10,
		USE_NOT_SET = 11,
		/// <summary>
		/// I2CM and I2CS share the values and texts of MASTER (2) and SLAVE (3), so they are
		/// indistinguishable at run time.
		/// </summary>
		[QcText("Master")] I2CM = MASTER,
		[QcText("Slave")] I2CS = SLAVE,
	}

	internal enum I2cSpeed
	{
		[QcText("Standard")]
		STANDARD = 0,

		[QcText("Fast")]
		FAST = 1,

		[QcText("Fast_Plus")]
		FAST_PLUS = 2,
	}
}
