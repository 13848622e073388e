/*
 * Bit flags that control a compile run, combined with |. For example, ENCODE_VOICE | CLEANUP_FILES
 * is 5. Each member from 1 through 67108864 holds its own power of two, from 2^0 to 2^26. The
 * members after those reuse existing bits under other names.
 */
using System;

namespace Quaneno.QCode.Compiler
{
	/// <summary>
	/// Because of [Flags], a value such as 5 formats as "ENCODE_VOICE, CLEANUP_FILES" rather than
	/// as a bare number.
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
		[Obsolete("it is a deprecated and ignored option which will be remove at 2020/8/31")]
		UNUSED_ANTLR_PARSER = 64,
		RELEASE_BUILD  = 128,
		[Obsolete("it is a deprecated and ignored option which will be remove at  2021/2/31")]
		UNUSED_YACC_PARSER = 256,
		// Names the chip compilers (068-072) and the editor (076) use.
		BuiltinKernel = 512,
		Default = 1024,
		DisableCodeGeneration = 2048,
		ExtractResources = 4096,
		FolderMode = 8192,
		Freeware = 16384,
		GarbageCollection = 32768,
		GarbageMode = 65536,
		GEN_ASM = 131072,
		GENERATE_RESOURCES = 262144,
		GenerateIntermdiateFile = 524288,
		GenerateResource = 1048576,
		GenerateRessource = 2097152,
		OUTPUT_RESOURCES = 4194304,
		PhysicalModel = 8388608,
		ResourceModel = 16777216,
		USE_QC_FILE_DIRECTORY = 33554432,
		UseBuitinKernel = 67108864,
		/// <summary>
		/// These are aliases. Parsing any of them yields 4, 8 or 2, and formatting one of those
		/// values may print any of the names that share it.
		/// </summary>
		CLEAN_FILES = CLEANUP_FILES,
		CLEANFILE = CLEANUP_FILES,
		CleanTempFiles = CLEANUP_FILES,
		CLEANUP_INTERMEDIATE = CLEANUP_FILES,
		DEBUG = DEBUGMODE,
		DEBUG_MODE = DEBUGMODE,
		DebugMode = DEBUGMODE,
		DeleteTempFile = CLEANUP_FILES,
		KERNEL = GENERATE_KERNEL,
		/// <summary>
		/// HasFlag(None) is true for every value, so test for an empty set with == None.
		/// </summary>
		None = 0,
	}
}
