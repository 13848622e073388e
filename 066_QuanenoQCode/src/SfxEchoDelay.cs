/*
 * Echo delay choices, each carrying text. The numbers 0 to 3 follow declaration order, not delay
 * length.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	enum SfxEchoDelay
	{
		[QcText("short")] SHORT = 0,

		[QcText("long")] LONG,

		[QcText("middle")] MIDDLE,

		// 是從0x0f，直接指定地址值
		[QcText("userdefine")] USER_DEFINE,
	}
}
