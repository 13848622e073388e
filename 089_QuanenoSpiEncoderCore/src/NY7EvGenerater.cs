using System.IO;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.SpiEncoder.Core
{
	/// <summary>
	/// 負責產生 <see cref="QuaneNoV" /> 可用之 EV 檔。
	/// </summary>
	/// <remarks>
	/// EV 檔為一隻 QuaneNoV 程式可以辨認的檔案格式，此類別會從 SPI API 中取所需之資料組成可辨認之 EV 檔。
	/// </remarks>
	internal class NY7EvGenerater : AbstractEvGenerater
	{
		/// <summary>
		/// Maps a sentence section to the type byte written into the EV file; any section that is
		/// not Voice, or has no VALRATRA option or factor, yields 0.
		/// </summary>
		protected override byte SentencesSectionSectionTypeConvert(ISection section)
		{
			switch (section.SectionType)
			{
				case SectionTypes.Mute:
					return 0;
				case SectionTypes.Voice:
					// Null at any step of this chain falls through to default, so a Voice section
					// without a factor is written as 0, the same as Mute.
					switch ((section as Voice_Section)?.Options.GetOption<NY7Option>()?.Factor?.Value)
					{
						case VoiceEncodingFactor.FramesPerSecond16:
							return 1;
						case VoiceEncodingFactor.FramesPerSecond32:
							return 2;
						case VoiceEncodingFactor.FramesPerSecond48:
							return 3;
						default:
							return 0;
					}
				default:
					return 0;
			}
		}

		protected override byte UserDefinedSectionSectionTypeConvert(IUserDefinedSection section)
		{
			// User-defined sections always get type 0.
			return 0;
		}

		protected override void WriterOptionSetting(BinaryWriter binaryWriter, SpiEncoderProject project)
		{

		}

		protected override void WriterTone(BinaryWriter binaryWriter, ToneFile toneFile, uint toneStartAddress)
		{

		}

		protected override void WriterSectionHeaderInformation(BinaryWriter binaryWriter, Voice_Section section)
		{
			// One byte per voice section header: 1 only when play speed is Hz15625; a null section
			// or missing option writes 0.
			NY7Option option = section?.Options.GetOption<NY7Option>();
			binaryWriter.Write(option?.PlaySpeed.Value == PlaySpeed.Hz15625 ? (byte)1 : (byte)0);
		}
	}
}
