/*
 * Holds the output directory path and the list of exported file names. AsmFileNames filters that
 * list down to the .dat files.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Quaneno.MIDIConverter
{
	public class Md3FileConverterExport
	{
		readonly List<string> fileNames = new List<string>();

		private string _outputM7XDirectoryPath = string.Empty;

		public string OutputM7XDirectoryPath
		{
			get { return _outputM7XDirectoryPath; }
			set { _outputM7XDirectoryPath = value; }
		}

		internal Md3FileConverterExport()
		{

		}
		public List<string> FileNames
		{
			get
			{
				return fileNames;
			}
		}



		public ReadOnlyCollection<string> AsmFileNames
		{
			get
			{
				// A new list is built on each read, so the returned collection is a snapshot and
				// does not track later additions to FileNames.
				List<string> fileNameList = new List<string>();
				foreach (string fileName in fileNames)
				{
					// The extension check ignores case: "OUT.DAT" is included, while "a.dat.bak"
					// is not because its extension is ".bak".
					if (string.Compare(Path.GetExtension(fileName), ".dat", true) == 0)
					{
						fileNameList.Add(fileName);
					}
				}
				return fileNameList.AsReadOnly();
			}
		}

	}
}
