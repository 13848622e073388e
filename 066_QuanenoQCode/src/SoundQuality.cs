/*
 * Two quality levels with text. UNKNOWN (2) has no text.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	enum SoundQuality
	{
		[QcText("high")]	HIGH = 0,
		[QcText("low")]	LOW = 1,
		UNKNOWN = 2,
	}
}
