using System;

namespace Quaneno.QCode.Compiler
{
	/// <summary>
	/// Flags: the combined members are bitwise unions, so ChannelOrNumber is 3 and AllowFloating is
	/// 5.
	/// </summary>
	[Flags]
	internal enum ExpressionStyle
	{
		Number = 1,
		Channel = 2,
		Floating = 4,
		ChannelOrNumber = Number + Channel,
		AllowFloating = Number + Floating,
		// Names the chip compilers (068-072) and the editor (076) use.
		FIELD16 = 8,
		FIELD8 = 16,
		Music = 32,
		Both = ChannelOrNumber,
	}
}
