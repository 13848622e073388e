using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	enum SerialControlSpiClockTrigger
	{
		UNKNOWN = -1,

		[QcText ("high")]
		HIGH_TRIGGER = 0,

		[QcText ("low")]
		LOW_TRIGGER,
	}
}
