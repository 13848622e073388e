/*
 * Converts a step record between its plain form and the 'step' JSON form, base64-encoding only the
 * file path and copying SectenceIndex and Mute unchanged. GetData throws when FilePathTextBase64
 * is missing or is not valid base64, and GetBase64Data throws when FilePathText is null.
 */
using System;
using System.Text;

namespace Quaneno.Tools.SPI_Encoder
{
	public class SpiEncoderStepBase64Data
	{
		public string? FilePathTextBase64 { get; set; }
		public int SectenceIndex { get; set; }
		public int Mute { get; set; }

		public SpiEncoderStepData GetData()
		{
			return new SpiEncoderStepData
			{
				FilePathText = Encoding.UTF8.GetString(Convert.FromBase64String(FilePathTextBase64!)),
				Mute = this.Mute,
				SectenceIndex = this.SectenceIndex
			};
		}
	}

	public class SpiEncoderStepData
	{
		public string FilePathText { get; set; }
		public int SectenceIndex { get; set; }
		public int Mute { get; set; }

		public SpiEncoderStepBase64Data GetBase64Data()
		{
			return new SpiEncoderStepBase64Data
			{
				FilePathTextBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(this.FilePathText)),
				Mute = this.Mute,
				SectenceIndex = this.SectenceIndex
			};
		}
	}
}
