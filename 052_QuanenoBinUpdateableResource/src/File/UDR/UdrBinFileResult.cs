/*
 * Carries a file read's outcome: result type, message and, when the read succeeds, the file info
 * that was read.
 */
using Quaneno.Bin.UpdateableResource.File;
using Quaneno.Bin.UpdateableResource.Utils;

namespace Quaneno.Bin.UpdateableResource.File.UDR
{
	public class UdrBinFileResult : IFileResult
	{
		public Enum.ResultType ResultType { get; set; }
		public string Message { get; set; }
		public IFileInfo? FileInfo { get; set; }
	}
}
