/*
 * Builds the EV ROM image and the descriptive bin-file record for an NY3 BB-series project. Build
 * validates the project, lays out voice data after a 0x2400-byte header, then fills that header
 * with step tables, a rotated scale table and option bytes, and pads the image to 73728 bytes with
 * 0xFF. Voice layout must run before step encoding because it assigns each section's Address,
 * which the step entries encode; step encoding then records each step's own Address.
 * GenerateBinFile separately lists voice sections, mute sections, sentences and trigger ranges,
 * and attaches the supplied EV and OTP bytes.
 */
using Quaneno.Audio.Encode;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;


namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    internal class NY3BBEVGenerater : AbstractNY3BGenerater
	{
		private const int CHIP_CODE = 0x02;
		/// <summary>
		/// Header layout used by Build: step tables start at 0 with a second table at 0x100, the
		/// scale table sits at 0x2000, option bytes at 0x2100, and voice data at 0x2400, which is
		/// also the header length.
		/// </summary>
		private const int ADDRESS_STEP_TABLE_IO1 = 0x100;
		private const int ADDRESS_STEP_TABLE_OKY1 = 0x00;
		private const int ADDRESS_SCALE = 0x2000;
		private const int ADDRESS_OPTION = 0x2100;
		private const int ADDRESS_VOICE_ROM = 0x2400;
		private const byte TABLE_END_CODE_1 = 0x76;
		private const byte TABLE_END_CODE_2 = 0xF7;
		private const byte TABLE_END_CODE_3 = 0x9F;

		/// <summary>
		/// Indexed by the project's play-speed option to give the base value of option byte 3, to
		/// which GenerateOption adds power-on flags.
		/// </summary>
		protected PlaySpeedTable_NY3AB PlaySpeedTable { get; }

		protected FactorTable_NY3AB FactorTable { get; private set; }


		internal NY3BBEVGenerater()
		{
			PlaySpeedTable = new PlaySpeedTable_NY3AB();
			FactorTable = new FactorTable_NY3AB();
		}


		#region Implementation of IOutputType...

		public override byte[] Build(QSpeechProject project)
		{
			// Runs first so later steps can rely on its counts; for example, GenerateStep reads
			// SentenceCollection[1] when sentence sequencing is off, which the check guarantees by
			// requiring exactly two sentences.
			this.CheckProjectForBuild(project);

			// VoiceROM
			byte[] voice = this.GenerateVoiceData(project, NY3BBEVGenerater.ADDRESS_VOICE_ROM);

			// P1
			byte[] buffer1 = new byte[NY3BBEVGenerater.ADDRESS_VOICE_ROM];
			// Header bytes that no generator writes stay zero, unlike the 0xFF used to pad voice
			// data and the image tail.
			ByteArrayMethod.Clear(buffer1, 0, buffer1.Length);

			// Must follow GenerateVoiceData, because step entries encode the section addresses
			// that method assigns.
			this.GenerateStep(buffer1, project);

			this.GenerateScale(buffer1);

			// Written after the scale, so any scale bytes reaching 0x2100 would be replaced by
			// option bytes.
			this.GenerateOption(buffer1, project);

			List<byte> list = new List<byte>();
			list.AddRange(buffer1);
			list.AddRange(voice);

			// 73728 is 0x12000; an image already longer than that is returned as is, not
			// truncated.
			while (list.Count < 73728)
			{
				list.Add(0xff);
			}

			return list.ToArray();
		}

		/// <summary>
		/// Reads the chip's 2-D scale table and rotates each row left by one byte before
		/// concatenating the rows, e.g. a row [A, B, C, D] is emitted as [B, C, D, A].
		/// </summary>
		public static byte[] GetScale()
		{
			List<byte> scaleData = new List<byte>();

			byte[,] data = VoiceEncodeManager.GetScale<byte[,]>(Quaneno.Core.ChipSeries.NY3_BB);

			for (int i = 0; i < data.GetLength(0); i++)
			{
				byte[] row = new byte[data.GetLength(1)];

				for (int j = 0; j < row.Length; j++)
				{
					row[j] = data[i, j];
				}

				byte firstByte = row[0];

				for (int j = 1; j < row.Length; j++)
				{
					row[j - 1] = row[j];
				}

				row[row.Length - 1] = firstByte;

				scaleData.AddRange(row);
			}

			return scaleData.ToArray();
		}

		public override NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp)
		{
			// The mask-ROM entry is looked up by the chip's displayed text; a series of ALL is
			// replaced by BB_EV before the record is built.
			var mr = MaskRomManager.GetBody(project.Chip.List[project.Chip.Value].Text);

			var series = mr.Series != Quaneno.Core.ChipSeries.ALL ? mr.Series : Quaneno.Core.ChipSeries.BB_EV;

			var bin = this.GenerateBinFile(project, ev, otp, series);

			return bin;
		}

		protected override void CheckProjectForBuild(QSpeechProject project)
		{
			// The cast happens before the base check, so a project whose option is not an
			// NY3Option fails with InvalidCastException first.
			NY3Option option = (NY3Option)project.Option;

			// 檢查 聲音類型 數量
			base.CheckProjectForBuild(project);

			// 檢查 聲音檔數量
			if (project.VoiceSection.Items.Count > project.VoiceSection.Max)
			{
				throw new Exception(MessageFactory.GetMessage(Collection.ErrorCode.E0054, $"{project.VoiceSection.Max}"));
			}

			// 檢查 聲音檔大小
			foreach (NY3Section item in project.VoiceSection.Items)
			{
				// 檢查單一聲音檔 是否超過 IC 最大容量
				if (item.RomSize_EV > project.Chip.MaxVoiceLength)
				{
					throw new Exception(MessageFactory.GetMessage(Collection.ErrorCode.E0022, item.Label));
				}

				// 檢查最後延遲區 是否超過 最大延遲長度
				if (item.Mute.Value > project.Chip.MaxMuteLength)
				{
					throw new Exception(MessageFactory.GetMessage(Collection.ErrorCode.E0023, item.Label));
				}
			}

			// 檢查STEP數量
			foreach (var stepTable in project.Sentences.Items.Where(stepTable => stepTable.Value.Enabled == true && stepTable.Value.Count > stepTable.Value.MaxStepCount))
			{
				// Only enabled tables are checked, and the first one over its limit throws.
				throw new Exception(MessageFactory.GetMessage(Collection.ErrorCode.E0053, $"{stepTable.Value.MaxStepCount}"));
			}

			// 檢查編輯器內容
			if (option.SentenceSeq.Value == SwitchType.OFF)
			{
				// With sentence sequencing off, IO1 must hold exactly two sentences of at most 32
				// steps each; 32 entries of 8 bytes is 0x100, the spacing between the two table
				// slots GenerateStep uses.
				if (project.Sentences[StepTableType.IO1].SentenceCount != 2)
				{
					throw new Exception(MessageFactory.GetMessage(Collection.ErrorCode.E0001));
				}

				if (project.Sentences[StepTableType.IO1].SentenceCollection.Any(sentence => sentence.Count > 32))
				{
					throw new Exception(MessageFactory.GetMessage(Collection.ErrorCode.E0053, "32"));
				}
			}
		}

		protected override byte[] GenerateVoiceData(QSpeechProject project, int address)
		{
			// V000A 最後一段補白保留8bit(最大256) 導致BB/BC/AM IC雜音問題
			// 目前修改把一個聲音檔長度要對齊N的倍數
			/*
			一般規格 4bit , 所以最大要對齊 16 bits
			BB/BC/AM 規格 8bit , 所以最大要對齊 256 bits
			M10-C 1bit , 所以最大要對齊 2 bits
			*/

			int value = project.Chip.VoiceLengthAligment / 2;

			// Each section's end is padded to a multiple of half the chip alignment; with
			// alignment 256, a 300-byte section is padded to 384 bytes so the next starts at
			// 0x2400 + 384. An alignment below 2 makes the divisor 0 and the modulo throws.
			List<byte> voiceData = new List<byte>();

			foreach (NY3Section voiceSection in project.VoiceSection.Items)
			{
				// Set before the section's data is appended, so it is the section's absolute
				// start; GenerateVoiceStep and GenerateMuteStep read it.
				voiceSection.Address = address + voiceData.Count;
				voiceData.AddRange(voiceSection.EncodeData_EV);

				while (voiceData.Count % value > 0)
				{
					voiceData.Add(0xFF);
				}
			}
			// Pads the voice area to half the chip ROM size; data already longer is kept whole.
			while (voiceData.Count < (project.Chip.RomSize / 2))
			{
				voiceData.Add(0xFF);
			}

			return voiceData.ToArray();
		}

		protected NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp, Quaneno.Core.ChipSeries series)
		{
			NY3Option option = (NY3Option)project.Option;

			BinFileInfo bff = new BinFileInfo(string.Format("{0}", project.Chip.Value), string.Empty, series, project.Info.Client.Value);
			NY3BBBinFile Note_0x04EE_2021_08_31 = new NY3BBBinFile(bff, new AssemblyProductAttribute("Q-Speech"), BinFileFactory.QuanenoProductVersion);
			// The recommended IC is reported only when its used ROM fits its ROM size; otherwise
			// an empty string is stored.
			Note_0x04EE_2021_08_31.QSpeechBinFileInfo.RecommendedIC = (project.Chip.RecommedIC_RomUsed <= project.Chip.RecommedIC_RomSize) ? project.Chip.RecommedIC.GetDescription() : string.Empty;
			Note_0x04EE_2021_08_31.QSpeechBinFileInfo.RecommendedUsedRom = (long)project.Chip.RecommedIC_RomUsed;
			Note_0x04EE_2021_08_31.QSpeechBinFileInfo.UsedRom = (long)project.Chip.RomUsed;
			Note_0x04EE_2021_08_31.QSpeechBinFileInfo.SupportReadCodeChecksum = false;

			// Riff 增加Creator版本資訊
			QuanenoRiffToolInfo tools = new QuanenoRiffToolInfo();
			ProductVersion pv = new ProductVersion(BinFileFactory.QuanenoProductVersion.Major, BinFileFactory.QuanenoProductVersion.Minor, BinFileFactory.QuanenoProductVersion.Build, BinFileFactory.QuanenoProductVersion.Revision);
			tools.Tools.Add("Q-Speech " + pv.FullVersion);
			Note_0x04EE_2021_08_31.ExternChunk.Add(tools);

			this.AddExternChunkSupportCodeChecksum(Note_0x04EE_2021_08_31);

			// Only sections with a file name or a positive mute are listed.
			foreach (NY3Section section in project.VoiceSection.Items.Where(section => section.FileName != string.Empty || section.Mute.Value > 0))
			{
				// JumpRomSize doubles the encoded length and adds the mute, e.g. 1000 encoded
				// bytes with mute 50 give 2050; SectionRomCount is an integer division, so any
				// remainder is dropped.
				Note_0x04EE_2021_08_31.VoiceSections.Add(new NY3VoiceSection()
				{
					FilePath = section.Path.Value,
					FileName = section.FileName,
					SampleRate = section.SampleRate,
					PlaySpeed = (int)section.PlaySpeed.Value,
					Factor = section.Factor.Value.GetDescription(),
					SourceLength = section.SourceData.Length,
					MuteLength = section.Mute.Value,
					JumpRomSize = (section.EncodeData_EV.Length * 2) + section.Mute.Value,
					TestJumpRomSize = section.EncodeData_EV.Length * 2,
					SectionRomCount = section.RomSize_EV / project.Chip.VoiceLengthAligment,
					RomSize = section.RomSize_EV,
					OtpRomSize = section.RomSize_OTP,
					BaseMute = (byte)section.BaseMute,
				});
			}

			// Mute sections with zero or negative mute are skipped.
			foreach (var section in project.MuteSection.Items.Where(section => section.Mute.Value > 0))
			{
				Note_0x04EE_2021_08_31.MuteSections.Add(new MuteSection()
				{
					MuteLength = section.Mute.Value,
					PlaySpeed = (int)section.PlaySpeed.Value
				});
			}

			if (project.Sentences.Items[StepTableType.IO1].Enabled == true)
			{
				foreach (NY3Step item in project.Sentences.Items[StepTableType.IO1])
				{
					// With sentence sequencing on, only the final step of the IO1 table is flagged
					// as the end; with it off, each step's own IsEndStep flag is used instead.
					bool isEndStep = project.Sentences.Items[StepTableType.IO1].Last() == item;

					if (option.SentenceSeq.Value == SwitchType.OFF)
					{
						isEndStep = item.IsEndStep;
					}

					Note_0x04EE_2021_08_31.Sentences[StepTableType.IO1].Add(GetStep(project, item, isEndStep));
				}
			}

			if (project.Sentences.Items[StepTableType.IO2].Enabled == true)
			{
				foreach (NY3Step item in project.Sentences.Items[StepTableType.IO2])
				{
					// IO2 always flags only its last step, whatever the sequencing option.
					bool isEndStep = project.Sentences.Items[StepTableType.IO2].Last() == item;

					Note_0x04EE_2021_08_31.Sentences[StepTableType.IO2].Add(GetStep(project, item, isEndStep));
				}
			}

			if (option.SentenceSeq.Value == SwitchType.OFF)
			{
				// Sequencing off fixes IO1's range at 1 and disables IO2 with -1; otherwise each
				// IO gets 0 only when its pin is an NY3Pin configured as input.
				Note_0x04EE_2021_08_31.Range[StepTableType.IO1] = 1;
				Note_0x04EE_2021_08_31.Range[StepTableType.IO2] = -1;
			}
			else
			{
				NY3Pin pin = project.Pins[PinType.IO1] as NY3Pin;
				Note_0x04EE_2021_08_31.Range[StepTableType.IO1] = (pin != null && pin.IO.Value == PinIoModeType.Input) ? 0 : -1;

				pin = project.Pins[PinType.IO2] as NY3Pin;
				Note_0x04EE_2021_08_31.Range[StepTableType.IO2] = (pin != null && pin.IO.Value == PinIoModeType.Input) ? 0 : -1;
			}

			// With power-on play off, the power-on sentence gets range 0 and its configured table
			// type; with it on, range is -1 and the type is IO1.
			Note_0x04EE_2021_08_31.POP_Sentence.Range = (option.PowerOnPlay.Value == SwitchType.OFF) ? 0 : -1;
			Note_0x04EE_2021_08_31.POP_Sentence.StepTableType = (option.PowerOnPlay.Value == SwitchType.OFF) ? project.Sentences.POPSentence.SentenceType.Value : StepTableType.IO1;

			Note_0x04EE_2021_08_31.EvData = ev;
			Note_0x04EE_2021_08_31.OtpData = otp;

			return Note_0x04EE_2021_08_31;
		}

		/// <summary>
		/// The write position starts at 0 and moves past the 8-byte mute entry when toggling is
		/// off; the sequencing option then decides where each sentence table starts.
		/// </summary>
		private void GenerateStep(byte[] data, QSpeechProject project)
		{
			NY3Option option=(NY3Option)project.Option;

			int index = 0;
			if (option.ToggleOnOff.Value == SwitchType.OFF)
			{
				this.GenerateMuteStep(data, ref index, project);
			}

			// 只有開啟1組IO判斷, 故STEP表的順序會不同
			if (option.SentenceSeq.Value == SwitchType.OFF)
			{
				// The second sentence goes at the current position (0, or 8 after a mute entry)
				// and the first at 0x100; both may carry the end flag.
				this.GenerateVoiceStep(data, index, project.Sentences.Items[StepTableType.IO1].SentenceCollection[1], true);
				this.GenerateVoiceStep(data, ADDRESS_STEP_TABLE_IO1, project.Sentences.Items[StepTableType.IO1].SentenceCollection[0], true);
				return;
			}
			else
			{
				if (option.ToggleOnOff.Value == SwitchType.OFF)
				{
					// Toggling off leaves the mute entry at 0..7, so sequential tables start at
					// 0x100 instead.
					index = ADDRESS_STEP_TABLE_IO1;
				}

				// IO1
				if (project.Sentences.Items[StepTableType.IO1].Enabled == true)
				{
					// A single IO1 sentence carries the end flag itself; with two, only the second
					// does.
					bool isIO2 = project.Sentences.Items[StepTableType.IO1].SentenceCollection.Count > 1;

					index = this.GenerateVoiceStep(data, index, project.Sentences.Items[StepTableType.IO1].SentenceCollection[0], !isIO2);
					if (isIO2 == true)
					{
						index = this.GenerateVoiceStep(data, index, project.Sentences.Items[StepTableType.IO1].SentenceCollection[1], true);
					}
				}

				// IO2
				if (project.Sentences.Items[StepTableType.IO2].Enabled == true)
				{
					// An IO2 table limited to 32 steps is placed at 0x100; any other limit places
					// it directly after the IO1 entries.
					index = project.Sentences.Items[StepTableType.IO2].MaxStepCount == 32 ? ADDRESS_STEP_TABLE_IO1 : index;
					this.GenerateVoiceStep(data, index, project.Sentences.Items[StepTableType.IO2].SentenceCollection[0], true);
				}
			}
		}

		private void GenerateMuteStep(byte[] data, ref int index, QSpeechProject project)
		{
			// Points just past the last IO1 step's voice data, so the IO1 table must have at least
			// one step.
			int addrss = project.Sentences.Items[StepTableType.IO1][project.Sentences.Items[StepTableType.IO1].Count - 1].Section.Value.Address +
							project.Sentences.Items[StepTableType.IO1][project.Sentences.Items[StepTableType.IO1].Count - 1].Section.Value.EncodeData_EV.Length;

			int length = project.Chip.VoiceLengthAligment / 2;

			// Rounds up to a multiple of half the alignment: with alignment 256 and address 9516,
			// ceil(9516 / 128) = 75 gives 9600.
			addrss = (int)(Math.Ceiling(addrss / ((float)length)) * length);

			// The address is doubled and split into bits 8..14 (bit 7 is masked off) and bits
			// 15..17; 9600 doubles to 19200, giving 0x96 and 0x00.
			data[index++] = (byte)(((((addrss * 2) >> 7) & 0xFF)) & 0xFE);
			data[index++] = (byte)(((((addrss * 2) >> 15) & 0xFFFF)) & 0x07);
			data[index++] = 0;
			data[index++] = 0x02;
			data[index++] = 0x80;

			int options = 15; // => OP16 常閉
			NY3Pin pin = project.Pins[PinType.IO2] as NY3Pin;
			// Bit 0x10 is added only when IO2 is an NY3Pin whose output is neither PWM nor PWM1.
			if (pin != null && pin.OutputOption.OutputType.Value != PinOutputType.PWM && pin.OutputOption.OutputType.Value != PinOutputType.PWM1)
			{
				options += 0x10;
			}

			data[index++] = (byte)(options);
			data[index++] = 0xff;
			data[index++] = 0xff;
		}

		/// <summary>
		/// Writes one 8-byte entry per step and returns the position after the last one, so callers
		/// can chain tables.
		/// </summary>
		private int GenerateVoiceStep(byte[] data, int index, NY3Sentence sentence, bool isEndSntence)
		{
			foreach (NY3Step step in sentence)
			{
				step.Address = index;

				data[index++] = (byte)(((((step.Section.Value.Address * 2) >> 7) & 0xFF)) & 0xFE);
				// The low three bits of the encoded length are dropped and replaced by
				// doubled-address bits 15..17; byte 2 holds length bits 8..15.
				data[index++] = (byte)((step.Section.Value.EncodeData_EV.Length & 0xF8) + (((step.Section.Value.Address * 2) >> 15) & 0x07));
				data[index++] = (byte)((step.Section.Value.EncodeData_EV.Length >> 8) & 0xFF);

				// A positive mute is halved and added to the encoded length; otherwise the halved
				// mute alone is used.
				int mute = step.Section.Value.Mute.Value > 0 ? (((int)(step.Section.Value.Mute.Value / 2)) + step.Section.Value.EncodeData_EV.Length) : ((int)(step.Section.Value.Mute.Value / 2));
				// Keeps the value within 16 bits for the two mute bytes: 65536 becomes 65535,
				// giving 0xFE and 0x3F, whereas 65536 itself would encode as zeros.
				mute = mute >= 65536 ? mute - 1 : mute;

				data[index++] = (byte)((((mute >> 2) & 0xff) & 0xFE));
				data[index++] = (byte)(((((mute >> 10) & 0x3FF) & 0x3F) | this.GetStepType(step)));
				// Bit 0 marks the end step, set only when the step is an end step and the whole
				// sentence is allowed to end.
				data[index++] = (byte)(this.GetStepIOOutput(step) + ((step.IsEndStep && isEndSntence) ? 1 : 0));
				data[index++] = 0xff;
				data[index++] = 0xff;
			}

			return index;
		}

		private void GenerateScale(byte[] data)
		{
			byte[] scale = GetScale();

			for (int i = 0; i < scale.Length; i++)
			{
				// Scale bytes go from 0x2000; data longer than the 0x400 bytes left in the header
				// would overrun the buffer.
				data[ADDRESS_SCALE + i] = scale[i];
			}
		}

		private void GenerateOption(byte[] data, QSpeechProject project)
		{
			NY3Option option=(NY3Option)project.Option;
			// P1
			Dictionary<PinType, NY3Pin> pins = OptionFactory.GetPins<NY3Pin>(project.Pins);
			// Option 1 - IO1 下拉/上拉 + 去彈跳動設定
			data[ADDRESS_OPTION] = (byte)(this.GetInputOptionValue(pins[PinType.IO1].InputOption));
			// Option 2 - IO1 選擇開關/訊號/LED輸出 設定
			data[ADDRESS_OPTION + 0x01] = (byte)(this.GetInputTypeValue(pins[PinType.IO1].InputOption.InputType.Value) << 4);
			// Option 3 - 是否循環
			data[ADDRESS_OPTION + 0x02] = (byte)(option.PowerOnLoop.Value == SwitchType.ON ? 0x10 : 0x00);
			// Option 4 - 撥放速度
			data[ADDRESS_OPTION + 0x03] = (byte)(this.PlaySpeedTable[option.PlaySpeed.Value]);
			// These flags are added to the play-speed table value, so they rely on that value
			// leaving bits 0x10 and 0x20 clear.
			if (option.PowerOnPlay.Value == SwitchType.OFF)
			{
				data[ADDRESS_OPTION + 0x03] += 0x10;
			}
			if (option.PowerOnLoop.Value == SwitchType.OFF && option.PowerOnPlay.Value == SwitchType.OFF)
			{
				data[ADDRESS_OPTION + 0x03] += 0x20;
			}
			// Option 5 - IO2 下拉/上拉 + 去彈跳動設定
			data[ADDRESS_OPTION + 0x04] = (byte)(this.GetInputOptionValue(pins[PinType.IO2].InputOption));
			// Option 6 - IO2 選擇開關/訊號/LED輸出 設定
			data[ADDRESS_OPTION + 0x05] = (byte)(this.GetInputTypeValue(pins[PinType.IO2].InputOption.InputType.Value));
			// Option 7 - IO1/IO2 輸出型態
			data[ADDRESS_OPTION + 0x06] = (byte)(this.GetOutputTypeValue(pins[PinType.IO1].OutputOption.OutputType.Value));
			// IO1's output code fills the low nibble and IO2's the high nibble; all codes are at
			// most 7.
			data[ADDRESS_OPTION + 0x06] += (byte)(this.GetOutputTypeValue(pins[PinType.IO2].OutputOption.OutputType.Value) << 4);
			// Option 8 - 工作模式/IO初始狀態
			data[ADDRESS_OPTION + 0x07] = (byte)(pins[PinType.IO1].IO.Value == PinIoModeType.Input ? 0x01 : 0);
			// Bit 0 marks IO1 as input and bit 1 marks IO2 as input.
			data[ADDRESS_OPTION + 0x07] += (byte)((pins[PinType.IO2].IO.Value == PinIoModeType.Input ? 0x01 : 0) << 1);
			// Option 9 - 設定內部IC回授
			data[ADDRESS_OPTION + 0x08] = (byte)(this.GetInternalFeedbackValue(option.InternalFeedback.Value));
			// Option 10 - 設定 S6/4 環境設定
			data[ADDRESS_OPTION + 0x09] = (byte)(this.GetS64Value(option, project.Pins) ? 0x01 : 0);
			// Bit 0 comes from GetS64Value; toggling on adds 0x02 with sequencing off or 0x06 with
			// it on.
			if (option.ToggleOnOff.Value == SwitchType.OFF)
			{
				data[ADDRESS_OPTION + 0x09] += 0x00;
			}
			else
			{
				if (option.SentenceSeq.Value == SwitchType.OFF)
				{
					data[ADDRESS_OPTION + 0x09] += 0x02;
				}
				else if (option.ToggleOnOff.Value == SwitchType.ON && option.SentenceSeq.Value == SwitchType.ON)
				{
					data[ADDRESS_OPTION + 0x09] += 0x06;
				}
			}
			data[ADDRESS_OPTION + 0x0E] = 0x05;

			// Option 設定 語音選擇
			data[ADDRESS_OPTION + 0x18] = (byte)GetEVSelectionCode(project.Chip.ICSeries);
			// 以下 2 byte 固定
			data[ADDRESS_OPTION + 0x1E] = 0x76;
			data[ADDRESS_OPTION + 0x1F] = 0x80;

			// 電壓值支援ICE載入, 目前是VDD=4.8
			// Option 設定 LVR VDD Voltage
			data[ADDRESS_OPTION + 0x200] = (byte)(option.VDD.Value == VoltageType.ICE ? 0x45 : 0x30);

			// Option 設定 Play Speed
			var playSpeed = GetHexadecimalValue(project.Chip.ICSeries, option.PlaySpeed.Value);
			// The play-speed value is stored high byte first across two bytes.
			data[ADDRESS_OPTION + 0x201] = (byte)((playSpeed >> 8) & 0xFF);
			data[ADDRESS_OPTION + 0x202] = (byte)((playSpeed >> 0) & 0xFF);

			// LVR Voltage
			switch (option.LVRVoltage.Value)
			{
				// These codes use only bits 0..2 of byte 0x204, which the 0xF8 mask clears, so the
				// anti-noise bits set below are not disturbed.
				case VoltageType.OP1V9:
					data[ADDRESS_OPTION + 0x204] &= 0xF8;
					data[ADDRESS_OPTION + 0x204] |= 0x05;
					break;
				case VoltageType.OP2V0:
					data[ADDRESS_OPTION + 0x204] &= 0xF8;
					data[ADDRESS_OPTION + 0x204] |= 0x04;
					break;
				case VoltageType.OP2V1:
					data[ADDRESS_OPTION + 0x204] &= 0xF8;
					data[ADDRESS_OPTION + 0x204] |= 0x03;
					break;
				case VoltageType.OP2V2:
					data[ADDRESS_OPTION + 0x204] &= 0xF8;
					data[ADDRESS_OPTION + 0x204] |= 0x02;
					break;
				case VoltageType.OP2V3:
					data[ADDRESS_OPTION + 0x204] &= 0xF8;
					data[ADDRESS_OPTION + 0x204] |= 0x01;
					break;
				default:
					// VDD-4V8=OP 2V25
					data[ADDRESS_OPTION + 0x204] &= 0xF8;
					data[ADDRESS_OPTION + 0x204] |= 0x07;
					break;
			}

			// Option 設定 防爆音 (Amp Output)
			switch (option.PWMAntiNoise.Value)
			{
				// The 0xE7 mask clears only bits 3..4, so the voltage code written above survives;
				// anything other than 60 dB or 30 dB sets both bits.
				case Decibel._60dB:
					data[ADDRESS_OPTION + 0x204] &= 0xE7;
					data[ADDRESS_OPTION + 0x204] |= 0x10;
					break;
				case Decibel._30dB:
					data[ADDRESS_OPTION + 0x204] &= 0xE7;
					data[ADDRESS_OPTION + 0x204] |= 0x08;
					break;
				default:
					data[ADDRESS_OPTION + 0x204] &= 0xE7;
					data[ADDRESS_OPTION + 0x204] |= 0x18;
					break;
			}

			// 其他固定開啟的 OPTION
			data[ADDRESS_OPTION + 0x203] = 0x03;
		}

		/// <summary>
		/// Returns a 2-bit code, 0 for any type not listed; option 2 shifts it into the high nibble
		/// for IO1 while option 6 stores IO2's code unshifted.
		/// </summary>
		private int GetInputTypeValue(PinInputType type)
		{
			if (type == PinInputType.Slider)
			{
				return 0x03;
			}
			else if (type == PinInputType.KPSA42)
			{
				return 0x01;
			}
			else if (type == PinInputType.KPSL40)
			{
				return 0x02;
			}

			return 0x00;
		}

		/// <summary>
		/// Builds a 4-bit flag set, e.g. edge trigger plus debounce gives 0x09.
		/// </summary>
		private int GetInputOptionValue(NY3PinInputOption option)
		{
			int value = 0;
			if (option.TriggerMode.EL.Value == PinTriggerMode1.Edge)
			{
				value += 0x01;
			}
			if (option.TriggerMode.UH.Value == PinTriggerMode2.H)
			{
				value += 0x02;
			}
			if (option.TriggerMode.RI.Value == PinTriggerMode3.Reset)
			{
				value += 0x04;
			}
			if (option.Debounce.Value == DebounceType.ON)
			{
				value += 0x08;
			}

			return value;
		}

		/// <summary>
		/// Maps each output type to a 3-bit code so that two fit in one option byte; unlisted types
		/// give 0.
		/// </summary>
		private int GetOutputTypeValue(PinOutputType type)
		{
			if (type == PinOutputType.LH)
			{
				return 0x01;
			}
			else if (type == PinOutputType.PWM)
			{
				return 0x02;
			}
			else if (type == PinOutputType.PWM1)
			{
				return 0x03;
			}
			else if (type == PinOutputType.Led)
			{
				return 0x04;
			}
			else if (type == PinOutputType.HLed)
			{
				return 0x05;
			}
			else if (type == PinOutputType.H)
			{
				return 0x06;
			}
			else if (type == PinOutputType.L)
			{
				return 0x07;
			}

			return 0x00;
		}

		/// <summary>
		/// Starts from all three bits clear and sets every bit except the one matching the chosen
		/// Off_n value, so Off_2 gives 0x05 and any other value, such as On, gives 0x07.
		/// </summary>
		private int GetInternalFeedbackValue(InternalFeedbackType type)
		{
			int value = 0x00;
			if (type != InternalFeedbackType.Off_1)
			{
				value += 0x01;
			}
			if (type != InternalFeedbackType.Off_2)
			{
				value += 0x02;
			}
			if (type != InternalFeedbackType.Off_3)
			{
				value += 0x04;
			}

			return value;
		}

		/// <summary>
		/// Bits 1 and 2 are set when IO1 or IO2 is not driven by its own QIO signal, bits 3 and 4
		/// when its signal enum value is 0; bit 0 stays free for the end flag.
		/// </summary>
		private int GetStepIOOutput(NY3Step step)
		{
			return (((step.OutputSignal[PinType.IO1].Value == StepOutputSignalType.QIO1) ? 0 : 1) << 1)
				+ (((step.OutputSignal[PinType.IO2].Value == StepOutputSignalType.QIO2) ? 0 : 1) << 2)
				+ (((step.OutputSignal[PinType.IO1].Value == 0) ? 1 : 0) << 3)
				+ (((step.OutputSignal[PinType.IO2].Value == 0) ? 1 : 0) << 4);
		}

		/// <summary>
		/// Returns true in three pin and option combinations: both IOs output with power-on play
		/// off, feedback on and toggling on; IO1 input and IO2 output with power-on play on,
		/// feedback On or Off_1, and both toggling and sequencing on; or IO1 output and IO2 input
		/// with feedback, toggling and sequencing all on.
		/// </summary>
		private bool GetS64Value(NY3Option option, PinsCollection pins)
		{
			// 換一組, 語音撥完後IO自動切換, 需撥完才停止
			if (pins[PinType.IO2].IO.Value == PinIoModeType.Output && pins[PinType.IO1].IO.Value == PinIoModeType.Output && option.PowerOnPlay.Value == SwitchType.OFF && option.InternalFeedback.Value == InternalFeedbackType.On && option.ToggleOnOff.Value == SwitchType.ON)
			{
				return true;
			}
			if (pins[PinType.IO2].IO.Value == PinIoModeType.Output && pins[PinType.IO1].IO.Value == PinIoModeType.Input && option.PowerOnPlay.Value == SwitchType.ON)
			{
				if (option.InternalFeedback.Value == InternalFeedbackType.On || option.InternalFeedback.Value == InternalFeedbackType.Off_1)
				{
					if (option.ToggleOnOff.Value == SwitchType.ON && option.SentenceSeq.Value == SwitchType.ON)
					{
						return true;
					}
				}
			}
			// 同一組, 語音撥完後IO自動切換, 需撥完才停止
			if (pins[PinType.IO2].IO.Value == PinIoModeType.Input && pins[PinType.IO1].IO.Value == PinIoModeType.Output && option.InternalFeedback.Value == InternalFeedbackType.On && option.ToggleOnOff.Value == SwitchType.ON && option.SentenceSeq.Value == SwitchType.ON)
			{
				return true;
			}

			return false;
		}

		private static NY3BBStep GetStep(QSpeechProject project, NY3Step step, bool endStep)
		{
			NY3Option option = (NY3Option)project.Option;
			NY3BBStep ny0x02Step = new NY3BBStep();

			// Sentence numbers are 1-based from SentenceNO only when sequencing is off; with it on
			// every step reports sentence 1.
			ny0x02Step.Sentence = option.SentenceSeq.Value == SwitchType.OFF ? step.SentenceNO + 1 : 1;
			ny0x02Step.SectionType = 0;
			ny0x02Step.SectionIndex = step.Section.Value.Index;
			ny0x02Step.PlaySpeed = (int)step.PlaySpeed.Value;
			ny0x02Step.IsEnd = endStep;
			ny0x02Step.OutputSignal[PinType.IO1] = step.OutputSignal[PinType.IO1].Value.GetDescription();
			ny0x02Step.OutputSignal[PinType.IO2] = step.OutputSignal[PinType.IO2].Value.GetDescription();

			return ny0x02Step;
		}
		#endregion
	}
}
