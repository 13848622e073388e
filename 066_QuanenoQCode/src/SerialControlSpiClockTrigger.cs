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
		// Names the chip compilers (068-072) and the editor (076) use.
		FALLING,
		Rise,
		spiRisingEdge,
		Falling = FALLING,
	}
}
