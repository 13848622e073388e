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
	}
}
