/*
 * Holds what an RCS file records: the identity of the bin file it was made for and its
 * rolling-code settings. The Valid flag is cleared by RcsFileManager.Read when the stored start
 * and current values differ.
 */
using Quaneno.Bin.Core;

namespace Quaneno.QWriter.Core
{
	public class RcsFileInfo
	{
		public bool Valid { get; }

		public BinFileInfo BinFileInfo { get; }

		public ConfigRollingCode NY8RollingCodeConfig { get; }

		public RcsFileInfo(BinFileInfo binFileInfo, ConfigRollingCode rollingCodeConfig, bool valid)
		{
			Valid = valid;
			BinFileInfo = binFileInfo;
			NY8RollingCodeConfig = rollingCodeConfig;
		}
	}

	public class BinFileInfo
	{
		public string FileName { get; }

		public string Family { get; }

		public string CodeChecksum { get; }

		public string FileChecksum { get; }

		public string Client { get; }

		/// <summary>
		/// When read from a file without that attribute, client is an empty string, not null.
		/// </summary>
		public BinFileInfo(string filename, string family, string codeChecksum, string fileChecksum,string client)
		{
			FileName = filename;
			Family = family;
			CodeChecksum = codeChecksum;
			FileChecksum = fileChecksum;
			Client = client;
		}
	}
}
