/*
 * Converts the input and output paths of a 'setfile' message between plain strings and UTF-8
 * base64 strings. Both paths are required in each direction: a null or invalid base64 value in
 * GetData, or a null path in GetBase64Data, throws.
 */
using System;
using System.Text;

namespace Quaneno.Tools.SPI_Encoder
{
	internal class SpiEncoderSetFileBase64Data
	{
		public string? InputFilePathTextBase64 { get; set; }
		public string? OutputFilePathTextBase64 { get; set; }

		public SpiEncoderSetFileData GetData()
		{
			return new SpiEncoderSetFileData
			{
				InputFilePath = Encoding.UTF8.GetString(Convert.FromBase64String(InputFilePathTextBase64!)),
				OutputFilePath = Encoding.UTF8.GetString(Convert.FromBase64String(OutputFilePathTextBase64!))
			};
		}
	}

	internal class SpiEncoderSetFileData
	{
		public string InputFilePath { get; set; }
		public string OutputFilePath { get; set; }

		public SpiEncoderSetFileBase64Data GetBase64Data()
		{
			return new SpiEncoderSetFileBase64Data
			{
				InputFilePathTextBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(this.InputFilePath)),
				OutputFilePathTextBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(this.OutputFilePath)),
			};
		}
	}
}
