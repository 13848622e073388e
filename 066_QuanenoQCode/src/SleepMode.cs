using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	enum SleepMode
	{
		UNKNOWN = 0,

		[QcText("all_off")]
		HALT = 1,

		[QcText("rtc_only")]
		STANDBY,

		[QcText("touch")]
		TOUCH,
		// Names the chip compilers (068-072) and the editor (076) use.
		All,
		Every,
		IDLE,
		SENTry,
		STOP,
		Timer,
	}
}
