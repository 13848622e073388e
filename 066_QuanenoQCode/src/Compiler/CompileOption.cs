using System;

namespace Quaneno.QCode.Compiler
{
	/// <summary>
	/// Flags enum: each option is its own bit, so combine them with bitwise OR; for example
	/// ENCODE_VOICE | CLEANUP_FILES gives 5.
	/// </summary>
	[Flags]
	public enum CompileOption
	{
		ENCODE_VOICE = 1,
		GENERATE_KERNEL = 2,
		CLEANUP_FILES = 4,
		DEBUGMODE = 8,
		USE_CURRENT_DIRECTORY = 16,
		CHECK_LVR_CLOCK = 32, // 過低電壓檢查器，時鐘是否被設「太大」
		/// <summary>
		/// These bits stay reserved so that saved option values keep their meaning.
		/// </summary>
		[Obsolete("it is a deprecated and ignored option which will be remove at 2020/8/31")]
		UNUSED_ANTLR_PARSER = 64,
		RELEASE_BUILD  = 128,
		[Obsolete("it is a deprecated and ignored option which will be remove at  2021/2/31")]
		UNUSED_YACC_PARSER = 256
	}
}
