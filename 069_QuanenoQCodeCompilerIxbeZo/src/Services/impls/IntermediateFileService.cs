using System.Collections.Generic;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
	/// <summary>
	/// Collects the intermediate files of a build and deletes them on Clean.
	/// </summary>
	class IntermediateFileService : IIntermediateFileService
	{
		private readonly List<string> files = new List<string>();

		public IIntermediateFileService Add(params string[] files)
		{
			return Add((IEnumerable<string>)files);
		}

		public IIntermediateFileService Add(IEnumerable<string> files)
		{
			foreach (var file in files)
			{
				if (!string.IsNullOrEmpty(file) && !this.files.Contains(file))
				{
					this.files.Add(file);
				}
			}
			return this;
		}

		/// <summary>
		/// Files that are gone already are skipped; the list is empty afterwards.
		/// </summary>
		public void Clean()
		{
			foreach (var file in files)
			{
				Utility.SafeDeleteFile(file);
			}
			files.Clear();
		}
	}
}
