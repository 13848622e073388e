/*
 * Minimal reader that only reads the file header info, plus the other info when that header's tool
 * name equals a fixed literal. Frequency is 0, and option analysis and information initialization
 * do nothing.
 */
namespace Quaneno.Bin.Core
{
	/// <summary>
	/// Tools.BinFile不知道底層，用此型態為base class，繞過creator的限制。
	/// </summary>
	internal class BaseBinFileReader : BinFileReader
	{
		internal BaseBinFileReader(string filePath) : base(filePath)
		{
		}

		internal BaseBinFileReader(System.IO.Stream stream, bool releaseStream = true) : base(stream, releaseStream)
		{
		}

		protected override double Frequency => 0;

		protected override void Init()
		{
			ReadBinFileInfo();
			if (IsPastLimitBinFile)
			{
				ReadBinFileOtherInfo();
			}
		}

		protected override void InitializationInformation()
		{
		}

		protected override void AnalysisAllOption()
		{
		}

		internal bool IsPastLimitBinFile => Info != null && Info.ToolName == "OTP_Writing-Times";
	}
}
