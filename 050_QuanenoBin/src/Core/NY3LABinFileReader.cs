/*
 * Reads an NY3LA bin file. When an "xqsi" chunk exists, it builds the NY3LA view and converts that
 * chunk's header into it. The option step rejects files below version 3.10 that carry a flagged
 * setting byte. It then publishes ROM sizes and fixed capacity limits before setting the
 * power-on-play and pin sentences.
 */
using System.IO;
using Quaneno.Bin.Core;
using Quaneno.Bin.Map;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
	internal class NY3LABinFileReader : absNY3PBBinFileReader
	{
		internal NY3LABinFileReader(string fileName) : base(fileName)
		{
		}

		internal NY3LABinFileReader(Stream stream, bool releaseStream) : base(stream, releaseStream)
		{
		}

		/// <summary>
		/// Recomputed from byte 8470 of EvData on each access.
		/// </summary>
		protected override double Frequency => new NY3LABodyConstants().CalculateFrequency(this.EvData);

		protected override void InitializationInformation()
		{
			// Without an "xqsi" chunk nothing is read, and BinFile is not assigned here.
			if (Chunks.TryGetChunk("xqsi", out var quanenoRiffNY3LAHeaderChunk))
			{
				if (!quanenoRiffNY3LAHeaderChunk.EndChunk)
					base.ReadChunk(quanenoRiffNY3LAHeaderChunk);

				BinFile = new NY3LAViewBinFile(this);
				// The ?. skips Convert when GetObject gives null.
				this.GetObject<NY3BaseViewBinFile>(BinFile)?.Convert(new QuanenoRiffNY3LABinFileInfo(BinaryReader, quanenoRiffNY3LAHeaderChunk, BinFileInfo.ChipSeries));
			}
		}

		protected override void SpecialOptionSetting()
		{
			base.SpecialOptionSetting();

			// For versions before 3.10, any of the five bytes 0x2109 to 0x210D whose low five bits
			// equal 0x11 marks the file as too old.
			if (((ProductVersion)Info.Version).CompareTo(3, 10) < 0)
			{
				for (int i = 0x2109; i <= 0x210D; i++)
				{
					if ((this.EvData[i] & 0x1f) == 0x11)
					{
						throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
					}
				}
			}

			this.BaseViewBinFile.Option.Add(OptionItem.TotalRom, this.EvData.Length, this.EvData.Length, "0x{0:X}");
			this.BaseViewBinFile.Option.Add(OptionItem.RecommendedIC, this.QSpeechBinFile.QSpeechBinFileInfo.RecommendedIC);
			this.BaseViewBinFile.Option.Add(OptionItem.UsedRom, this.QSpeechBinFile.QSpeechBinFileInfo.UsedRom, this.QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
			this.BaseViewBinFile.Option.Add(OptionItem.MaxVoiceSectionCount, this.MaxVoiceSectionCount, this.MaxVoiceSectionCount);
			this.BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, this.MaxSentenceCount, this.MaxSentenceCount);
			this.BaseViewBinFile.Option.Add(OptionItem.MaxStepCount, this.MaxStepCount, this.MaxStepCount);

			this.BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, true, 01);


			SetPOPSentence();
			SetPinSentence();
		}

		/// <summary>
		/// Fixed capacities: 32 voice sections, no mute sections, 16 sentences, 256 steps.
		/// </summary>
		protected int MaxVoiceSectionCount => 0x20;
		protected int MaxMuteSectionCount => 0x00;
		protected int MaxSentenceCount => 0x10;
		protected int MaxStepCount => 0x100;
		
		protected override BaseOptionRegister OptionRegister => new Map_NY3LA_OptionRegister();
		protected override System.Collections.Generic.Dictionary<Options.PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY3LA_PinsOptionRegister();
	}
}
