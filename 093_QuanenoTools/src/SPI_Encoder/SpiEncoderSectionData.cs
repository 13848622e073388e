/*
 * Holds the settings for one voice section in two shapes: SpiEncoderSectionData for code and
 * SpiEncoderSectionBase64Data for the 'voicefilepath' JSON. Only the file path differs between
 * them, because on the wire it is stored as UTF-8 bytes in base64. The enums, flags and QioSignal
 * are copied unchanged. The two conversion methods undo each other, so a section written by
 * SpiEncoder_VoiceEncoder_InvokeParameter and read back by the parser keeps every value.
 */
using System;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Tools.SPI_Encoder
{
	public class SpiEncoderSectionBase64Data
	{
		public string? FilePathTextBase64 { get; set; }
		public ChipFamily ChipFamily { get; set; }
		public VoiceEncodingFactor Factor { get; set; }
		public VoiceEncodingAlgorithm Algorithm { get; set; }
		public bool NoiseFilter { get; set; }
		public NoiseFilterEqOptimizerType Optimizer { get; set; }
		public VoiceEncodingBandwidth Bandwidth { get; set; }
		public int QioSignal { get; set; }
		public bool Loop { get; set; }
		public bool Mark { get; set; }

		/// <summary>
		/// A missing or malformed FilePathTextBase64 throws here. Other fields missing from the
		/// JSON keep their defaults, e.g. false for Loop and 0 for QioSignal.
		/// </summary>
		public SpiEncoderSectionData GetData()
		{
			return new SpiEncoderSectionData
			{
				FilePathText = Encoding.UTF8.GetString(Convert.FromBase64String(FilePathTextBase64!)),
				ChipFamily = this.ChipFamily,
				Factor = this.Factor,
				Algorithm = this.Algorithm,
				NoiseFilter = this.NoiseFilter,
				Optimizer = this.Optimizer,
				Bandwidth = this.Bandwidth,
				QioSignal = this.QioSignal,
				Loop = this.Loop,
				Mark = this.Mark
			};
		}
	}

	public class SpiEncoderSectionData
	{
		public string FilePathText { get; set; }
		public ChipFamily ChipFamily { get; set; }
		public VoiceEncodingFactor Factor { get; set; }
		public VoiceEncodingAlgorithm Algorithm { get; set; }
		public bool NoiseFilter { get; set; }
		public NoiseFilterEqOptimizerType Optimizer { get; set; }
		public VoiceEncodingBandwidth Bandwidth { get; set; }
		public int QioSignal { get; set; }
		public bool Loop { get; set; }
		public bool Mark { get; set; }

		/// <summary>
		/// FilePathText must be set before encoding, because a null path throws. For example, the
		/// path 'a' is the single byte 0x61 and becomes 'YQ=='.
		/// </summary>
		public SpiEncoderSectionBase64Data GetBase64Data()
		{
			return new SpiEncoderSectionBase64Data
			{
				FilePathTextBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(this.FilePathText)),
				ChipFamily = this.ChipFamily,
				Factor = this.Factor,
				Algorithm = this.Algorithm,
				NoiseFilter = this.NoiseFilter,
				Optimizer = this.Optimizer,
				Bandwidth = this.Bandwidth,
				QioSignal = this.QioSignal,
				Loop = this.Loop,
				Mark = this.Mark,
			};
		}
	}
}
