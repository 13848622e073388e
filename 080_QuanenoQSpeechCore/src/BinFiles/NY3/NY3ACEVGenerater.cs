/*
 * Builds the EV image for the NY3AC series and wraps it into an NY3 bin file. Build validates the
 * project, then lays out a 0x2400-byte block ahead of the voice ROM: 8-byte step records from
 * offset 0, a one-byte-per-sentence index table at 0x800, and option bytes around 0x2100–0x23FF.
 * It then appends the voice data generated for address 0x2400. GenerateStep must run before
 * GenerateSentence, because it stores each step's byte offset in step.Address and the sentence
 * table is derived from those offsets. GenerateBinFile packages the built bytes with section, step
 * and pin-range metadata.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    internal class NY3ACEVGenerater : AbstractNY3BGenerater
    {
        private const int CHIP_CODE = 0x00;

        private const int ALIGMENT_VOICE_DATA = (8 << 5); // 256 byte alignment

        private const int ALIGMENT_VOICE_DATA_3A003C = (4 << 5); // 128 byte alignment

        private const int ADDRESS_STEP_TABLE = 0x0000;

        private const int ADDRESS_SENTENCE_TABLE = 0x0800;

        private const int ADDRESS_SCALE = 0x0000;

        private const int ADDRESS_OPTION = 0x2100;

        private const int ADDRESS_VOICE_ROM = 0x2400;

        private const byte TABLE_END_CODE_1 = 0x76;

        private const byte TABLE_END_CODE_2 = 0xF7;

        private const byte TABLE_END_CODE_3 = 0x9F;

        /// <summary>
        /// Maps the option play speed to the 4-bit code stored in the low nibble of option byte
        /// 0x2103; a speed missing from the table makes the Dictionary indexer throw.
        /// </summary>
        protected PlaySpeedTable_NY3AC PlaySpeedTable { get; }

        internal NY3ACEVGenerater()
        {
            PlaySpeedTable = new PlaySpeedTable_NY3AC();
        }

        public override byte[] Build(QSpeechProject project)
        {
            CheckProjectForBuild(project);

            // Voice data is generated for address 0x2400, and the block built below is exactly
            // 0x2400 bytes, so the two are concatenated with no gap.
            var evData = GenerateVoiceData(project, ADDRESS_VOICE_ROM);
            var newData = new byte[ADDRESS_VOICE_ROM];
            ByteArrayMethod.Clear(newData, 0, newData.Length);
            // GenerateSentence reads the Address values set by GenerateStep, so these two calls
            // keep this order.
            GenerateStep(newData, project);
            GenerateSentence(newData, project);
            GenerateOption(newData, project);
            var resultData = new List<byte>();
            resultData.AddRange(newData);
            resultData.AddRange(evData);

            return resultData.ToArray();
        }

        public override NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp)
        {
            return GenerateBinFile(project, ev, otp, Quaneno.Core.ChipSeries.NY3ACEV);
        }

        /// <summary>
        /// Converts a project step into the bin-file step record. Sentence numbers become 1-based
        /// (SentenceNO 0 becomes 1), SectionType is always written as 0, and PIN0's output signal
        /// is stored as its description string.
        /// </summary>
        private NY3ACStep GetStep(NY3Step step)
        {
            var ny3ACStep = new NY3ACStep();
            ny3ACStep.Sentence = step.SentenceNO + 1;
            ny3ACStep.SectionType = 0;
            ny3ACStep.SectionIndex = step.Section.Value.Index;
            ny3ACStep.PlaySpeed = (int)step.PlaySpeed.Value;
            ny3ACStep.IsEnd = step.IsEndStep;
            ny3ACStep.OutputSignal[PinType.PIN0] = step.OutputSignal[PinType.PIN0].Value.GetDescription();
            return ny3ACStep;
        }

        /// <summary>
        /// Writes one 8-byte record per step of every OKY1 sentence, in sentence then step order,
        /// starting at offset 0, and stores each record's offset in step.Address. The area below
        /// 0x800 has room for 256 records.
        /// </summary>
        private void GenerateStep(byte[] data, QSpeechProject project)
        {
            var address = 0;
            var dataTmp = project.Sentences.Items[StepTableType.OKY1].SentenceCollection.SelectMany((NY3Sentence sentence) => sentence).ToList();
            using (var enumerator = dataTmp.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var step = enumerator.Current;
                    step.Address = address;
                    // Bytes 0 and 1 carry the section address doubled: bits 7–14 go to byte 0 and
                    // bits 15–16 into the low two bits of byte 1, while bits 0–6 are not stored.
                    // Example: address 0x4000 doubles to 0x8000, giving byte 0 = 0x00 and byte 1
                    // low bits = 0x01.
                    data[address++] = (byte)((step.Section.Value.Address * 2 >> 7) & 0xFF);
                    // The encoded voice length is split: bits 2–7 in byte 1 (mask 0xFC), bits 8–14
                    // in byte 2 and bit 1 in byte 5; bit 0 is not stored.
                    data[address++] = (byte)((uint)(step.Section.Value.EncodeData_EV.Length & 0xFC) | ((step.Section.Value.Address * 2 >> 15) & 0x03));
                    data[address++] = (byte)((step.Section.Value.EncodeData_EV.Length >> 8) & 0x7F);
                    // When a voice section has a mute, step length is half the mute plus the
                    // encoded length; in every other case it is half the mute alone. Example: mute
                    // 100 with 1000 encoded bytes gives 50 + 1000 = 1050.
                    int stepLength = ((step.Section.Value.SectionType == SectionType.Voice && step.Section.Value.Mute.Value > 0) ? (step.Section.Value.Mute.Value / 2 + step.Section.Value.EncodeData_EV.Length) : (step.Section.Value.Mute.Value / 2));
                    // A length of exactly 65536 becomes 65535, the largest 16-bit value.
                    stepLength = ((stepLength >= 65536) ? (stepLength - 1) : stepLength);
                    // Step length is packed like the voice length: bits 2–9 in byte 3, bits 10–14
                    // in the low five bits of byte 4 beside the GetStepType bits, and bit 1 in
                    // byte 5. For 1050 (0x41A): byte 3 = 0x06, byte 4 low bits = 0x01, and bit 1 =
                    // 1.
                    data[address++] = (byte)((stepLength >> 2) & 0xFF);
                    data[address++] = (byte)((uint)((stepLength >> 10) & 0x1F) | GetStepType(step));
                    uint voiceLengthBit1 = (uint)((step.Section.Value.EncodeData_EV.Length >> 1) & 0x01);
                    uint stepLengthBit1 = (uint)((stepLength >> 1) & 0x01);
                    // Bit 4 holds bit 1 of stepLength, bit 3 holds bit 1 of the voice length, and bit 0
                    // marks the end step.
                    data[address++] = (byte)((stepLengthBit1 << 4) | (voiceLengthBit1 << 3) | (step.IsEndStep ? 1u : 0u));
                    data[address++] = byte.MaxValue;
                    data[address++] = byte.MaxValue;
                }
            }
        }

        /// <summary>
        /// Each OKY1 sentence gets one byte from 0x800 onward holding its first step's record
        /// index, address &gt;&gt; 3, since records are 8 bytes; a first step at offset 0x50 gives
        /// 0x0A. Every sentence needs at least one step.
        /// </summary>
        private void GenerateSentence(IList<byte> data, QSpeechProject project)
        {
            // The end code goes into the last three bytes of the step area only if byte 2045 reads
            // 0xFF. Byte 5 of a record is built only from bits 4, 3 and 0, so it is never 0xFF; a
            // step in the 256th slot (bytes 2040–2047) therefore leaves its bytes as written.
            if (data[2045] == byte.MaxValue)
            {
                data[2045] = TABLE_END_CODE_1;
                data[2046] = TABLE_END_CODE_2;
                data[2047] = TABLE_END_CODE_3;
            }
            var sentenceTableIndex = ADDRESS_SENTENCE_TABLE;
            foreach (var sentence in project.Sentences.Items[StepTableType.OKY1].SentenceCollection)
            {
                data[sentenceTableIndex++] = (byte)((sentence[0].Address >> 3) & 0xFF);
            }
        }

        /// <summary>
        /// Runs the base checks first, then throws with a message code when the OKY1 table exceeds
        /// its sentence limit or any sentence exceeds the step limit. It also throws when there is
        /// more than one sentence while power-on play is off and either power-on loop is off or
        /// PIN0 is an input, or when a voice section's EV ROM size or mute exceeds the chip
        /// maximum.
        /// </summary>
        protected override void CheckProjectForBuild(QSpeechProject project)
        {
            base.CheckProjectForBuild(project);

            var prgOption = (NY3Option)project.Option;

            if (project.Sentences[StepTableType.OKY1].SentenceCount > project.Sentences[StepTableType.OKY1].MaxSentenceCount)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052, $"{project.Sentences[StepTableType.OKY1].MaxSentenceCount}"));
            }

            if (project.Sentences[StepTableType.OKY1].SentenceCollection.Any((sentence) => (sentence.Count > project.Sentences[StepTableType.OKY1].MaxStepCount)))
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0053, $"{project.Sentences[StepTableType.OKY1].MaxStepCount}"));
            }

            if (prgOption.PowerOnPlay.Value == SwitchType.Off && prgOption.PowerOnLoop.Value == SwitchType.Off && project.Sentences[StepTableType.OKY1].SentenceCount > 1)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0032));
            }

            if (prgOption.PowerOnPlay.Value == SwitchType.Off && project.Pins[PinType.PIN0].IO.Value == PinIoModeType.Input && project.Sentences[StepTableType.OKY1].SentenceCount > 1)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0050));
            }

            foreach (var item in project.VoiceSection.Items)
            {
                if (item.RomSize_EV > project.Chip.MaxVoiceLength)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0022, item.Label));
                }
                if (item.Mute.Value > project.Chip.MaxMuteLength)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0023, item.Label));
                }
            }
        }

        /// <summary>
        /// Fields in each option byte never overlap for the values the helpers return, so += gives
        /// the same result as OR. The end code at 0x20FD–0x20FF closes the area below 0x2100, and
        /// the one at 0x23FD–0x23FF fills the last three bytes before the voice ROM.
        /// </summary>
        protected virtual void GenerateOption(byte[] data, QSpeechProject project)
        {
            data[0x20FD] = 0x76;
            data[0x20FE] = 0xF7;
            data[0x20FF] = 0x9F;

            // Option
            var opt = (NY3Option)project.Option;
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            // 0x2100, InputTrig1
            data[ADDRESS_OPTION] = 0x00;
            if (pins[PinType.PIN0].InputOption.TriggerMode.EL.Value == PinTriggerMode1.EL)
            {
                data[ADDRESS_OPTION] |= 0x01;
            }
            if (pins[PinType.PIN0].InputOption.TriggerMode.UH.Value == PinTriggerMode2.UH)
            {
                data[ADDRESS_OPTION] |= 0x02;
            }
            if (pins[PinType.PIN0].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Io)
            {
                data[ADDRESS_OPTION] |= 0x04;
            }
            if (pins[PinType.PIN0].InputOption.Debounce.Value == DebounceType.High)
            {
                data[ADDRESS_OPTION] |= 0x08;
            }
            if (pins[PinType.PIN0].InputOption.TriggerFunction.Value == PinTriggerFunciton.Edge)
            {
                data[ADDRESS_OPTION] |= 0x10;
            }
            // Bits 5–7 take the low three bits of PIN0's range, and bit 3 of the range goes to bit
            // 0 of 0x2101. Example: range 10 (0b1010) puts 0x40 here and 1 in 0x2101.
            data[ADDRESS_OPTION] |= (byte)((pins[PinType.PIN0].Range.Value & 0x07) << 5);

            // 0x2101, InputTrig2
            data[0x2101] = (byte)((pins[PinType.PIN0].Range.Value & 0x08) >> 3);
            // The input type code 0–3 from GetInputType occupies bits 4–5.
            data[0x2101] += (byte)(GetInputType(pins[PinType.PIN0].InputOption.InputType.Value) << 4);

            // VRC1
            data[0x2102] = 0x00;

            // 0x2103, VRC2
            data[0x2103] = PlaySpeedTable[opt.PlaySpeed.Value];
            // Bits 0–3 hold the play-speed code, bit 4 is set when power-on play is off, bit 5
            // when both power-on play and loop are off, and bits 6–7 take the output type.
            // Example: F8000 (0xA), play and loop off, output ALT0 gives 0x0A + 0x10 + 0x20 + 0x40
            // = 0x7A.
            data[0x2103] += (byte)((opt.PowerOnPlay.Value == SwitchType.Off ? 0x01 : 0x00) << 4); // PO_INITIAL_STEP_REG
            data[0x2103] += (byte)((opt.PowerOnPlay.Value == SwitchType.Off && opt.PowerOnLoop.Value == SwitchType.Off ? 0x01 : 0x00) << 5); // AUTO_INIT_STEP_REG
            data[0x2103] += (byte)(GetOutputType(pins[PinType.PIN0].OutputOption.OutputType.Value) << 6);

            // 0x210E, Serial code
            data[0x210E] = 0x04;

            // 0x2118, Chip code
            data[0x2118] = (byte)GetEVSelectionCode(project.Chip.ICSeries);

            // 0x211E - 0x211F
            data[0x211E] = TABLE_END_CODE_1;
            data[0x211F] = ALIGMENT_VOICE_DATA_3A003C;

            // 0x2200
            data[0x2200] = (byte)(opt.VDD.Value == VoltageType.V3_3 ? 0x45 : 0x30);

            // 0x2201 ~ 0x2202
            var tmp = GetHexadecimalValue(project.Chip.ICSeries, opt.PlaySpeed.Value);
            // The 16-bit value is stored high byte first: 0x1234 gives 0x12 at 0x2201 and 0x34 at
            // 0x2202.
            data[0x2201] = (byte)((tmp >> 8) & 0xFF);
            data[0x2202] = (byte)(tmp & 0xFF);

            // 0x2203
            data[0x2203] = 0x03;

            // 0x2204
            switch (opt.LVRVoltage.Value)
            {
                // Each case clears bits 0–2 with mask 0xF8 before setting the LVR voltage code, so
                // the anti-noise bits written below stay intact. Any voltage without its own case
                // gets code 7.
                case VoltageType.V1_4: // 1.4V
                    data[0x2204] &= 0xF8;
                    data[0x2204] |= 0x01;
                    break;
                case VoltageType.V1_5: // 1.5V
                    data[0x2204] &= 0xF8;
                    data[0x2204] |= 0x02;
                    break;
                case VoltageType.V1_6: // 1.6V
                    data[0x2204] &= 0xF8;
                    data[0x2204] |= 0x03;
                    break;
                case VoltageType.V1_7: // 1.7V
                    data[0x2204] &= 0xF8;
                    data[0x2204] |= 0x04;
                    break;
                case VoltageType.V1_8: // 1.8V
                    data[0x2204] &= 0xF8;
                    data[0x2204] |= 0x05;
                    break;
                default: // 1.2V
                    data[0x2204] &= 0xF8;
                    data[0x2204] |= 0x07;
                    break;
            }
            switch (opt.PWMAntiNoise.Value)
            {
                // Bits 3–4 are cleared with mask 0xE7 and set to 0x10 for -60 dB, 0x08 for -30 dB,
                // and both bits (0x18) for any other setting.
                case Decibel._60DB: // -60dB
                    data[0x2204] &= 0xE7;
                    data[0x2204] |= 0x10;
                    break;
                case Decibel._30DB: // -30dB
                    data[0x2204] &= 0xE7;
                    data[0x2204] |= 0x08;
                    break;
                default:
                    data[0x2204] &= 0xE7;
                    data[0x2204] |= 0x18;
                    break;
            }

            // 0x23FD - 0x23FF
            data[0x23FD] = TABLE_END_CODE_1;
            data[0x23FE] = TABLE_END_CODE_2;
            data[0x23FF] = TABLE_END_CODE_3;
        }

        /// <summary>
        /// The recommended IC name is filled in only when the recommended ROM usage fits that IC's
        /// ROM size; otherwise it is left empty.
        /// </summary>
        protected NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp, Quaneno.Core.ChipSeries series)
        {
            var ny3BinFile = new NY3ACBinFile(new BinFileInfo(string.Format("{0}", project.Chip.Value), string.Empty, series, project.Info.Client.Value), new AssemblyProductAttribute("Q-Speech"), BinFileFactory.QuanenoProductVersion)
            {
                QSpeechBinFileInfo =
                {
                    RecommendedIC = ((project.Chip.RecommedIC_RomUsed <= project.Chip.RecommedIC_RomSize) ? project.Chip.RecommedIC.GetDescription() : string.Empty),
                    RecommendedUsedRom = project.Chip.RecommedIC_RomUsed,
                    UsedRom = project.Chip.RomUsed,
                    SupportReadCodeChecksum = false
                }
            };
            var toolInfo = new QuanenoRiffToolInfo();
            var fullVersion = new ProductVersion(BinFileFactory.QuanenoProductVersion.Major, BinFileFactory.QuanenoProductVersion.Minor, BinFileFactory.QuanenoProductVersion.Build, BinFileFactory.QuanenoProductVersion.Revision);
            toolInfo.Tools.Add("Q-Speech " + (fullVersion).FullVersion);
            ny3BinFile.ExternChunk.Add(toolInfo);
            AddExternChunkSupportCodeChecksum(ny3BinFile);


            // Only sections with a file name or a mute are listed. Jump ROM size counts the
            // encoded data twice plus the mute, and the test size leaves the mute out: 1000
            // encoded bytes with mute 200 give 2200 and 2000. The ROM count divides the EV ROM
            // size by the chip alignment with integer division.
            foreach (var voiceSection in project.VoiceSection.Items.Where((NY3Section section) => section.FileName != string.Empty || section.Mute.Value > 0))
            {
                ny3BinFile.VoiceSections.Add(new NY3VoiceSection
                {
                    FilePath = voiceSection.Path.Value,
                    FileName = voiceSection.FileName,
                    SampleRate = voiceSection.SampleRate,
                    PlaySpeed = (int)voiceSection.PlaySpeed.Value,
                    Factor = voiceSection.Factor.Value.GetDescription(),
                    SourceLength = voiceSection.SourceData.Length,
                    MuteLength = voiceSection.Mute.Value,
                    JumpRomSize = voiceSection.EncodeData_EV.Length * 2 + voiceSection.Mute.Value,
                    TestJumpRomSize = voiceSection.EncodeData_EV.Length * 2,
                    SectionRomCount = voiceSection.RomSize_EV / project.Chip.VoiceLengthAligment,
                    RomSize = voiceSection.RomSize_EV,
                    OtpRomSize = voiceSection.RomSize_OTP,
                    BaseMute = (byte)voiceSection.BaseMute
                });
            }
            foreach (var step in project.Sentences[StepTableType.OKY1])
            {
                ny3BinFile.Sentences[StepTableType.OKY1].Add(GetStep(step));
            }
            var pin = project.Pins[PinType.PIN0] as NY3Pin;
            // The pin range is recorded only when PIN0 is an NY3Pin and power-on play is not Off,
            // else -1. The power-on sentence range is 0 when power-on play is Off, else -1.
            ny3BinFile.Range[StepTableType.OKY1] = ((pin != null && ((NY3Option)project.Option).PowerOnPlay.Value != SwitchType.Off) ? pin.Range.Value : (-1));
            ny3BinFile.POP_Sentence.Range = ((((NY3Option)project.Option).PowerOnPlay.Value == SwitchType.Off) ? 0 : (-1));
            ny3BinFile.EvData = ev;
            ny3BinFile.OtpData = otp;
            return ny3BinFile;
        }

        /// <summary>
        /// Two-bit input code for bits 4–5 of 0x2101: External 3, Switch 2, Resistance 1, anything
        /// else 0.
        /// </summary>
        private int GetInputType(PinInputType type)
        {
            if (type == PinInputType.External) return 3;
            if (type == PinInputType.Resistance) return 1;
            if (type == PinInputType.Switch) return 2;
            return 0;
        }

        /// <summary>
        /// Two-bit output code for bits 6–7 of 0x2103: ALT0 1, ALT2 2, OscAmp 3, anything else 0.
        /// </summary>
        private int GetOutputType(PinOutputType type)
        {
            if (type == PinOutputType.ALT0) return 1;
            if (type == PinOutputType.ALT2) return 2;
            if (type == PinOutputType.OscAmp) return 3;
            return 0;
        }
    }
}
