/*
 * Holds a process-wide switch and a file-name pattern for dumping each syntax-transform step.
 */
namespace Quaneno.QCode.Compiler
{
	internal static class GlobalDebugSetting
	{
		public static bool SyntaxTransformDumpEachStep;
		/// <summary>
		/// D03 pads an integer step number to three digits, so step 7 gives convert-007.log.
		/// </summary>
		public const string SyntaxTransformDumpFileName = "convert-{0:D03}.log";
	}
}
