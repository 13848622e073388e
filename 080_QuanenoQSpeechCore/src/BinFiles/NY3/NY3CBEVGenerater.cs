/*
 * Assembles an NY3CB EV image for a Q-Speech project and fills the bin-file record that goes with
 * it. Build lays out a 0x400-byte header (sentence start table, scale tables and option bytes),
 * then the step area at 0x400, then the encoded voice data, and then pads and patches the tail.
 * The calls must run in order: GenerateVoiceData sets each section's Address and the one-wire
 * voice address, GenerateStep reads those and records the step and one-wire step addresses, and
 * GenerateStartTable reads those in turn. CaculateStepSize follows GenerateStep's layout, so the
 * voice area can be placed before any step exists and ROM use can be estimated without building.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Resources = Quaneno.QSpeech.Core.Properties.Resources;
using QuanenoOptionFactory = Quaneno.QSpeech.Core.Factory.OptionFactory;
using QuanenoBinFileFactory = Quaneno.QSpeech.Core.Factory.BinFileFactory;
using QuanenoMessageFactory = Quaneno.QSpeech.Core.Factory.MessageFactory;
using QuanenoMaskRomManager = Quaneno.Core.MaskRomManager;

namespace Quaneno.QSpeech.Core.BinFiles.NY3 {

	/// <summary>
	/// One-wire addresses are kept as instance state that later stages of the same Build read back.
	/// </summary>
	internal class NY3CBEVGenerater : AbstractNY3CBEVGenerater {

		#region Fields

		/// <summary>
		/// Header layout in the first 0x400 bytes: two-byte start entries from 0x0000, the IO1, IO2
		/// and power-on-play entries at 0x3A, 0x3C and 0x3E, scale tables at 0x80, 0x100 and 0x200,
		/// and option bytes at 0xE0..0xFF. Steps begin at 0x400.
		/// </summary>
		protected const int ADDRESS_START_TABLE_OKY = 0x0000;
		protected const int ADDRESS_START_TABLE_IO1 = 0x003A;
		protected const int ADDRESS_START_TABLE_IO2 = 0x003C;
		protected const int ADDRESS_START_TABLE_POP = 0x003E;
		protected const int ADDRESS_OPTION = 0x00E0;
		private const int ADDRESS_SCALE_1_CYCLE_DUAL_SIDE = 0x0080;
		private const int ADDRESS_SCALE_2_CYCLE_DUAL_SIDE = 0x0100;
		private const int ADDRESS_SCALE_2_CYCLE_SINGLE_SIDE = 0x0200;
		protected const int ADDRESS_STEP_AND_VOICE_ROM = 0x0400;
		public const int STEP_LENGTH = 0x08;         // 單個 Step 的長度
		/// <summary>
		/// Start-table entries store addresses in units of this value, so each sentence is padded
		/// to begin on a 0x20 boundary.
		/// </summary>
		public const int STEP_ALIGNMENT = 0x20;      // Step 内聲音的對齊位址

		protected const int START_TABLE_LENGTH = 0x02; // 單個 Section 起始位址的長度

		#endregion

		#region Properties

		/// <summary>
		/// Maps a PlaySpeed to a code: bit 0 goes into step byte 4 and the remaining bits, shifted
		/// right once, go into step byte 3.
		/// </summary>
		protected PlaySpeedTable_NY3CB PlaySpeedTable { get; }

		/// <summary>
		/// Caps the number of trigger start entries written and the trigger range stored in option
		/// byte 0xF2.
		/// </summary>
		protected virtual int MaxSentenceCount {
			get {
				return QuanenoOptionFactory.GetMaxSentenceCount(ChipSeries.NY3CB, StepTableType.Master);
			}
		}

		/// <summary>
		/// Start of the one-wire mute block in the image. GenerateVoiceData sets it, and the
		/// virtual one-wire steps built in GenerateStep read it.
		/// </summary>
		protected int OneWireVoiceAddress { get; private set; }

		/// <summary>
		/// Image address of the odd-phase one-wire step. GenerateStep sets it, and the trigger
		/// start entries read it only when one-wire is enabled.
		/// </summary>
		protected int OneWireOddStepAddress { get; private set; }

		/// <summary>
		/// Image address of the one-wire end step. It becomes the IO1 start entry when one-wire is
		/// enabled.
		/// </summary>
		protected int OneWireEndStepAddress { get; private set; }

		#endregion

		#region Public Methods

		internal NY3CBEVGenerater()
			: base() {
			this.PlaySpeedTable = new PlaySpeedTable_NY3CB();
		}

		/// <summary>
		/// Voice data comes first because it places every section and sets its Address. Steps come
		/// next, encoding those addresses and setting step and one-wire addresses, and the header
		/// pieces that read them follow. GenerateOption runs after GenerateScale, so its writes at
		/// 0xE0..0xFF replace any scale bytes that reach that far.
		/// </summary>
		public override byte[] Build(QSpeechProject project) {
			CheckProjectForBuild(project);

			// 生成所有聲音數據
			byte[] voiceData = GenerateVoiceData(project, ADDRESS_STEP_AND_VOICE_ROM);

			// 生成句
			IEnumerable<byte> step = GenerateStep(project);

			// 初始化 OTP EV 的數組
			byte[] ev = new byte[ADDRESS_STEP_AND_VOICE_ROM];

			// 先清除
			ByteArrayMethod.Clear(ev, 0, ev.Length);

			// 生成起始位址表
			GenerateStartTable(ev, project);

			// 生成分頻表
			GenerateScale(ev);

			// 生成 Option
			GenerateOption(ev, project);

			// 生成最終的 EV 數據
			List<byte> evData = new List<byte>();
			// Resulting image: header at 0x000..0x3FF, steps from 0x400, and voice data right
			// after the aligned step area.
			evData.AddRange(ev);
			evData.AddRange(step);
			evData.AddRange(voiceData);

			// Pads with 0xFF so that offsets 0x210A..0x2118 exist even for a small project. A
			// larger image gets no padding, and those offsets then hold step or voice bytes.
			while (evData.Count < 0x2119) {
				evData.Add(0xFF);
			}

			// Stack Point 定址
			evData[0x210A] = (byte)(evData[0x210A] & 0x0F);
			// Each patched byte keeps its low nibble and gets a fixed high nibble. For an 0xFF pad
			// byte this gives 0x8F, 0x4F and 0x0F.
			evData[0x210A] = (byte)(evData[0x210A] + 0x80);
			evData[0x210B] = (byte)(evData[0x210B] & 0x0F);
			evData[0x210B] = (byte)(evData[0x210B] + 0x40);
			evData[0x210C] = (byte)(evData[0x210C] & 0x0F);
			evData[0x210C] = (byte)(evData[0x210C] + 0x00);

			// Data Table 定址
			evData[0x2118] = (byte)(evData[0x2118] & 0x0F);
			// The low nibble is kept and the selection code for the IC series is added on top, so
			// an 0xFF pad byte becomes 0x0F plus that code.
			evData[0x2118] = (byte)(evData[0x2118] + (byte)GetEVSelectionCode(project.Chip.ICSeries));

			return evData.ToArray();
		}
		/// <summary>
		/// Estimates ROM use without building. It sums each section's encoded length rounded up to
		/// the mask ROM's voice alignment, adds the one-wire mute block if enabled, and adds the
		/// step area as CaculateStepSize lays it out. OTP chips are measured against the
		/// recommended IC.
		/// </summary>
		public override int CaculateTotalROMSize(QSpeechProject project) {
			NY3Option option = (NY3Option)project.Option;

			// 創建用於操作的 IC 對象
			ICBody body = project.Chip.IsOTP ? project.Chip.RecommedIC : project.Chip.Value;

			// 計算總共使用的大小
			int result = project.VoiceSection.Items.Sum(section => CaculateVoiceSize(body, section));

			// 如果有設置 1 Wire 功能，則加上靜音區塊的長度
			if (option.OneWire.Value == SwitchType.Enable) {
				result += this.Alignment(Properties.Resources.NY3C_Mute_Section_EvData.Length, body);
			}

			result += CaculateStepSize(project);

			return result;
		}
		/// <summary>
		/// A section with no encoded data counts as zero; otherwise its length is rounded up. For
		/// example, 0x130 bytes with alignment 0x100 gives 0x200.
		/// </summary>
		public override int CaculateVoiceSize(ICBody body, NY3Section section) {
			if (section.EncodeData_EV == null) {
				return 0;
			}

			return Alignment(section.EncodeData_EV.Length, body);
		}
		/// <summary>
		/// Fills the bin-file record that describes the image: chip info, tool version, voice and
		/// mute sections, master sentences and pin ranges. The EV and OTP bytes are attached as
		/// passed in.
		/// </summary>
		public override NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp) {

			// An Unknown series from the mask ROM lookup falls back to NY3CB.
			Quaneno.Core.ChipSeries chipSeries = QuanenoMaskRomManager.GetBody(project.Chip.List[project.Chip.Value].Text).Series;

			NY3CBBinFile bin = new NY3CBBinFile(
				new BinFileInfo($"{project.Chip.Value}", string.Empty, chipSeries == Quaneno.Core.ChipSeries.Unknown ? Quaneno.Core.ChipSeries.NY3CB : chipSeries, project.Info.Client.Value),
				new AssemblyProductAttribute("Q-Speech"),
				QuanenoBinFileFactory.QuanenoProductVersion);

			// The recommended IC is named only when its used ROM fits within its ROM size;
			// otherwise the field is left empty.
			bin.QSpeechBinFileInfo.RecommendedIC = project.Chip.RecommedIC_RomUsed <= project.Chip.RecommedIC_RomSize ? EnumEx.GetDescription(project.Chip.RecommedIC) : string.Empty;
			bin.QSpeechBinFileInfo.RecommendedUsedRom = project.Chip.RecommedIC_RomUsed;
			bin.QSpeechBinFileInfo.UsedRom = project.Chip.RomUsed;
			bin.QSpeechBinFileInfo.SupportReadCodeChecksum = false;

			QuanenoRiffToolInfo quanenoRiffTool = new QuanenoRiffToolInfo();
			ProductVersion version = new ProductVersion(QuanenoBinFileFactory.QuanenoProductVersion.Major, QuanenoBinFileFactory.QuanenoProductVersion.Minor, QuanenoBinFileFactory.QuanenoProductVersion.Build, QuanenoBinFileFactory.QuanenoProductVersion.Revision);
			quanenoRiffTool.Tools.Add("Q-Speech " + version.FullVersion);
			bin.ExternChunk.Add(quanenoRiffTool);

			AddExternChunkSupportCodeChecksum(bin);

			// Voice sections are listed only when they have a file name or a positive mute length.
			// JumpRomSize adds the mute length to the encoded length, while TestJumpRomSize leaves
			// it out.
			foreach (NY3Section section in project.VoiceSection.Items.Where(section => section.FileName != string.Empty || section.Mute.Value > 0)) {
				bin.VoiceSections.Add(new NY3VoiceSection() {
					FilePath = section.Path.Value,
					FileName = section.FileName,
					SampleRate = section.SampleRate,
					PlaySpeed = (int)section.PlaySpeed.Value,
					Factor = EnumEx.GetDescription(section.Factor.Value),
					SourceLength = section.SourceData.Length,
					JumpRomSize = section.EncodeData_EV.Length + section.Mute.Value,
					TestJumpRomSize = section.EncodeData_EV.Length,
					SectionRomCount = section.RomSize_EV / project.Chip.VoiceLengthAligment,
					RomSize = section.RomSize_EV,
					OtpRomSize = section.RomSize_OTP,
					BaseMute = (byte)section.BaseMute
				});
			}

			// Only mute sections with a positive length are listed.
			foreach (NY3Section section in project.MuteSection.Items.Where(section => section.Mute.Value > 0)) {
				bin.MuteSections.Add(new MuteSection() {
					MuteLength = section.Mute.Value,
					PlaySpeed = (int)section.PlaySpeed.Value,
				});
			}

			// Only the master table is copied, and only when it is enabled. Its steps become
			// NY3CBStep records through GetStep.
			Dictionary<NY3StepTable, List<IStep>> sentences = new() {
				{ project.Sentences[StepTableType.Master], bin.Sentences[StepTableType.Master] },
			};

			foreach (KeyValuePair<NY3StepTable, List<IStep>> table in sentences) {
				if (table.Key.Enabled) {
					foreach (NY3Step step in table.Key) {
						table.Value.Add(this.GetStep(step));
					}
				}
			}

			Dictionary<PinType, StepTableType> dict = new() {
				{ PinType.Trigger, StepTableType.Master },
			};

			foreach (KeyValuePair<PinType, StepTableType> pin in dict) {

				NY3Pin tempPin = project.Pins[pin.Key] as NY3Pin;

				// A range of -1 marks a missing pin or a disabled range. The same rule holds for
				// IO1, IO2 and the power-on-play sentence below.
				bin.Range[pin.Value] = tempPin != null && tempPin.Range.Enabled ? tempPin.Range.Value : -1;
			}

			foreach (PinType type in new PinType[] { PinType.IO1, PinType.IO2 }) {

				NY3Pin pin = project.Pins[type] as NY3Pin;

				bin.Pin_Sentence[type].Range = pin != null && pin.Range.Enabled ? pin.Range.Value : -1;
			}

			bin.POP_Sentence.Range = project.Sentences.POPSentence.Enabled ? project.Sentences.POPSentence.Value : -1;

			bin.EvData = ev;
			bin.OtpData = otp;

			return bin;
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Builds one 8-byte mute step in GenerateStep's layout: bit 3 of byte 4 is the end flag,
		/// bit 1 is the trigger-None bit, and bit 2 (voice) stays clear. Through GenerateStep's
		/// mute formula, bytes 5..7 decode to length 0x80 when byte 5 is 0x0E (0xFFE &lt;&lt; 7 =
		/// 0x7FF00 = 0x80000 - 0x80 - 0x80) and to length 0 when it is 0x0F.
		/// </summary>
		protected IEnumerable<byte> GenerateVirtualMuteSection(bool isEndStep = true, bool isZeroMute = false) {
			return new List<byte>() {
				0xFF,
				0xFF,
				0x0F,
				(byte)(this.PlaySpeedTable[PlaySpeed.F13300] >> 0x01),
				(byte)(0x02 | (isEndStep ? 0x08 : 0x00) | (this.PlaySpeedTable[PlaySpeed.F13300] & 0x01)),
				(byte)(isZeroMute ? 0x0F : 0x0E),
				0x0F,
				0x0F,
			};
		}

		/// <summary>
		/// Concatenates every section's encoded data, starting at the first address after the step
		/// area. Each section is padded to the chip's voice alignment with 0x0F, and its start is
		/// stored in section.Address for GenerateStep. When one-wire is enabled, the one-wire mute
		/// block is appended last and padded with 0xFF.
		/// </summary>
		protected override byte[] GenerateVoiceData(QSpeechProject project, int address) {
			// 加上句區域的總長度
			address += CaculateStepSize(project);

			int voiceAligment = project.Chip.VoiceLengthAligment;

			List<byte> data = new List<byte>();

			// Voice Section 轉換成對應的 Byte Array，並且要保存各Voice Section的開始位置
			foreach (NY3Section section in project.VoiceSection.Items) {
				// Example: with the step area ending at 0x800, a first section of 0x150 bytes and
				// alignment 0x100, the section starts at 0x800 and the next one at 0xA00.
				section.Address = address + data.Count;

				data.AddRange(section.EncodeData_EV);

				while (data.Count % voiceAligment > 0) {
					data.Add(0x0F);
				}
			}

			if (project.Option is NY3Option option && option.OneWire?.Value == SwitchType.Enable) {
				this.OneWireVoiceAddress = address + data.Count;
				data.AddRange(Properties.Resources.NY3C_Mute_Section_EvData);

				while (data.Count % voiceAligment > 0) {
					data.Add(0xFF);
				}
			}

			return data.ToArray();
		}

		/// <summary>
		/// Throws with the matching error message when the master table exceeds its sentence or
		/// step limit. It also throws when the trigger range, any other pin range or the
		/// power-on-play sentence fails CheckForSetneceRange.
		/// </summary>
		protected override void CheckProjectForBuild(QSpeechProject project) {
			base.CheckProjectForBuild(project);

			Dictionary<PinType, NY3Pin> pins = QuanenoOptionFactory.GetPins<NY3Pin>(project.Pins);

			if (project.Sentences[StepTableType.Master].SentenceCount > project.Sentences[StepTableType.Master].MaxSentenceCount) {
				throw new Exception(QuanenoMessageFactory.GetMessage(ErrorCode.E0052,
					$"{project.Sentences[StepTableType.Master].MaxSentenceCount}"));
			}

			// The step limit is checked against the padded step area converted to 8-byte slots, so
			// alignment padding counts toward it.
			if (this.CaculateStepCount(project) > project.Sentences[StepTableType.Master].MaxStepCount) {
				throw new Exception(QuanenoMessageFactory.GetMessage(ErrorCode.E0053,
					$"{project.Sentences[StepTableType.Master].MaxStepCount}"));
			}

			// Trigger
			if (!this.CheckForSetneceRange(pins[PinType.Trigger].Range)) {
				throw new Exception(QuanenoMessageFactory.GetMessage(ErrorCode.E0024,
						pins[PinType.Trigger].Text, pins[PinType.Trigger].InputOption.TriggerFunction.List[pins[PinType.Trigger].InputOption.TriggerFunction.Value].Text, string.Empty));
			}

			// Input、IO1、IO2
			foreach (KeyValuePair<PinType, NY3Pin> pin in pins.Where(pin => pin.Key != PinType.Trigger)) {
				if (!this.CheckForSetneceRange(pin.Value.Range)) {
					throw new Exception(QuanenoMessageFactory.GetMessage(ErrorCode.E0033, pin.Value.Text, string.Empty));
				}
			}

			// POP
			if (!this.CheckForSetneceRange(project.Sentences.POPSentence)) {
				throw new Exception(QuanenoMessageFactory.GetMessage(ErrorCode.E0033, "POP", string.Empty));
			}
		}

		/// <summary>
		/// Stores an address in 0x20 units as two nibbles: bits 5..8, then bits 9..12. Example:
		/// 0x460 &gt;&gt; 5 = 0x23, so the bytes are 0x03 and 0x02. Bits below 5 and above 12 are
		/// dropped.
		/// </summary>
		protected override void GenerateStartTable(byte[] data, int address, int value) {
			data[address] = (byte)((value >> 0x05) & 0x0F);
			data[address + 1] = (byte)((value >> 0x09) & 0x0F);
		}

		/// <summary>
		/// Converts the step area size into 8-byte slots after removing the 0x20 reserve block. For
		/// example, 0x80 bytes gives (0x80 - 0x20) / 8 = 12; padding slots are counted too.
		/// </summary>
		protected int CaculateStepCount(QSpeechProject project) {
			int temp = this.CaculateStepSize(project);

			if (temp != 0) {
				temp -= STEP_ALIGNMENT;
			}

			return temp / STEP_LENGTH;
		}

		/// <summary>
		/// Rounds up to the voice alignment of the chip's mask ROM. When no NY3 mask ROM matches,
		/// the length is returned unrounded.
		/// </summary>
		private int Alignment(int length, ICBody body) {
			NY3MaskRom maskRom = QuanenoMaskRomManager.GetBody($"{body}") as NY3MaskRom;

			if (maskRom == null) {
				return length;
			}

			return this.Alignment(length, maskRom.VoiceAlignment);
		}

		/// <summary>
		/// Rounds length up to a multiple of alignment: 0x2A with 0x20 gives 0x2A + (0x20 - 0x0A) =
		/// 0x40. An exact multiple is returned unchanged.
		/// </summary>
		private int Alignment(int length, int alignment) {
			return length + (length % alignment != 0 ? alignment - length % alignment : 0);
		}

		/// <summary>
		/// Odd-phase one-wire step: a voice step at F6700 with the end flag set (0x0C in byte 4)
		/// that targets the one-wire mute block. Its address uses the same (address - 0x80)
		/// &gt;&gt; 7 nibble split as ordinary voice steps.
		/// </summary>
		private IEnumerable<byte> GenerateVirtualOneWireOddSection() {
			int address = this.OneWireVoiceAddress - 0x80;

			return new List<byte>() {
				0xFF,
				0xFF,
				0x0F,
				(byte)(this.PlaySpeedTable[PlaySpeed.F6700] >> 0x01),
				(byte)(0x0C | (this.PlaySpeedTable[PlaySpeed.F6700] & 0x01)),
				(byte)(address >> 0x07 & 0x0F),
				(byte)(address >> 0x0B & 0x0F),
				(byte)(address >> 0x0F & 0x0F),
			};
		}

		/// <summary>
		/// Even-phase one-wire step: same target as the odd step, but at F12000 and without the end
		/// flag (0x04). GenerateStep places it just before each sentence's own steps.
		/// </summary>
		private IEnumerable<byte> GenerateVirtualOneWireEvenSection() {
			int address = this.OneWireVoiceAddress - 0x80;

			return new List<byte>() {
				0xFF,
				0xFF,
				0x0F,
				(byte)(this.PlaySpeedTable[PlaySpeed.F12000] >> 0x01),
				(byte)(0x04 | (this.PlaySpeedTable[PlaySpeed.F12000] & 0x01)),
				(byte)(address >> 0x07 & 0x0F),
				(byte)(address >> 0x0B & 0x0F),
				(byte)(address >> 0x0F & 0x0F),
			};
		}

		/// <summary>
		/// One-wire end step: same target at F24000, with the end, voice and trigger-None bits all
		/// set (0x0E).
		/// </summary>
		private IEnumerable<byte> GenerateVirtualOneWireEndSection() {
			int address = this.OneWireVoiceAddress - 0x80;

			return new List<byte>() {
				0xFF,
				0xFF,
				0x0F,
				(byte)(this.PlaySpeedTable[PlaySpeed.F24000] >> 0x01),
				(byte)(0x0E | (this.PlaySpeedTable[PlaySpeed.F24000] & 0x01)),
				(byte)(address >> 0x07 & 0x0F),
				(byte)(address >> 0x0B & 0x0F),
				(byte)(address >> 0x0F & 0x0F),
			};
		}

		/// <summary>
		/// Follows GenerateStep's layout byte for byte. Per sentence it counts 0x20 of one-wire
		/// preamble if enabled plus 8 bytes per step that has a section, then rounds to 0x20. After
		/// the sentences come two one-wire steps, each rounded to 0x20, then 0x20 for the reserve
		/// block, then rounding to the voice alignment.
		/// </summary>
		private int CaculateStepSize(QSpeechProject project) {
			NY3Option option = (NY3Option)project.Option;

			// 計算所有的 STEP 所需要的長度
			if (project.Sentences[StepTableType.Master].SentenceCollection != null) {
				int result = 0;

				foreach (NY3Sentence sentence in project.Sentences[StepTableType.Master].SentenceCollection) {
					// 放 OneWire 脈衝
					if (option != null && option.OneWire?.Value == SwitchType.Enable) {
						result += STEP_ALIGNMENT;
					}

					foreach (NY3Step step in sentence.Where(step => step.Section.Value != null)) {
						if (step.Section.Value.SectionType == SectionType.Voice) {
							result += STEP_LENGTH;
						}

						// Every other step is counted once too, as GenerateStep writes one
						// 8-byte step for each.
						else {
							result += STEP_LENGTH;
						}
					}

					// Example without one-wire: sentences of 3 and 5 steps give 0x18, rounded to
					// 0x20, then 0x20 + 0x28 = 0x48, rounded to 0x60. The reserve block brings it
					// to 0x80 before voice alignment.
					result = this.Alignment(result, STEP_ALIGNMENT);
				}

				// 放 OneWire 脈衝終止
				if (option != null && option.OneWire?.Value == SwitchType.Enable) {
					for (int i = 0; i < 2; i++) {
						result += STEP_LENGTH;
						result = this.Alignment(result, STEP_ALIGNMENT);
					}
				}

				// 放 Dummy Step
				if (result > 0) {
					// Matches the 0x20 reserve block that GenerateStep writes before the first
					// sentence.
					result += STEP_ALIGNMENT;
				}

				int voiceAligment = project.Chip.VoiceLengthAligment;

				// Voice data starts right after this, so the step area must end on the voice
				// alignment.
				result = this.Alignment(result, voiceAligment);

				return result;
			}

			return 0;
		}

		/// <summary>
		/// Fills the two-byte start entries: trigger entries from 0x0000 for sentences 0..Range,
		/// then the IO1, IO2 and power-on-play entries. Those three default to 0x400, where
		/// GenerateStep puts the reserve block.
		/// </summary>
		protected virtual void GenerateStartTable(byte[] data, QSpeechProject project) {
			bool hasOneWire = false;

			NY3Option option = project.Option as NY3Option;

			// 檢查有無 1 Wire
			if (option != null && option.OneWire?.Value == SwitchType.Enable) {
				hasOneWire = true;
			}

			// 累計設定的起始段落數
			int currentStartCount = 0;

			// 把起始段落填滿
			this.FillStartTable(data, ADDRESS_START_TABLE_OKY, ADDRESS_START_TABLE_IO1, ADDRESS_STEP_AND_VOICE_ROM);

			NY3Pin tempPin = project.Pins[PinType.Trigger] as NY3Pin;

			if (tempPin != null && tempPin.Range.Enabled) {
				// Stops at the first of these limits: the sentence count, MaxSentenceCount, or the
				// sentence after the trigger range.
				for (int i = 0; i < project.Sentences.Items[StepTableType.Master].SentenceCollection.Count && i < this.MaxSentenceCount; i++) {
					if (i > tempPin.Range.Value) {
						break;
					}

					// 如果支援 1 Wire 則放 OneWire 段落的資訊
					if (hasOneWire) {
						// With one-wire, each sentence takes two entries: offset i*4 points at the
						// odd-phase step and offset i*4+2 at the sentence start. Example: Range 14
						// writes up to offset 0x3A and the count reaches 60.
						GenerateStartTable(data, (i * 0x02 * 0x02), OneWireOddStepAddress);
						currentStartCount += 0x02;
					}

					// The sentence start is sentence[0].Address, which GenerateStep moved back
					// over the one-wire preamble, so trigger playback includes that preamble.
					GenerateStartTable(data, (i * (hasOneWire ? 0x02 : 0x01) + (hasOneWire ? 0x01 : 0x00)) * 0x02, (int)project.Sentences.Items[StepTableType.Master].SentenceCollection[i][0].Address);
					currentStartCount += 0x02;
				}
			}

			// currentStartCount holds the bytes of trigger entries written. Each later entry is
			// written only while that count has not passed its offset, so trigger entries spilling
			// to 0x3A keep IO1 from overwriting them: a count of 60 skips IO1 but still writes IO2
			// at 0x3C.
			if (currentStartCount <= ADDRESS_START_TABLE_IO1) {
				int io1value = ADDRESS_STEP_AND_VOICE_ROM;

				if (option != null && option.OneWire?.Value == SwitchType.Enable) {
					// With one-wire enabled, the IO1 entry points at the one-wire end step and the
					// IO1 pin range is ignored.
					io1value = this.OneWireEndStepAddress;
				} else {
					NY3Pin pin = project.Pins[PinType.IO1] as NY3Pin;

					if (pin != null && pin.Range.Enabled) {
						int indexV = pin.Range.Value;

						if (project.Sentences.Items[StepTableType.Master].ContainsSentenceIndex(indexV)) {
							io1value = (int)(project.Sentences.Items[StepTableType.Master].SentenceCollection[indexV][0].Address);

							if (option != null && option.OneWire?.Value == SwitchType.Enable) {
								io1value += STEP_ALIGNMENT;
							}
						}
					}
				}

				this.GenerateStartTable(data, ADDRESS_START_TABLE_IO1, io1value);
			}

			if (currentStartCount <= ADDRESS_START_TABLE_IO2) {
				int io2value = ADDRESS_STEP_AND_VOICE_ROM;

				NY3Pin pin = project.Pins[PinType.IO2] as NY3Pin;

				if (pin != null && pin.Range.Enabled) {
					int indexV = pin.Range.Value;

					if (project.Sentences.Items[StepTableType.Master].ContainsSentenceIndex(indexV)) {
						io2value = (int)(project.Sentences.Items[StepTableType.Master].SentenceCollection[indexV][0].Address);

						// Adding 0x20 skips the four-step preamble that sentence[0].Address was
						// moved back over, so IO2 starts at the sentence's first real step.
						if (option != null && option.OneWire?.Value == SwitchType.Enable) {
							io2value += STEP_ALIGNMENT;
						}
					}
				}

				GenerateStartTable(data, ADDRESS_START_TABLE_IO2, io2value);
			}

			if (currentStartCount <= ADDRESS_START_TABLE_POP) {
				int popvalue = ADDRESS_STEP_AND_VOICE_ROM;

				// Uses the power-on-play sentence only when PowerOnPlay is enabled and the index
				// exists; otherwise the entry stays 0x400.
				if (project.Option is NY3Option && ((NY3Option)project.Option).PowerOnPlay.Value == SwitchType.Enable) {
					int indexV = project.Sentences.POPSentence.Value;

					if (project.Sentences.Items[StepTableType.Master].ContainsSentenceIndex(indexV)) {
						popvalue = (int)project.Sentences.Items[StepTableType.Master].SentenceCollection[indexV][0].Address;

						// Skips the one-wire preamble, as for IO2.
						if (option != null && option.OneWire?.Value == SwitchType.Enable) {
							popvalue += STEP_ALIGNMENT;
						}
					}
				}

				GenerateStartTable(data, ADDRESS_START_TABLE_POP, popvalue);
			}
		}

		/// <summary>
		/// Writes a value as two nibble bytes, low nibble first, and advances address by 2. For
		/// example, 0xA7 gives 0x07, 0x0A.
		/// </summary>
		private void SetScaleCode(byte[] data, ref int address, int value) {
			data[address++] = (byte)(value & 0xF);
			data[address++] = (byte)((value >> 0x04) & 0xF);
		}

		/// <summary>
		/// Lays out the scale tables with two bytes per entry. The first 6 × (IndexScale width)
		/// 4-bit entries go from 0x80, the rest of that table from 0x100, and the 5-bit table from
		/// 0x200.
		/// </summary>
		private void GenerateScale(byte[] data) {
			byte[] scale;

			// 產生 4 Bits 的頻表
			scale = NY3CBOTPGenerater.GetScale_4Bits();

			int indexScaleLength = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(Quaneno.Core.ChipSeries.NY3_CB)[ScaleType.IndexScale].GetLength(1);

			// 產生 4 Bits 的頻表 (1 Cycle Dual Side)
			int address = ADDRESS_SCALE_1_CYCLE_DUAL_SIDE;

			for (int i = 0; i < indexScaleLength * 6; i++) {
				this.SetScaleCode(data, ref address, scale[i]);
			}

			// 產生 4 Bits 的頻表 (2 Cycle Dual Side)
			address = ADDRESS_SCALE_2_CYCLE_DUAL_SIDE;

			for (int i = 6 * indexScaleLength; i < scale.Length; i++) {
				this.SetScaleCode(data, ref address, scale[i]);
			}

			scale = NY3CBOTPGenerater.GetScale_5Bits();

			// 產生 5 Bits 的頻表 (2 Cycle Single Side)
			address = ADDRESS_SCALE_2_CYCLE_SINGLE_SIDE;

			foreach (byte item in scale) {
				this.SetScaleCode(data, ref address, item);
			}
		}

		protected virtual void GenerateOption(IList<byte> data, QSpeechProject project) {
			NY3Option option = (NY3Option)project.Option;

			// 取所有的 Pin
			Dictionary<PinType, NY3Pin> pins = QuanenoOptionFactory.GetPins<NY3Pin>(project.Pins);

			// 0x00E0 : PWM
			data[ADDRESS_OPTION] = (byte)(option.PWM.Value == PWMTypes.AM_DUAL_F15kHz ? 0x41 : 0x00);

			// 0x00E0[4:3] : LVR
			if (option.LVR.Value == SwitchType.Disable) {
				// 0xE0 starts as 0x41 only for the AM dual 15 kHz PWM. A disabled LVR adds bits 3
				// and 4 (0x18), so both together give 0x59.
				data[ADDRESS_OPTION] += (byte)(0x03 << 3);
			}

			// Toggle pin code in bits 5..6.
			data[0xE1] = (byte)(this.GetValue_AL(option) << 5);

			// Bit 7 is always set, and toggle, power-on loop and power-on play add bits 2, 3 and
			// 4. Example: toggle plus power-on play gives 0x80 + 0x04 + 0x10 = 0x94.
			data[0xE2] = (byte)(0x80 + (option.ToggleOnOff.Value == SwitchType.Enable ? (0x01 << 2) : 0x00) + (option.PowerOnLoop.Value == SwitchType.Enable ? (0x02 << 2) : 0x00) + (option.PowerOnPlay.Value == SwitchType.Enable ? (0x04 << 2) : 0x00));

			// Trigger pin fields: input type in bits 0..1, I/O mode in bit 2, constant-sink in bit
			// 3, internal feedback in bits 4..5 and normal-sink in bit 7. Feedback bit 4 is clear
			// only for DeviceDefault, and bit 5 only for IO2.
			data[0xE3] = (byte)(this.GetInputTypeValue(pins[PinType.Trigger].InputOption.InputType.Value)
						   + (this.GetIOModeValue(pins[PinType.Trigger].IO.Value) << 2)
						   + (this.GetSinkCurrentValue_Constant(pins[PinType.Trigger].OutputOption.SinkCurrent.Value) << 3)
						   + ((option.InternalFeedback.Value == InternalFeedbackType.DeviceDefault ? 0 : 1) << 4)
						   + ((option.InternalFeedback.Value == InternalFeedbackType.IO2 ? 0 : 1) << 5)
						   + (this.GetSinkCurrentValue_Normal(pins[PinType.Trigger].OutputOption.SinkCurrent.Value) << 7));

			// Bit 6 is clear only when internal feedback is IO1.
			data[0xE4] = (byte)((option.InternalFeedback.Value == InternalFeedbackType.IO1 ? 0 : 1) << 6);

			// IO1 fills bits 0..3 and IO2 bits 4..7 with the same input type, I/O mode and
			// constant-sink fields; IO2's constant-sink bit lands on bit 7.
			data[0xE5] = (byte)(this.GetInputTypeValue(pins[PinType.IO1].InputOption.InputType.Value)
						   + (this.GetIOModeValue(pins[PinType.IO1].IO.Value) << 2)
						   + (this.GetSinkCurrentValue_Constant(pins[PinType.IO1].OutputOption.SinkCurrent.Value) << 3)

						   + (this.GetInputTypeValue(pins[PinType.IO2].InputOption.InputType.Value) << 4)
						   + (this.GetIOModeValue(pins[PinType.IO2].IO.Value) << 6)
						   + (this.GetSinkCurrentValue_Constant(pins[PinType.IO2].OutputOption.SinkCurrent.Value) << 7));

			// Normal-sink bits of IO1 and IO2 go to bits 5 and 6.
			data[0xE6] = (byte)((this.GetSinkCurrentValue_Normal(pins[PinType.IO1].OutputOption.SinkCurrent.Value) << 5)
						   + (this.GetSinkCurrentValue_Normal(pins[PinType.IO2].OutputOption.SinkCurrent.Value) << 6));

			data[0xE7] = (byte)this.GetOutputType(pins[PinType.Trigger].OutputOption.OutputType.Value);

			data[0xE8] = (byte)(0x00 << 0);

			data[0xE9] = (byte)(0x00 << 0);

			// Output type code in bits 0..4 plus the CMOS bit at bit 5.
			data[0xEA] = (byte)(this.GetOutputType(pins[PinType.IO2].OutputOption.OutputType.Value)
						   + (this.GetBHValue(pins[PinType.IO2].OutputOption.OutputType.Value) << 5));

			// Same layout for IO1, with the anti-noise flag added at bit 6.
			data[0xEB] = (byte)(this.GetOutputType(pins[PinType.IO1].OutputOption.OutputType.Value)
						   + (this.GetBHValue(pins[PinType.IO1].OutputOption.OutputType.Value) << 5)
						   + ((option.AntiNoise.Value == SwitchType.Enable ? 1 : 0) << 6));

			// Bit 1 is set for a rising-edge trigger, bit 3 when reset is disabled, and bit 6 when
			// the power-on-play interrupt is disabled.
			data[0xEC] = (byte)(((pins[PinType.Trigger].InputOption.TriggerFunction.Value == PinTriggerFunciton.RisingEdge ? 1 : 0) << 1)
						  + ((pins[PinType.Trigger].InputOption.Reset.Value == OKYResetSwitch.Disable ? 1 : 0) << 3)
						  + ((option.POPInterrupt.Value == SwitchType.Disable ? 1 : 0) << 6));

			// Trigger mode in bits 0..2 and the inverted debounce flag at bit 3. Bytes 0xEF and
			// 0xF0 do the same for IO1 and IO2.
			data[0xED] = (byte)(this.GetTriggerModeValue(pins[PinType.Trigger].InputOption.TriggerMode) + (this.GetDebounceValue(pins[PinType.Trigger].InputOption.Debounce.Value) << 3));

			data[0xEE] = (byte)0x00;

			data[0xEF] = (byte)(this.GetTriggerModeValue(pins[PinType.IO1].InputOption.TriggerMode) + (this.GetDebounceValue(pins[PinType.IO1].InputOption.Debounce.Value) << 3));

			data[0xF0] = (byte)(this.GetTriggerModeValue(pins[PinType.IO2].InputOption.TriggerMode) + (this.GetDebounceValue(pins[PinType.IO2].InputOption.Debounce.Value) << 3));

			data[0xF1] = (byte)0x00;

			// Stores the trigger range as a start-table entry index. With one-wire each sentence
			// uses two entries, so range 5 becomes 5*2+1 = 11, the entry holding that sentence's
			// start. A disabled range gives 0.
			int triggerResult = pins[PinType.Trigger].Range.Enabled ? (pins[PinType.Trigger].Range.Value * (option.OneWire.Value == SwitchType.Enable ? 2 : 1) + (option.OneWire.Value == SwitchType.Enable ? 1 : 0)) : 0;

			// Capped at MaxSentenceCount - 1.
			triggerResult = triggerResult < this.MaxSentenceCount ? triggerResult : this.MaxSentenceCount - 1;

			data[0xF2] = (byte)triggerResult;

			data[0xF3] = (byte)0x00;

			data[0xF4] = (byte)0x00;

			// PWM anti-noise sets the top two bits: -60 gives 0x80, -30 gives 0x40, and any other
			// value gives 0x00.
			switch ((int)option.PWMAntiNoise.Value) {
				case -60:
					data[0xF4] = (byte)((data[0xF4] & 0x3F) + (0x02 << 6));
					break;
				case -30:
					data[0xF4] = (byte)((data[0xF4] & 0x3F) + (0x01 << 6));
					break;
				default:
					data[0xF4] = (byte)((data[0xF4] & 0x3F) + (0x00 << 6));
					break;
			}

			data[0xF5] = (byte)0x00;
			// One-wire sets bit 6; bit 7 may be set below by the LVR voltage.
			data[0xF5] = (byte)(data[0xF5] + ((option.OneWire.Value == SwitchType.Enable ? 1 : 0) << 6));
			data[0xF6] = (byte)0x00;
			data[0xF7] = (byte)0x40;

			// 起始位址高位元
			data[0xF8] = (byte)0x3A;

			// Bit 0 is set only when no pin uses Normal sink current.
			if (pins.All(pin => pin.Value.OutputOption.SinkCurrent.Value != SinkCurrentType.Normal)) {
				data[0xF8] += (byte)(0x01 << 0);
			}

			// DUAL_5V adds bit 2.
			if (option.VDD.Value == VoltageType.DUAL_5V) {
				data[0xF8] += (byte)(0x01 << 2);
			}

			data[0xF9] = (byte)(0x37);

			// LVR
			if (option.LVR.Value == SwitchType.Enable) {
				// The LVR voltage code sits in bits 6..7 of 0xF9 and bit 7 of 0xF5. 1.9 to 2.2 V
				// use codes 0 to 3 with 0xF5 bit 7 clear, and 2.3 and 2.4 V reuse codes 0 and 1
				// with it set. For example, LVR_2_1 makes 0xF9 = 0x37 | 0x80 = 0xB7; voltages not
				// listed leave both bytes untouched.
				switch (option.LVRVoltage.Value) {
					case VoltageType.LVR_1_9:
						data[0xF9] &= (0x3F);
						data[0xF9] |= (0x00 << 6);

						data[0xF5] &= (0x7F);
						break;
					case VoltageType.LVR_2_0:
						data[0xF9] &= (0x3F);
						data[0xF9] |= (0x01 << 6);

						data[0xF5] &= (0x7F);
						break;
					case VoltageType.LVR_2_1:
						data[0xF9] &= (0x3F);
						data[0xF9] |= (0x02 << 6);

						data[0xF5] &= (0x7F);
						break;
					case VoltageType.LVR_2_2:
						data[0xF9] &= (0x3F);
						data[0xF9] |= (0x03 << 6);

						data[0xF5] &= (0x7F);
						break;
					case VoltageType.LVR_2_3:
						data[0xF9] &= (0x3F);
						data[0xF9] |= (0x00 << 6);

						data[0xF5] &= (0x7F);
						data[0xF5] |= (0x01 << 7);
						break;
					case VoltageType.LVR_2_4:
						data[0xF9] &= (0x3F);
						data[0xF9] |= (0x01 << 6);

						data[0xF5] &= (0x7F);
						data[0xF5] |= (0x01 << 7);
						break;
				}
			}

			data[0xFE] = (byte)(0x76);

			data[0xFF] = (byte)(0x01 << 7);
		}

		/// <summary>
		/// Converts a step to its bin-file record: Sentence is one-based, and SectionType is 0 for
		/// voice and 1 for any other section. The step's section must not be null.
		/// </summary>
		private NY3CBStep GetStep(NY3Step step) {
			return new NY3CBStep() {
				Sentence = step.SentenceNO + 1,
				SectionType = (byte)((step.Section.Value.SectionType == SectionType.Voice) ? 0 : 1),
				SectionIndex = step.Section.Value.Index,
				PlaySpeed = (int)step.PlaySpeed.Value,
				IsEnd = step.IsEndStep,
				OutputSignal = {
					[PinType.Trigger] = EnumEx.GetDescription(step.OutputSignal[PinType.Trigger].Value),
					[PinType.IO1] = EnumEx.GetDescription(step.OutputSignal[PinType.IO1].Value),
					[PinType.IO2] = EnumEx.GetDescription(step.OutputSignal[PinType.IO2].Value),
				},
			};
		}

		/// <summary>
		/// The 0x20 block written first at 0x400: a zero-length mute step with the end flag,
		/// followed by 24 bytes of 0xFF. The default start entries point here.
		/// </summary>
		private IEnumerable<byte> GenerateReserveStep() {
			List<byte> data = new List<byte>(this.GenerateVirtualMuteSection(true, true));

			while (data.Count % STEP_ALIGNMENT > 0) {
				data.Add(0xFF);
			}

			return data.ToArray();
		}

		/// <summary>
		/// Writes the step area: the reserve block, then each sentence padded to 0x20, then the odd
		/// and end steps when one-wire is enabled, then 0xFF padding to the voice alignment. Along
		/// the way it sets each step's Address (0x400 + offset) and the one-wire step addresses
		/// that GenerateStartTable reads.
		/// </summary>
		private IEnumerable<byte> GenerateStep(QSpeechProject project) {
			NY3Option option = project.Option as NY3Option;

			List<byte> resultList = new List<byte>();

			resultList.AddRange(this.GenerateReserveStep());

			for (int i = 0; i < project.Sentences.Items[StepTableType.Master].SentenceCollection.Count; i++) {
				NY3Sentence sentence = (NY3Sentence)project.Sentences.Items[StepTableType.Master].SentenceCollection[i];

				// 使用 1Wire，最前面放靜音段落與偶數相位
				int alignmentStart = resultList.Count;

				// Preamble of three zero-length mute steps and the even-phase step, 0x20 bytes in
				// all, matching CaculateStepSize's per-sentence 0x20.
				if (option != null && option.OneWire?.Value == SwitchType.Enable) {
					resultList.AddRange(this.GenerateVirtualMuteSection(false, true));
					resultList.AddRange(this.GenerateVirtualMuteSection(false, true));
					resultList.AddRange(this.GenerateVirtualMuteSection(false, true));

					resultList.AddRange(this.GenerateVirtualOneWireEvenSection());
				}

				// alignmentStart now holds the preamble length: 0x20 with one-wire, 0 without.
				alignmentStart = resultList.Count - alignmentStart;

				// Steps whose Section.Value is null are skipped here, as
				// CaculateStepSize skips them.
				foreach (NY3Step step in sentence.Where(step => step.Section.Value != null)) {
					step.Address = (ADDRESS_STEP_AND_VOICE_ROM + resultList.Count);

					// Step layout: bytes 0..1 are 0xFF, byte 2 is the output code, and byte 3 is
					// the speed code >> 1. Byte 4 holds the flags (bit 3 end, bit 2 voice, bit 1
					// trigger output None, bit 0 speed code bit 0), and bytes 5..7 hold target
					// address bits 7..18 as nibbles.
					byte[] singleResult = new byte[0x08];

					singleResult[0x00] = 0xFF;
					singleResult[0x01] = 0xFF;
					singleResult[0x02] = (byte)this.GetStepOutput(step);
					singleResult[0x03] = (byte)(this.PlaySpeedTable[step.PlaySpeed.Value] >> 0x01);

					int tempValue = ((step.IsEndStep ? 0x01 : 0x00) << 0x03)
										 + (((step.Section.Value.SectionType == SectionType.Voice) ? 0x01 : 0x00) << 0x02)
										 + (((step.OutputSignal[PinType.Trigger].Value == StepOutputSignalType.None) ? 0x01 : 0x00) << 0x01)
										 + (this.PlaySpeedTable[step.PlaySpeed.Value] & 0x01);

					singleResult[0x04] = (byte)tempValue;

					if (step.Section.Value.SectionType == SectionType.Voice) {
						// Voice target is (Address - 0x80) >> 7. For example, Address 0xC80 gives
						// 0xC00 >> 7 = 0x18, so the bytes are 0x08, 0x01, 0x00.
						singleResult[0x05] = (byte)(step.Section.Value.Address - 0x80 >> 0x07 & 0x0F);
						singleResult[0x06] = (byte)(step.Section.Value.Address - 0x80 >> 0x0B & 0x0F);
						singleResult[0x07] = (byte)(step.Section.Value.Address - 0x80 >> 0x0F & 0x0F);
					} else {
						// Mute steps encode 0x80000 - 0x80 - length the same way. For example,
						// length 0x100 gives 0x7FE80 >> 7 = 0xFFD, so the bytes are 0x0D, 0x0F,
						// 0x0F.
						singleResult[0x05] = (byte)((0x80000 - step.Section.Value.Mute.Value - 0x80) >> 0x07 & 0x0F);
						singleResult[0x06] = (byte)((0x80000 - step.Section.Value.Mute.Value - 0x80) >> 0x0B & 0x0F);
						singleResult[0x07] = (byte)((0x80000 - step.Section.Value.Mute.Value - 0x80) >> 0x0F & 0x0F);
					}

					resultList.AddRange(singleResult);
				}

				if (sentence.Count > 0) {
					// Moves the first step's address back over the preamble so the trigger start
					// entry plays it; the IO2 and power-on-play entries add 0x20 back to skip it.
					sentence[0].Address -= alignmentStart;
				}

				// 規整每段落對址位
				while (resultList.Count % STEP_ALIGNMENT > 0) {
					resultList.Add(0xFF);
				}
			}

			// 使用 1Wire，最後放一個奇數相位
			if (option != null && option.OneWire?.Value == SwitchType.Enable) {
				// Recorded for the trigger start entries, where each sentence's first entry points
				// at this step.
				this.OneWireOddStepAddress = (ADDRESS_STEP_AND_VOICE_ROM + resultList.Count);

				resultList.AddRange(this.GenerateVirtualOneWireOddSection());

				// 規整對址位
				while (resultList.Count % STEP_ALIGNMENT > 0) {
					resultList.Add(0xFF);
				}
			}

			// 使用 1Wire，最後放一個結束段落
			if (option != null && option.OneWire?.Value == SwitchType.Enable) {
				// Recorded for the IO1 start entry.
				this.OneWireEndStepAddress = (ADDRESS_STEP_AND_VOICE_ROM + resultList.Count);

				resultList.AddRange(this.GenerateVirtualOneWireEndSection());

				// 規整對址位
				while (resultList.Count % STEP_ALIGNMENT > 0) {
					resultList.Add(0xFF);
				}
			}

			int voiceAligment = project.Chip.VoiceLengthAligment;

			// 規整句長度
			while (resultList.Count % voiceAligment > 0) {
				resultList.Add(0xFF);
			}

			return resultList.ToArray();
		}

		/// <summary>
		/// Byte 2 of a step. IO1 uses bits 0 and 2 (QIO1 gives 0, None 0x05, any other 0x01), and
		/// IO2 uses bits 1 and 3 (QIO2 gives 0, None 0x0A, any other 0x02). Both None gives 0x0F.
		/// </summary>
		protected virtual int GetStepOutput(NY3Step step) {
			int io1 = 0x01;

			if (step.OutputSignal[PinType.IO1].Value == StepOutputSignalType.QIO1) {
				io1 = 0x00;
			}

			if (step.OutputSignal[PinType.IO1].Value == StepOutputSignalType.None) {
				io1 = 0x05;
			}

			int io2 = 0x02;

			if (step.OutputSignal[PinType.IO2].Value == StepOutputSignalType.QIO2) {
				io2 = 0x00;
			}

			if (step.OutputSignal[PinType.IO2].Value == StepOutputSignalType.None) {
				io2 = 0x0A;
			}

			return io1 + io2;
		}

		/// <summary>
		/// Two-bit input type code: Pull_Down 3, Floating 2, Pull_Up_20K 1, and any other type 0.
		/// </summary>
		protected int GetInputTypeValue(PinInputType input) {
			if (input == PinInputType.Pull_Down) {
				return 0x03;
			}

			if (input == PinInputType.Floating) {
				return 0x02;
			}

			if (input == PinInputType.Pull_Up_20K) {
				return 0x01;
			}

			return 0x00;
		}

		/// <summary>
		/// One sink-current setting drives two bits. This one is 0 only for Normal, and
		/// GetSinkCurrentValue_Normal is 0 only for Strong; any other type sets both.
		/// </summary>
		protected int GetSinkCurrentValue_Constant(SinkCurrentType value) {
			if (value == SinkCurrentType.Normal) {
				return 0x00;
			}

			return 0x01;
		}

		protected int GetSinkCurrentValue_Normal(SinkCurrentType value) {
			if (value == SinkCurrentType.Strong) {
				return 0x00;
			}

			return 0x01;
		}

		/// <summary>
		/// Input gives 1, and any other mode 0.
		/// </summary>
		protected int GetIOModeValue(PinIoModeType value) {
			if (value == PinIoModeType.Input) {
				return 0x01;
			}

			return 0x00;
		}

		/// <summary>
		/// Output type code placed in bits 0..4 of bytes 0xE7, 0xEA and 0xEB; types not listed give
		/// 0.
		/// </summary>
		protected int GetOutputType(PinOutputType output) {
			if (output == PinOutputType.Triple_State) {
				return 0x10;
			}

			if (output == PinOutputType.H_Bridge) {
				return 0x0C;
			}

			if (output == PinOutputType.CMOS) {
				return 0x08;
			}

			if (output == PinOutputType.OD) {
				return 0x04;
			}

			if (output == PinOutputType.H_vibrato) {
				return 0x03;
			}

			if (output == PinOutputType.VR) {
				return 0x02;
			}

			if (output == PinOutputType.V_vibrato) {
				return 0x01;
			}

			return 0x00;
		}

		/// <summary>
		/// Set only for CMOS output, then shifted to bit 5 of 0xEA and 0xEB.
		/// </summary>
		protected int GetBHValue(PinOutputType output) {
			if (output == PinOutputType.CMOS) {
				return 0x01;
			}

			return 0x00;
		}

		/// <summary>
		/// Three-bit trigger mode: bit 0 for EL_POSITIVE, bit 1 for UH_IMMEDIATE and bit 2 for
		/// RI_IMMEDIATE.
		/// </summary>
		protected int GetTriggerModeValue(NY3PinTriggerMode triggerMode) {
			return (triggerMode.EL.Value == PinTriggerMode1.EL_POSITIVE ? 1 : 0) + ((triggerMode.UH.Value == PinTriggerMode2.UH_IMMEDIATE ? 1 : 0) << 1) + ((triggerMode.RI.Value == PinTriggerMode3.RI_IMMEDIATE ? 1 : 0) << 2);
		}

		/// <summary>
		/// Inverted: debounce ON writes 0, and anything else writes 1.
		/// </summary>
		protected int GetDebounceValue(DebounceType debounce) {
			if (debounce == DebounceType.ON) {
				return 0x00;
			}

			return 0x01;
		}

		/// <summary>
		/// Toggle pin code for byte 0xE1: IO1 gives 1 and IO2 gives 2. Trigger, a disabled toggle
		/// or any other pin all give 0, so they cannot be told apart.
		/// </summary>
		protected int GetValue_AL(NY3Option option) {
			if (option.ToggleOnOff.Value == SwitchType.Enable) {
				if (option.ToggleOnOff.Key.Value == PinType.Trigger) {
					return 0x00;
				}

				if (option.ToggleOnOff.Key.Value == PinType.IO1) {
					return 0x01;
				}

				if (option.ToggleOnOff.Key.Value == PinType.IO2) {
					return 0x02;
				}
			}

			return 0x00;
		}

		#endregion
	}
}
