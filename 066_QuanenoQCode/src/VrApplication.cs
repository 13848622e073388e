/*
 * Three application kinds, numbered 0 to 2, each with text.
 */
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
	enum VrApplication
	{
		[QcText("Normal")] NORMAL = 0,
		[QcText("Voice_Tag")] VOICE_TAG,
		[QcText("Password")] PASSWORD,
	}
}
