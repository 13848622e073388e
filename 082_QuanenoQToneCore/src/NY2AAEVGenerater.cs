/*
 * Builds a chip image for a project: Build generates the audio data first, then fills a header
 * block of ADDRESS_AUDIO_ROM bytes and appends the audio after it. The header holds, at fixed
 * offsets, a step table, a sentence table, a constant scale table, two 256-byte envelopes, two
 * 4-byte patches and the option bytes. GenerateStep must run before GenerateSentence, because the
 * sentence table reads the BinIndex that GenerateStep gives each step. GenerateBinFile separately
 * builds a bin-file object from the project, the EV and OTP bytes, a checksum and per-section
 * sizes. CheckProjectForBuild throws on the first rule the project breaks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Core.Util;
using Quaneno.Util;

namespace Quaneno.QTone.Core
{
	/// <summary>
	/// Subclasses can move the envelope and audio regions by overriding the virtual address
	/// properties, and can replace the virtual generation steps.
	/// </summary>
	class NY2AAEVGenerater : AbstractNY2AGenerater
	{
		#region const values

		/// <summary>
		/// The step table starts at offset 0 with 8 bytes per step, so step n begins at n * 8.
		/// </summary>
		internal const int ADDRESS_STEP_TABLE = 0;

		/// <summary>
		/// The scale table is 12 rows of 8 bytes, so it fills offsets 8192 to 8287.
		/// </summary>
		private const int ADDRESS_SCALE = 8192;

		/// <summary>
		/// The option bytes written here run from 8448 to 8448 + 0x19 = 8473, which is below
		/// ADDRESS_PATCH_1.
		/// </summary>
		private const int ADDRESS_OPTION = 8448;

		/// <summary>
		/// Each packed patch is 4 bytes, so patch 1 fills 8480 to 8483 and patch 2 starts right
		/// after it.
		/// </summary>
		private const int ADDRESS_PATCH_1 = 8480;

		private const int ADDRESS_PATCH_2 = 8484;

		/// <summary>
		/// The sentence table holds one byte per sentence from here, plus fixed slots at +0x1D,
		/// +0x1E and +0x1F.
		/// </summary>
		internal const int ADDRESS_SENTENCE_TABLE = 8704;

		/// <summary>
		/// Envelope 1 takes 256 bytes, 7680 to 7935, and ends exactly where envelope 2 begins.
		/// </summary>
		protected virtual int ADDRESS_ENVELOPE_1
		{
			get
			{
				return 7680;
			}
		}

		/// <summary>
		/// Envelope 2 takes 256 bytes, 7936 to 8191, and ends just before ADDRESS_SCALE at 8192.
		/// </summary>
		protected virtual int ADDRESS_ENVELOPE_2
		{
			get
			{
				return 7936;
			}
		}

		/// <summary>
		/// This is both the header size and the audio base offset, because Build appends the audio
		/// directly after a header of exactly this length.
		/// </summary>
		protected virtual int ADDRESS_AUDIO_ROM
		{
			get
			{
				return 9216;
			}
		}

		#endregion
		public override byte[] Build(QToneProject project)
		{
			// The audio is generated with ADDRESS_AUDIO_ROM as its start, which matches where it
			// is placed in the output below.
			byte[] audioData = this.GenerateAudioData(project, ADDRESS_AUDIO_ROM);
			byte[] bytes = new byte[ADDRESS_AUDIO_ROM];
			ByteArrayMethod.Clear(bytes, 0, bytes.Length);

			// The step table must come before the sentence table, because GenerateSentence reads
			// the BinIndex values that are set here.
			this.GenerateStep(bytes, project);
			this.GenerateSentence(bytes, project);
			this.GenerateScale(bytes);
			this.GenerateEnvelopes(bytes, project);
			this.GeneratePatchs(bytes, project);
			// GenerateOption can return early. In that case the option region keeps the zeros set
			// by the clear above.
			this.GenerateOption(bytes, project);
			List<byte> outputBytes = new List<byte>();
			outputBytes.AddRange(bytes);
			outputBytes.AddRange(audioData);
			return outputBytes.ToArray();
		}

        /// <summary>
        /// Picks the series from the mask ROM entry for the chip's description, and replaces
        /// ChipSeries.ALL with ChipSeries.AA before delegating.
        /// </summary>
        public override NY2BinFile GenerateBinFile(QToneProject project, byte[] ev, byte[] otp, IOTPBuilder iOtpBuilder)
        {
            IMaskRom maskInfo = MaskRomManager.GetBody(project.Chip.Value.GetDescription());
            return this.GenerateBinFile(project, ev, otp, maskInfo.Series != Quaneno.Core.ChipSeries.ALL ? maskInfo.Series : Quaneno.Core.ChipSeries.AA, iOtpBuilder);
        }

		protected virtual NY2BinFile GenerateBinFile(QToneProject project, byte[] ev, byte[] otp, Quaneno.Core.ChipSeries series, IOTPBuilder iOtpBuilder)
		{
			int stepSize = iOtpBuilder.CaculateStepSize(project);
			NY2AABinFile binFile = new NY2AABinFile(
				new BinFileInfo(
					project.Chip.Value.ToString(),
					string.Format("{0:X6}", CaculateChecksum(ev, otp)),
					series,
					project.Info.Client.Value
				),
				new AssemblyProductAttribute("Q-Tone"),
				Factory.BinFileFactory.QuanenoProductVersion);
			// The recommended IC is named only when its used ROM fits within its ROM size;
			// otherwise the field is an empty string.
			binFile.QToneBinFileInfo.RecommendedIC = project.Chip.RecommedIC_RomUsed <= project.Chip.RecommedIC_RomSize ?
				project.Chip.RecommedIC.GetDescription() : string.Empty;
			binFile.QToneBinFileInfo.RecommendedUsedRom = this.CalculateRonSize(!project.Chip.IsOTP, project.Chip.RecommedIC_RomUsed, stepSize);
			binFile.QToneBinFileInfo.UsedRom = this.CalculateRonSize(project.Chip.IsOTP, project.Chip.RomUsed, stepSize);
			// The voltage falls back to VoltageType.NA when the project option is not an
			// NY2Option.
			binFile.QToneBinFileInfo.Voltage = (project.Option as NY2Option)?.VDD.Value ?? VoltageType.NA;

			QuanenoRiffToolInfo toolInfo = new QuanenoRiffToolInfo();
			// A fixed tool version is recorded in an extra chunk of the bin file.
			ProductVersion version = new ProductVersion("1", "80", "241122", "00");
			toolInfo.Tools.Add("Q-Tone " + version.FullVersion);
			binFile.ExternChunk.Add(toolInfo);
			// Voice sections are listed when they have a file name, or when they are mute-only
			// with a non-zero Mute.
			foreach (var section in project.VoiceSection.Items.OfType<NY2VoiceSection>().Where(m => m.FileName != string.Empty || m.Mute.Value > 0))
			{
				// The byte length EncodeData_EV.Length * 2 is rounded up to a multiple of
				// VoiceLengthAligment, which must be non-zero. For example, length 1000 gives 2000
				// bytes; with alignment 256, 2000 % 256 = 208, so 48 is added for 2048 bytes and a
				// SectionRomCount of 8.
				int hasDiv = (section.EncodeData_EV.Length * 2) % project.Chip.VoiceLengthAligment;
				int sectionLength = section.EncodeData_EV.Length * 2 + (hasDiv != 0 ? project.Chip.VoiceLengthAligment - hasDiv : 0);
				// When there is no path, SampleRate falls back to the play speed. JumpRomSize adds
				// the full Mute to the unaligned length, while TestJumpRomSize leaves it out.
				binFile.VoiceSections.Add(
					new Bin.Core.NY2VoiceSection()
					{
                        FilePath = section.Path.Value,
                        FileName = section.FileName,
						SampleRate = string.IsNullOrEmpty(section.Path.Value) ? (int)section.PlaySpeed.Value : section.SampleRate,
						PlaySpeed = (int)section.PlaySpeed.Value,
						Factor = section.Factor.Value.GetDescription(),
						SourceLength = section.SourceData.Length,
						MuteLength = (long)section.Mute.Value,
						JumpRomSize = (long)(section.EncodeData_EV.Length * 2 + (int)section.Mute.Value),
						TestJumpRomSize = (long)(section.EncodeData_EV.Length * 2),
						SectionRomCount = (long)(sectionLength / project.Chip.VoiceLengthAligment),
						RomSize = (long)sectionLength,
						OtpRomSize = (long)section.RomSize_OTP,
						BaseMute = (byte)section.BaseMute,
						SectionId = section.BinId
					});
			}

			// MIDI sections use the same alignment rounding, but they have no mute, so JumpRomSize
			// and TestJumpRomSize are equal.
			foreach (var section in project.MidiSection.Items.OfType<NY2MidiSection>().Where(m => m.FileName != string.Empty))
			{
				int hasDiv = (section.EncodeData_EV.Length * 2) % project.Chip.VoiceLengthAligment;
				int sectionLength = section.EncodeData_EV.Length * 2 + (hasDiv != 0 ? project.Chip.VoiceLengthAligment - hasDiv : 0);
				binFile.MidiSections.Add(
					new MidiSection()
					{
						FilePath = section.Path.Value,
						FileName = section.FileName,
						Tempo = section.MidiTempo,
						PlayTempo = (int)section.PlayTempo.Value,
						SectionId = section.BinId,
						JumpRomSize = (long)(section.EncodeData_EV.Length * 2),
						TestJumpRomSize = (long)(section.EncodeData_EV.Length * 2),
						SectionRomCount = (long)(sectionLength / project.Chip.VoiceLengthAligment),
						RomSize = (long)sectionLength,
						PlayTime = (int)section.MidiTime,
						OtpRomSize = (long)section.RomSize_OTP
					});
			}

			// Only the main step table is converted, one bin step per project step, in table
			// order.
			foreach (NY2Step step in project.Sentences[StepTableType.Main])
			{
				binFile.Sentences[StepTableType.Main].Add(this.GetStep(step));
			}

			NY2Pin pin = project.Pins[PinType.P0] as NY2Pin;
			// -1 marks "no range" when P0 is not an NY2Pin.
			binFile.Range[StepTableType.Main] = pin?.Range.Value ?? -1;

			pin = project.Pins[PinType.P1] as NY2Pin;
			var option = project.Option as NY2Option;
			// P1 keeps its range when it is not an input, or when internal feedback is No and
			// keyed to P1; otherwise it gets -1. Missing pin or option data also gives -1.
			binFile.Pin_Sentence[PinType.P1] = new Bin.Core.NYRange()
			{
				Range = (pin != null && option != null)
					&& (pin.IO.Value != PinIoModeType.Input || (option.InternalFeedback.Value == SwitchType.No && option.InternalFeedback.Key.Value == PinType.P1))
					? pin.Range.Value
					: -1
			};

			// The power-on-play and jump ranges use the same option conditions that
			// GenerateSentence uses for slots +0x1F and +0x1D.
			binFile.POP_Sentence.Range = option != null && (option.PowerOnPlay.Value == SwitchType.No || option.AlarmSnooze.Value == SwitchType.No)
				? project.Sentences.POPSentence.Value
				: -1;

			binFile.Jump_Sentence.Range = option != null && option.AlarmSnooze.Value == SwitchType.No
				? project.Sentences.JumpSentence.Value
				: -1;

			binFile.EvData = ev;
			binFile.OtpData = otp;
			return binFile;
		}

		/// <summary>
		/// The sentence number is made 1-based. Output signals are copied only for keys that the
		/// new NY2AAStep already has; other keys are ignored.
		/// </summary>
		protected virtual NY2BaseStep GetStep(NY2Step step)
		{
			var binStep = new NY2AAStep
			{
				Sentence = step.SentenceNO + 1,
				SectionType = this.GetSectionType(step.Section.Value.SectionType),
				SectionIndex = step.Section.Value.Index,
				EnvelopeLength = this.GetEnvelopeLength(step.Section.Value.SectionType, step.EnvelopeLength.Value),
				Tempo = this.GetPlayTempo(step.Section.Value.SectionType, step.PlayTempo.Value),
				PlaySpeed = this.GetPlaySpeed(step.Section.Value.SectionType, step.PlaySpeed.Value),
				IsEnd = step.IsEndStep
			};

			foreach (var outputSignal in step.OutputSignal.Where(
				outputSignal => binStep.OutputSignal.ContainsKey(outputSignal.Key)))
			{
				binStep.OutputSignal[outputSignal.Key] = outputSignal.Value.Value.GetDescription();
			}

			return binStep;
		}

		/// <summary>
		/// Steps from all sentences are flattened in order, so index is global. That global index
		/// becomes BinIndex, and Address is the step's offset in the table.
		/// </summary>
		protected virtual void GenerateStep(byte[] data, QToneProject project)
		{
			int address = ADDRESS_STEP_TABLE;
			int index = 0;
			foreach (NY2Step step in project.Sentences[StepTableType.Main].SentenceCollection.SelectMany(sentence => sentence))
			{
				step.Address = address;
				step.BinIndex = index;

				int sectionLength = step.Section.Value.EncodeData_EV.Length;
				int envelopeLength = sectionLength;
				// For a voice section, the envelope length gains half of Mute. The section length
				// gains it too, but only for a mute-only section with no path.
				if (step.Section.Value.SectionType == SectionType.Voice && step.Section.Value is NY2VoiceSection section)
                {
                    envelopeLength += section.Mute.Value / 2;
                    if (string.IsNullOrEmpty(section.Path.Value))
					{
						sectionLength += section.Mute.Value / 2;
					}
                }

				// Byte 0 holds bits 4 to 11 of sectionLength. Byte 1 holds bits 5 to 8 of the
				// section Address in its high nibble and bits 12 to 15 of the length in its low
				// nibble. Byte 2 holds Address bits 9 to 16. For example, length 0x1234 with
				// Address 0x12340 gives 0x23, 0xA1 and 0x91.
				data[address++] = (byte)((sectionLength >> 4) & 0xFF);
				data[address++] = (byte)(((step.Section.Value.Address >> 1) & 0xF0) | ((sectionLength >> 12) & 0xF));
				data[address++] = (byte)((step.Section.Value.Address >> 9) & 0xFF);
				// Byte 3 holds the section type code in bits 0 to 1, a voice flag in bit 2 (shift
				// binds tighter than OR), the end flag in bit 3, the P1 output code in bits 4 to
				// 5, and bits 6 to 7 always set.
				data[address++] = (byte)(((step.IsEndStep ? 1 : 0) << 3)
					| (this.GetStepIOOutput(step, PinType.P1) << 4)
					| 192
					| this.GetSectionType(step.Section.Value)
					| (step.Section.Value.SectionType == SectionType.Voice ? 1 : 0) << 2);
				// The high nibble holds envelopeLength bits 4 to 7. A voice step puts its play
				// speed code in the low nibble. Other steps put their envelope code in both bits 0
				// to 1 and bits 2 to 3; for example, EL_4X gives 3 | 12 = 15.
				if (step.Section.Value.SectionType == SectionType.Voice)
				{
					data[address++] = (byte)((envelopeLength & 0xF0) | this.GetStepPlaySpeed(step));
				}
				else
				{
					data[address++] = (byte)((envelopeLength & 0xF0) | this.GetStepEnvelopeLength(step) | (this.GetStepEnvelopeLength(step) << 2));
				}

				data[address++] = (byte)((envelopeLength >> 8) & 0xFF);
				// The tempo code (at most 24) shifted left by 2 fills bits 2 to 6, and 131 sets
				// bits 0, 1 and 7 without overlap. A voice step always gets code 16, which gives
				// 195.
				data[address++] = (byte)((this.GetStepPlayTempo(step) << 2) | 131);
				// Only the low 5 bits of BinId are stored.
				data[address++] = (byte)(step.Section.Value.BinId & 0x1F);
				index++;
			}
		}

		/// <summary>
		/// Encoding: QIO 0, QLED 1, None 3, and any other signal 2.
		/// </summary>
		protected byte GetStepIOOutput(NY2Step step, PinType pinType)
		{
			if (step.OutputSignal[pinType].Value == StepOutputSignalType.QIO)
			{
				return 0;
			}

			if (step.OutputSignal[pinType].Value == StepOutputSignalType.QLED)
			{
				return 1;
			}

			if (step.OutputSignal[pinType].Value == StepOutputSignalType.None)
			{
				return 3;
			}

			return 2;
		}

		/// <summary>
		/// Returns 1 for a voice section with both encoded data and Mute, and 2 for a voice section
		/// that is only Mute. All other cases return 0, including a non-voice section, a section
		/// that is not an NY2VoiceSection, or a section with data but no Mute.
		/// </summary>
		protected byte GetSectionType(NY2Section section)
		{
			if (section.SectionType != SectionType.Voice)
			{
				return 0;
			}

            var voiceSection = section as NY2VoiceSection;
            if (voiceSection == null)
            {
                return 0;
            }

            if (voiceSection.EncodeData_EV.Length != 0 && voiceSection.Mute.Value != 0)
			{
				return 1;
			}

			if (voiceSection.EncodeData_EV.Length == 0 && voiceSection.Mute.Value != 0)
			{
				return 2;
			}

            return 0;
		}

		/// <summary>
		/// Any length value not listed falls to 0, the same code as EL_2X.
		/// </summary>
		protected byte GetStepEnvelopeLength(NY2Step step)
		{
			switch (step.EnvelopeLength.Value)
			{
				case EnvelopeLengthType.EL_1X:
					return 1;

				case EnvelopeLengthType.EL_2X:
					return 0;

				case EnvelopeLengthType.EL_4X:
					return 3;

				case EnvelopeLengthType.EL_8X:
					return 2;
			}

			return 0;
		}

		/// <summary>
		/// Takes the tempo from the section, not the step. Mute and MIDI sections map through the
		/// table, so F125 gives 17. A voice section, a failed cast or an unlisted tempo gives 16.
		/// The table is rebuilt on every call.
		/// </summary>
		protected byte GetStepPlayTempo(NY2Step step)
		{
			Dictionary<PlayTempo, byte> dict = new Dictionary<PlayTempo, byte>()
			{
				{ PlayTempo.F234, 24},
				{ PlayTempo.F208, 23},
				{ PlayTempo.F188, 22},
				{ PlayTempo.F170, 21},
				{ PlayTempo.F156, 20},
				{ PlayTempo.F144, 19},
				{ PlayTempo.F134, 18},
				{ PlayTempo.F125, 17},
				{ PlayTempo.F117, 16},
				{ PlayTempo.F110, 15},
				{ PlayTempo.F104, 14},
				{ PlayTempo.F99, 13},
				{ PlayTempo.F94, 12},
				{ PlayTempo.F89, 11},
				{ PlayTempo.F85, 10},
				{ PlayTempo.F82, 9},
				{ PlayTempo.F78, 8},
				{ PlayTempo.F75, 7},
				{ PlayTempo.F72, 6},
				{ PlayTempo.F69, 5},
				{ PlayTempo.F67, 4},
				{ PlayTempo.F65, 3},
				{ PlayTempo.F63, 2},
				{ PlayTempo.F60, 1},
				{ PlayTempo.F59, 0}
			};
			switch (step.Section.Value.SectionType)
			{
				case SectionType.Mute:
                    var muteSection = step.Section.Value as NY2MuteSection;
                    return (byte)(muteSection == null ? 16 : dict.ContainsKey(muteSection.PlayTempo.Value) ? dict[muteSection.PlayTempo.Value] : 16);
				case SectionType.Midi:
					var midiSection = step.Section.Value as NY2MidiSection;
					return (byte)(midiSection == null ? 16 : dict.ContainsKey(midiSection.PlayTempo.Value) ? dict[midiSection.PlayTempo.Value] : 16);
				case SectionType.Voice:
                    return 16;
			}

			return 16;
		}

		/// <summary>
		/// Unlike the tempo, the speed comes from the step itself. Only voice steps map it through
		/// the table, so F6080 gives 8. An unlisted speed, or a section that is not an
		/// NY2VoiceSection, gives 11. Mute and MIDI steps give 0.
		/// </summary>
		protected byte GetStepPlaySpeed(NY2Step step)
		{
			Dictionary<PlaySpeed, byte> dict = new Dictionary<PlaySpeed, byte>()
			{
				{ PlaySpeed.F4270, 15},
				{ PlaySpeed.F4450, 14},
				{ PlaySpeed.F4650, 13},
				{ PlaySpeed.F4860, 12},
				{ PlaySpeed.F5180, 11},
				{ PlaySpeed.F5440, 10},
				{ PlaySpeed.F5750, 9},
				{ PlaySpeed.F6080, 8},
				{ PlaySpeed.F6520, 7},
				{ PlaySpeed.F6950, 6},
				{ PlaySpeed.F7460, 5},
				{ PlaySpeed.F8030, 4},
				{ PlaySpeed.F8900, 3},
				{ PlaySpeed.F9730, 2},
				{ PlaySpeed.F10760, 1},
				{ PlaySpeed.F12010, 0}
			};
			switch (step.Section.Value.SectionType)
			{
				case SectionType.Mute:
				case SectionType.Midi:
					return 0;
				case SectionType.Voice:
                    if (!(step.Section.Value is NY2VoiceSection)) return 11;
                    if (dict.ContainsKey(step.PlaySpeed.Value)) return dict[step.PlaySpeed.Value];
                    return 11;
			}

			return 0;
		}

		protected virtual void GenerateSentence(byte[] data, QToneProject project)
		{
			NY2Option option = project.Option as NY2Option;
			NY2Pin sePin = project.Pins[PinType.P1] as NY2Pin;
			int address = ADDRESS_SENTENCE_TABLE;
			foreach (NY2Sentence sentence in project.Sentences.Items[StepTableType.Main].SentenceCollection)
			{
				// Each sentence must hold at least one step, because its entry is the BinIndex of
				// its first step, truncated to 8 bits.
				data[address++] = (byte)(sentence[0].BinIndex & 0xFF);
			}

			// The Count >= value + 1 test keeps the indexing below in range. A value of -1 means
			// no jump sentence.
			if (option != null && option.AlarmSnooze.Value == SwitchType.No
				&& project.Sentences.JumpSentence.Value != -1
				&& project.Sentences.Items[StepTableType.Main].SentenceCollection.Count
					>= project.Sentences.JumpSentence.Value + 1)
			{
				data[ADDRESS_SENTENCE_TABLE + 0x1D] =
					(byte)(project.Sentences.Items[StepTableType.Main]
						.SentenceCollection[project.Sentences.JumpSentence.Value][0].BinIndex & 0xFF);
			}

            // 嘴控 or 嘴控触发
            if (sePin != null && (sePin.IO.Value == PinIoModeType.Mouth || (option != null && option.InternalFeedback.Value == SwitchType.No && option.InternalFeedback.Key.Value == PinType.P1)))
            {
                // VoiceSelect ALARM
                if (option != null && option.VoiceSelect.Value != SwitchType.No && sePin != null && sePin.Range.Value != -1
                && project.Sentences.Items[StepTableType.Main].SentenceCollection.Count >= sePin.Range.Value + 1)
                {
                    // This slot is written only if P1 is in mouth mode or has internal feedback No
                    // keyed to P1, VoiceSelect is not No, and the range is in bounds; otherwise it
                    // keeps whatever value it already had.
                    data[ADDRESS_SENTENCE_TABLE + 0x1E] = (byte)(project.Sentences.Items[StepTableType.Main].SentenceCollection[sePin.Range.Value][0].BinIndex & 0xFF);
                }
            }

            // The power-on-play slot is filled under the same option condition that sets
            // POP_Sentence.Range in GenerateBinFile.
            if (option != null && (option.PowerOnPlay.Value == SwitchType.No || option.AlarmSnooze.Value == SwitchType.No))
            {
                if (project.Sentences.POPSentence.Value != -1
                && project.Sentences.Items[StepTableType.Main].SentenceCollection.Count >= project.Sentences.POPSentence.Value + 1)
                {
                    data[ADDRESS_SENTENCE_TABLE + 0x1F] = (byte)(project.Sentences.Items[StepTableType.Main].SentenceCollection[project.Sentences.POPSentence.Value][0].BinIndex & 0xFF);
                }
            }
		}

		/// <summary>
		/// The table is constant, so this region is identical for every project: 12 labelled rows
		/// of 8 bytes.
		/// </summary>
		private void GenerateScale(byte[] data)
		{
			byte[] bytesTable =
			{
				// OKY MODE
				0x0D, 0x0A, 0x08, 0x06, 0x04, 0x02, 0x01, 0x00,
				// NOT OKY MODE
				0x17, 0x12, 0x0D, 0x09, 0x05, 0x03, 0x01, 0x00,
				// SOFT PEDAL
				0x21, 0x18, 0x11, 0x0c, 0x08, 0x04, 0x02, 0x00,
				// DOUBLE TRIGGER
				0x2e, 0x24, 0x1c, 0x14, 0x0c, 0x06, 0x02, 0x00,
				// PULSE
				0x3a, 0x2e, 0x22, 0x18, 0x0f, 0x08, 0x03, 0x00,
				// PIANO MODE
				0x47, 0x36, 0x27, 0x1b, 0x10, 0x08, 0x03, 0x00,
				// PLUCK
				0x54, 0x3f, 0x2d, 0x1e, 0x13, 0x0a, 0x03, 0x00,
				// GUQIN 1
				0x7F, 0x7F, 0x7F, 0x7F, 0x7F, 0x7F, 0x7F, 0x7F,
				// GUQIN 2
				0x61, 0x49, 0x34, 0x23, 0x15, 0x0b, 0x04, 0x00,
				// GUQIN 3
				0x72, 0x56, 0x3F, 0x2c, 0x1c, 0x0f, 0x05, 0x00,
				// GUQIN 4
				0x72, 0x66, 0x5A, 0x4e, 0x42, 0x36, 0x18, 0x00,
				// GUQIN 5
				0x7B, 0x73, 0x6B, 0x63, 0x5B, 0x53, 0x28, 0x00,
			};

			for (int i = 0; i < bytesTable.Length; i++)
			{
				data[ADDRESS_SCALE + i] = bytesTable[i];
			}
		}

		private void GenerateEnvelopes(byte[] data, QToneProject project)
		{
			NY2Option option = project.Option as NY2Option;
			byte[] bytes = this.GenerateEnvelope(project.Tone1Envelope.Items.Value);
			for (int i = 0; i < bytes.Length; i++)
			{
				data[ADDRESS_ENVELOPE_1 + i] = bytes[i];
			}

			// Envelope 2 is built from Tone2Envelope when Tone2EnvelopeAsTone1 is Yes; otherwise
			// it repeats Tone1Envelope. The same happens when the option is not an NY2Option.
			bytes = this.GenerateEnvelope(option != null && option.Tone2EnvelopeAsTone1.Value == SwitchType.Yes ? project.Tone2Envelope.Items.Value : project.Tone1Envelope.Items.Value);
			for (int i = 0; i < bytes.Length; i++)
			{
				data[ADDRESS_ENVELOPE_2 + i] = bytes[i];
			}
		}

		private void GeneratePatchs(byte[] data, QToneProject project)
		{
			NY2Option option = project.Option as NY2Option;
			byte[] bytes = this.GeneratePatch(project.Tone1Patch);
			for (int i = 0; i < bytes.Length; i++)
			{
				data[ADDRESS_PATCH_1 + i] = bytes[i];
			}

			// Patch 2 follows the same rule with Tone2PatchAsTone1.
			bytes = this.GeneratePatch(option != null && option.Tone2PatchAsTone1.Value == SwitchType.Yes ? project.Tone2Patch : project.Tone1Patch);
			for (int i = 0; i < bytes.Length; i++)
			{
				data[ADDRESS_PATCH_2 + i] = bytes[i];
			}
		}

		/// <summary>
		/// The patch must have at most 16 items, because each item's Ordinate fills one slot of the
		/// 16-byte buffer.
		/// </summary>
		private byte[] GeneratePatch(Patch patch)
		{
			byte[] bytes = new byte[16];
			for (int i = 0; i < patch.Items.Value.Count; i++)
			{
				bytes[i] = (byte)patch.Items.Value[i].Ordinate;
			}

			// Any setting other than Single copies the first 8 slots over the last 8.
			if (patch.PatchSetting.Value != PatchSettingType.Single)
			{
				for (int i = 0; i < 8; i++)
				{
					bytes[i + 8] = bytes[i];
				}
			}

			// Values are mapped to 2-bit codes: 0 becomes 3, 25 becomes 2, 50 becomes 1, and
			// anything else becomes 0. The value 100 is left as is, but its low two bits are 0, so
			// it packs the same as 0.
			for (int i = 0; i < bytes.Length; i++)
			{
                switch (bytes[i])
                {
                    case 0:
                        bytes[i] = 3;
                        continue;
                    case 25:
                        bytes[i] = 2;
                        continue;
                    case 50:
                        bytes[i] = 1;
                        continue;
                    case 100:
                        continue;
                    default:
                        bytes[i] = 0;
                        break;
                }
            }

			// Four codes are packed per byte, with the first code in the highest bits. For
			// example, ordinates 0, 25, 50, 100 give codes 3, 2, 1, 0, which pack to 0xC0 | 0x20 |
			// 0x04 | 0 = 0xE4.
			byte[] newBytes = new byte[4];
			for (int i = 0; i < 16; i += 4)
			{
				newBytes[i / 4] |= (byte)((bytes[i] & 0x03) << 6);
				newBytes[i / 4] |= (byte)((bytes[i + 1] & 0x03) << 4);
				newBytes[i / 4] |= (byte)((bytes[i + 2] & 0x03) << 2);
				newBytes[i / 4] |= (byte)((bytes[i + 3] & 0x03));
			}

			return newBytes;
		}

		/// <summary>
		/// Builds a 256-sample curve by linear interpolation between consecutive nodes. The nodes
		/// must be in ascending Abscissa order within 0 to 255. An empty collection gives all
		/// zeros.
		/// </summary>
		private byte[] GenerateEnvelope(ObservableCollection<CurveNode> nodes)
		{
			byte[] data = new byte[256];
			for (int i = 0; i < nodes.Count; i++)
			{
				var currentNode = nodes[i];

				// 防止BUG
				if (currentNode.Ordinate > 127)
				{
					// This clamp writes back into the project's node, so the stored curve changes
					// too.
					currentNode.Ordinate = 127;
				}

				if (i == nodes.Count - 1)
				{
					// The last node's ordinate always goes to index 255, whatever its abscissa.
					data[data.Length - 1] = (byte)currentNode.Ordinate;
					continue;
				}

				CurveNode nextNode = nodes[i + 1];

				int absDiff = nextNode.Abscissa - currentNode.Abscissa;
				int ordDiff = Math.Min(nextNode.Ordinate, 127) - currentNode.Ordinate;

				// Values are truncated by the byte cast. For example, nodes (0,0) and (4,100) fill
				// indexes 0 to 3 with 0, 25, 50 and 75. Two nodes with the same abscissa give an
				// empty loop, so the zero absDiff is never divided by.
				for (int j = currentNode.Abscissa; j < nextNode.Abscissa; j++)
				{
					data[j] = (byte)(currentNode.Ordinate + ((double)ordDiff / absDiff) * (j - currentNode.Abscissa));
				}
			}

			return data;
		}

		protected virtual void GenerateOption(byte[] data, QToneProject project)
		{
			NY2Option option = project.Option as NY2Option;
			Dictionary<PinType, NY2Pin> pins = project.Pins.ToDictionary(pin => pin.Key, pin => pin.Value as NY2Pin);
			// If the option or any pin has the wrong type, the method returns with nothing
			// written.
			if (option == null || pins.Any(pin => pin.Value == null))
			{
				return;
			}

			// In byte 0, bit 0 is always set. The P0 input type is coded in bits 1 to 2 as UnUsed
			// 0, NoDebounce_WithPullUp 4, NoDebounce_NoPullUp 2 and Debounce_NoPullUp 6.
			data[ADDRESS_OPTION] = 1;
			switch (pins[PinType.P0].InputOption.InputType.Value)
			{
				case PinInputType.NoDebounce_NoPullUp:
					data[ADDRESS_OPTION] |= 2;
					break;
				case PinInputType.UnUsed:
					data[ADDRESS_OPTION] |= 0;
					break;
				case PinInputType.Debounce_NoPullUp:
					data[ADDRESS_OPTION] |= 6;
					break;
				case PinInputType.NoDebounce_WithPullUp:
					data[ADDRESS_OPTION] |= 4;
					break;
			}

			if (option.NoiseTrigger.Value == SwitchType.No)
			{
				data[ADDRESS_OPTION] |= 8;
			}

			// Bit 4 is set unless internal feedback is No and keyed to P0.
			if (option.InternalFeedback.Value == SwitchType.Yes || option.InternalFeedback.Key.Value != PinType.P0)
			{
				data[ADDRESS_OPTION] |= 16;
			}

			if (pins[PinType.P1].IO.Value == PinIoModeType.Mouth)
			{
				data[ADDRESS_OPTION] |= 32;
			}

			// Here the P1 input type uses the same codes shifted into bits 6 to 7; for example,
			// Debounce_NoPullUp gives 6 << 5 = 192.
			switch (pins[PinType.P1].InputOption.InputType.Value)
			{
				case PinInputType.NoDebounce_NoPullUp:
					data[ADDRESS_OPTION] |= 64;
					break;
				case PinInputType.UnUsed:
					data[ADDRESS_OPTION] |= 0;
					break;
				case PinInputType.Debounce_NoPullUp:
					data[ADDRESS_OPTION] |= 192;
					break;
				case PinInputType.NoDebounce_WithPullUp:
					data[ADDRESS_OPTION] |= 128;
					break;
			}

			// In byte 1, bit 0 is the P1 mouth flag (the increment on zero gives 1). Bits 1 to 2
			// repeat the P1 input type code, bit 3 is PowerOnPlay No, and bits 4 to 7 hold P0's
			// trigger and debounce settings.
			data[ADDRESS_OPTION + 1] = 0;
			if (pins[PinType.P1].IO.Value == PinIoModeType.Mouth)
			{
				data[ADDRESS_OPTION + 1]++;
			}

			switch (pins[PinType.P1].InputOption.InputType.Value)
			{
				case PinInputType.NoDebounce_NoPullUp:
					data[ADDRESS_OPTION + 1] |= 2;
					break;
				case PinInputType.UnUsed:
					data[ADDRESS_OPTION + 1] |= 0;
					break;
				case PinInputType.Debounce_NoPullUp:
					data[ADDRESS_OPTION + 1] |= 6;
					break;
				case PinInputType.NoDebounce_WithPullUp:
					data[ADDRESS_OPTION + 1] |= 4;
					break;
			}

			if (option.PowerOnPlay.Value == SwitchType.No)
			{
				data[ADDRESS_OPTION + 1] |= 8;
			}

			if (pins[PinType.P0].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Rise)
			{
				data[ADDRESS_OPTION + 1] |= 16;
			}

			if (pins[PinType.P0].InputOption.TriggerMode.UH.Value == PinTriggerMode2.NoHold)
			{
				data[ADDRESS_OPTION + 1] |= 32;
			}

			if (pins[PinType.P0].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Priority)
			{
				data[ADDRESS_OPTION + 1] |= 64;
			}

			if (pins[PinType.P0].InputOption.Debounce.Value == DebounceType.Long)
			{
				data[ADDRESS_OPTION + 1] |= 128;
			}

			// Each P1 setting in byte 2 sets the same bit in both nibbles; for example, Rise and
			// Long together give 0x99.
			data[ADDRESS_OPTION + 2] = 0;
			if (pins[PinType.P1].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Rise)
			{
				data[ADDRESS_OPTION + 2] |= 0x11;
			}

			if (pins[PinType.P1].InputOption.TriggerMode.UH.Value == PinTriggerMode2.NoHold)
			{
				data[ADDRESS_OPTION + 2] |= 0x22;
			}

			if (pins[PinType.P1].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Priority)
			{
				data[ADDRESS_OPTION + 2] |= 0x44;
			}

			if (pins[PinType.P1].InputOption.Debounce.Value == DebounceType.Long)
			{
				data[ADDRESS_OPTION + 2] |= 0x88;
			}

			// Byte 3 starts with bits 0 to 2 set. Bits 3 to 5 follow the toggle, loop and edge
			// options, and bits 6 to 7 are set when the toggle key is P1.
			data[ADDRESS_OPTION + 3] = 7;
			if (option.ToggleOnOff.Value == SwitchType.No)
			{
				data[ADDRESS_OPTION + 3] |= 8;
			}

			if (option.LoopOnOff.Value == SwitchType.No)
			{
				data[ADDRESS_OPTION + 3] |= 16;
			}

			if (option.EdgeLoop.Value == SwitchType.No)
			{
				data[ADDRESS_OPTION + 3] |= 32;
			}

			if (option.ToggleOnOff.Key.Value == PinType.P1)
			{
				data[ADDRESS_OPTION + 3] |= 192;
			}

            data[ADDRESS_OPTION + 4] = 0;
            if (option.AlarmSnooze.Value == SwitchType.No)
            {
                data[ADDRESS_OPTION + 4] |= 1;
            }
            if (option.VoiceSelect.Value == SwitchType.No)
            {
                data[ADDRESS_OPTION + 4] |= 2;
            }

            if (pins[PinType.P0].InputOption.TriggerFunction.Value == PinTriggerFunciton.StopOrFail)
            {
                data[ADDRESS_OPTION + 4] |= 4;
            }
            // The P0 range is shifted into bits 3 to 7, so range 2 gives 16. A range of -1 becomes
            // 0xFF << 3 = 0x7F8, which the byte cast cuts to 0xF8, setting all of bits 3 to 7.
            data[ADDRESS_OPTION + 4] |= (byte)((pins[PinType.P0].Range.Value == -1 ? 0xFF : pins[PinType.P0].Range.Value) << 3);

			// Byte 5 starts as 34 (bits 1 and 5). It gains bit 0 for EL reset, bit 2 for a Single
			// patch 1, and bit 3 for a Single patch 2. Patch 2's setting is taken from Tone1 when
			// Tone2PatchAsTone1 is No. Bit 4 is set for connect type B, and bits 6 and 7 are
			// always set.
			data[ADDRESS_OPTION + 5] = 34;
			if (pins[PinType.P0].InputOption.Reset.Value == OKYResetSwitch.EL)
			{
				data[ADDRESS_OPTION + 5] |= 1;
			}

			if (project.Tone1Patch.PatchSetting.Value == PatchSettingType.Single)
			{
				data[ADDRESS_OPTION + 5] |= 0x04;
			}

			if ((option.Tone2PatchAsTone1.Value == SwitchType.No ? project.Tone1Patch.PatchSetting.Value : project.Tone2Patch.PatchSetting.Value) == PatchSettingType.Single)
			{
				data[ADDRESS_OPTION + 5] |= 8;
			}

			if (pins[PinType.P1].OutputOption.ConnectType.Value == ConnectType.B)
			{
				data[ADDRESS_OPTION + 5] |= 0x10;
			}

			data[ADDRESS_OPTION + 5] |= 0x40;
			data[ADDRESS_OPTION + 5] |= 0x80;

			data[ADDRESS_OPTION + 6] = 0;
			if (option.PWM.Value == PWMTypes.EN)
			{
				data[ADDRESS_OPTION + 6] |= 1;
			}

			// Output types set byte 6 as follows. The PWM3 and PWM5 _IO_0 types, and the four OD,
			// N and P types, set bit 2. The _IO_1 types set bit 4. PWM5_IO_2 sets bits 2 and 6,
			// and PWM5_IO_3 sets bits 2 and 7.
			switch (pins[PinType.P1].OutputOption.OutputType.Value)
			{
				case PinOutputType.PWM3_IO_0:
				case PinOutputType.PWM5_IO_0:
					data[ADDRESS_OPTION + 6] |= 4;
					break;
				case PinOutputType.PWM3_IO_1:
				case PinOutputType.PWM5_IO_1:
					data[ADDRESS_OPTION + 6] |= 0x10;
					break;

				case PinOutputType.PWM5_IO_2:
					data[ADDRESS_OPTION + 6] |= 0x44;
					break;
				case PinOutputType.PWM5_IO_3:
					data[ADDRESS_OPTION + 6] |= 0x84;
					break;
				case PinOutputType.PWM5_IO_OD_3:
				case PinOutputType.PWM5_IO_OD_4:
				case PinOutputType.PWM5_IO_N_1:
				case PinOutputType.PWM5_IO_P_2:
					data[ADDRESS_OPTION + 6] |= 4;
					break;
			}

			// Byte 7 starts as 80 (bits 4 and 6). The OD, N and P output types each add one of
			// bits 0 to 3, and LVR Yes adds bit 5.
			data[ADDRESS_OPTION + 7] = 80;
			switch (pins[PinType.P1].OutputOption.OutputType.Value)
			{
				case PinOutputType.PWM5_IO_N_1:
					data[ADDRESS_OPTION + 7] |= 1;
					break;
				case PinOutputType.PWM5_IO_P_2:
					data[ADDRESS_OPTION + 7] |= 2;
					break;
				case PinOutputType.PWM5_IO_OD_3:
					data[ADDRESS_OPTION + 7] |= 4;
					break;
				case PinOutputType.PWM5_IO_OD_4:
					data[ADDRESS_OPTION + 7] |= 8;
					break;
			}

			if (option.LVR.Value == SwitchType.Yes)
			{
				data[ADDRESS_OPTION + 7] |= 0x20;
			}

			data[ADDRESS_OPTION + 8] = 63;
			if (option.PowerOnPlay.Value == SwitchType.No && option.PowerOnLoop.Value == SwitchType.No)
			{
				data[ADDRESS_OPTION + 8] |= 64;
			}

            if (option.LevelSequential.Value == SwitchType.No)
            {
                data[ADDRESS_OPTION + 8] |= 128;
            }
            // Byte 9 starts as 242 (0xF2). It gains 0x0C unless internal feedback is No and keyed
            // to P1. Then bit 4 is cleared for PWM3_IO_0, or bit 5 for PWM3_IO_1.
            data[ADDRESS_OPTION + 9] = 242;
            if (option.InternalFeedback.Value == SwitchType.Yes || option.InternalFeedback.Key.Value != PinType.P1)
            {
                data[ADDRESS_OPTION + 9] |= 0x0c;
            }

			if (pins[PinType.P1].OutputOption.OutputType.Value == PinOutputType.PWM3_IO_0)
			{
				data[ADDRESS_OPTION + 9] &= 0xEF;
			}
			else if (pins[PinType.P1].OutputOption.OutputType.Value == PinOutputType.PWM3_IO_1)
			{
				data[ADDRESS_OPTION + 9] &= 0xDF;
			}

			data[ADDRESS_OPTION + 0x0a] = 254;
			if (pins[PinType.P1].OutputOption.ConnectType.Value != ConnectType.A)
			{
				data[ADDRESS_OPTION + 0x0a] |= 1;
			}

			// This only clears bits 4, 6 and 7 of whatever the byte already holds; after Build's
			// clear it stays 0.
			data[ADDRESS_OPTION + 0x17] &= 0x2F;
			data[ADDRESS_OPTION + 0x18] = 0x3F;
			// With LVR set to No, bytes 0x18 and 0x19 both become 0xFF.
			if (option.LVR.Value == SwitchType.No)
			{
				data[ADDRESS_OPTION + 0x18] |= 0xC0;
			}

			data[ADDRESS_OPTION + 0x19] = 0x0F;
			if (option.LVR.Value == SwitchType.No)
			{
				data[ADDRESS_OPTION + 0x19] |= 0xF0;
			}
		}

		/// <summary>
		/// The checks run in order, and the first failure throws an Exception carrying the message
		/// for that error code. Later checks are then not reached.
		/// </summary>
		public override void CheckProjectForBuild(QToneProject project)
		{
			if (project.Chip.RomUsed > project.Chip.RomSize)
			{
				// The ROM size is shown in hexadecimal with an H suffix; for example, 65536
				// becomes "10000H".
				throw new Exception(MessageFactory.GetMessage(ErrorCode.E0021, $"{project.Chip.RomSize:X}H"));
			}

			if (project.Info.Client.Value.Trim() == string.Empty)
			{
                throw new Exception(MessageFactory.GetMessage(ErrorCode.W0009));
			}

			foreach (var section in project.MidiSection.Items.OfType<NY2MidiSection>().Where(section => section.Path.Value == string.Empty))
			{
				throw new Exception(MessageFactory.GetMessage(ErrorCode.W000A, section.Label));
			}

			// A voice section is rejected only when it has neither a path nor any Mute. A
			// mute-only section passes.
			foreach (var section in project.VoiceSection.Items.OfType<NY2VoiceSection>().Where(section => string.IsNullOrEmpty(section.Path.Value) && section.Mute.Value == 0))
			{
				throw new Exception(MessageFactory.GetMessage(ErrorCode.W0007, section.Label));
			}

			// Voice and MIDI sections share the single VoiceSection.Max limit.
			if (project.VoiceSection.Items.Count + project.MidiSection.Items.Count > project.VoiceSection.Max)
			{
				throw new Exception(MessageFactory.GetMessage(ErrorCode.E0054, project.VoiceSection.Max.ToString()));
			}

			foreach (var list in project.Sentences.Items)
			{
				foreach (var step in list.Value.Where(step => step.Section.Value == null))
				{
					// Each step table is scanned, and the first step with no section is reported
					// by its table name and a three-digit StepIndex, such as 007.
					throw new Exception(MessageFactory.GetMessage(ErrorCode.W0006, OptionFactory.GetOptionText(project.Chip.ICSeries, list.Key), $"{step.StepIndex:D3}"));
				}
            }

            if (project.Sentences[StepTableType.Main].SentenceCount > project.Sentences[StepTableType.Main].MaxSentenceCount)
			{
				throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052, project.Sentences[StepTableType.Main].MaxSentenceCount));
			}

			if (project.Sentences[StepTableType.Main].SentenceCollection.Any(sentence => sentence.Count > project.Sentences[StepTableType.Main].MaxStepCount))
			{
				throw new Exception(MessageFactory.GetMessage(ErrorCode.E0053, project.Sentences[StepTableType.Main].MaxStepCount.ToString()));
			}

			foreach (var section in project.MidiSection.Items.OfType<NY2MidiSection>().Where(section => section.EncodeData_EV.Length * 2 > project.Chip.MaxVoiceLength))
			{
				throw new Exception(MessageFactory.GetMessage(ErrorCode.E0058, section.Label));
			}

			// Here the full Mute is added to the encoded byte length before comparing with
			// MaxVoiceLength, whereas GenerateStep adds only half of Mute.
			foreach (var section in project.VoiceSection.Items.OfType<NY2VoiceSection>().Where(section => (section.EncodeData_EV.Length) * 2 + section.Mute.Value > project.Chip.MaxVoiceLength))
			{
				throw new Exception(MessageFactory.GetMessage(ErrorCode.E0022, section.Label));
			}
		}
	}
}
