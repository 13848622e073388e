/*
 * Holds one file's assembly progress: line position, total lines, and error and warning counts.
 */
namespace Quaneno.Assembly.UI.Core
{
	class AssembleProgress
	{
		public string Filename { get; set; }
		public string IcBody { get; set; }
		public int TotalLine { get; set; }
		public int LineNumber { get; set; }
		public int ErrorCount { get; set; }
		public int WarningCount { get; set; }
	}
}
