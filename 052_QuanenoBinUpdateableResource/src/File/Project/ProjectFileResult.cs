using Quaneno.Bin.UpdateableResource.Enum;

namespace Quaneno.Bin.UpdateableResource.File.Project
{
	/// <summary>
	/// Results of processing project file.
	/// </summary>
	public class ProjectFileResult : IFileResult
	{
		/// <summary>
		/// Processing result of project file.
		/// </summary>
		public ResultType ResultType { get; set; }
		/// <summary>
		/// Message from project file processing.
		/// </summary>
		public string Message { get; set; }
		/// <summary>
		/// Project file information processed.
		/// </summary>
		public IFileInfo FileInfo { get; set; }
	}
}
