/*
 * Turns a Q-Tone project into an NY2 DA bin file, building on the NY2 AA generator it derives
 * from. GenerateBinFile attaches the EV and OTP byte arrays it is given to an NY2DABinFile, along
 * with chip, checksum, ROM-usage, MIDI and mute section, main-sentence and pin/power-on metadata.
 * GenerateStep, GenerateSentence and GenerateOption write step records, the sentence table and
 * option bytes into a buffer the caller supplies. GenerateSentence reads the BinIndex values that
 * GenerateStep assigns, so steps have to be generated first. CheckProjectForBuild throws on the
 * first failed build rule, and CaculateVoiceSize rounds encoded EV length up to the mask ROM's
 * voice alignment.
 */
#region Using Directives

using System;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.Util;

#endregion

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Overrides the bin-file, voice-size, step, sentence, option and build-check routines of the
    /// AA generator for the DA layout. It relies on base members such as CaculateChecksum,
    /// CalculateRonSize, the step helpers and ADDRESS_SENTENCE_TABLE.
    /// </summary>
    internal class NY2DAEVGenerater : NY2AAEVGenerater
    {

        /// <summary>
        ///     產生NY2 (DA Initial Version)的Bin檔
        /// </summary>
        /// <param name="project"> project</param>
        /// <param name="ev"> ev </param>
        /// <param name="otp"> otp </param>
        /// <param name="iOtpBuilder"> IOTPBuilder </param>
        /// <returns> NY2BinFile </returns>
        public override NY2BinFile GenerateBinFile(QToneProject project, byte[] ev, byte[] otp, IOTPBuilder iOtpBuilder)
        {

            // The public entry pins the series to NY2D, so bin files made through it are always
            // tagged as that series.
            return GenerateBinFile(project, ev, otp, Quaneno.Core.ChipSeries.NY2D, iOtpBuilder);

        }

        /// <summary>
        ///     產生NY2 (DA Initial Version)的Bin檔
        /// </summary>
        /// <param name="project"> project</param>
        /// <param name="ev"> ev </param>
        /// <param name="otp"> otp </param>
        /// <param name="series"> 晶片系列 </param>
        /// <param name="iOtpBuilder"> IOTPBuilder </param>
        /// <returns> NY2BinFile </returns>
        protected override NY2BinFile GenerateBinFile(QToneProject project, byte[] ev, byte[] otp, Quaneno.Core.ChipSeries series, IOTPBuilder iOtpBuilder)
        {

            // The OTP step size is computed once and feeds both ROM-size figures below.
            int otp_stepSize = iOtpBuilder.CaculateStepSize(project);

            // The checksum becomes six zero-padded uppercase hex digits; for example 0x1A2B is
            // written as "001A2B".
            NY2BinFile binFile = new NY2DABinFile(new BinFileInfo(project.Chip.Value.ToString()
            , string.Format("{0:X6}", CaculateChecksum(ev, otp))
            , series
            , project.Info.Client.Value), new System.Reflection.AssemblyProductAttribute("Q-Tone"), BinFileFactory.QuanenoProductVersion)
            {
                // RecommendedIC is left empty when the recommended IC's used ROM exceeds its size.
                // The recommended ROM figure passes the negated IsOTP flag, while UsedRom passes
                // it unchanged. Voltage falls back to V3X when the option is not an NY2Option.
                QToneBinFileInfo =
                {
                    RecommendedIC = project.Chip.RecommedIC_RomUsed <= project.Chip.RecommedIC_RomSize ? EnumEx.GetDescription(project.Chip.RecommedIC) : string.Empty,
                    RecommendedUsedRom = CalculateRonSize(!project.Chip.IsOTP, project.Chip.RecommedIC_RomUsed, otp_stepSize),
                    UsedRom = CalculateRonSize(project.Chip.IsOTP, project.Chip.RomUsed, otp_stepSize),
                    Voltage = (project.Option as NY2Option)?.VDD.Value ?? VoltageType.V3X
                }
            };

            // Adds an extra RIFF chunk that names the tool with a fixed ProductVersion string.
            var extChunk = new QuanenoRiffToolInfo();
            ProductVersion toneVer = new ProductVersion("1", "80", "241122", "00");
            extChunk.Tools.Add("Q-Tone " + toneVer.FullVersion);
            binFile.ExternChunk.Add(extChunk);

            #region MidiSection

            // MIDI sections with an empty file name are skipped without any error.
            foreach (NY2MidiSection section in project.MidiSection.Items.OfType<NY2MidiSection>().Where(section => section.FileName != string.Empty))
            {
                // This is a ceiling division of the EV ROM size by a quarter of
                // VoiceLengthAligment. With an alignment of 64 the unit is 16, so a RomSize_EV of
                // 40 gives 2 plus 1 for the remainder, which is 3. An alignment below 4 makes the
                // divisor zero, and that throws DivideByZeroException.
                int romSelected = section.RomSize_EV / (project.Chip.VoiceLengthAligment / 4);
                romSelected += (section.RomSize_EV % (project.Chip.VoiceLengthAligment / 4) == 0) ? 0 : 1;

                // Both jump sizes are fixed at 0xFFF0 * 2 (0x1FFE0), which is the same 0xFFF0 jump
                // value that GenerateStep writes, doubled.
                binFile.MidiSections.Add(new Quaneno.Bin.Core.MidiSection
                {
                    FilePath = section.Path.Value,
                    FileName = section.FileName,
                    Tempo = section.MidiTempo,
                    PlayTempo = (int)section.PlayTempo.Value,
                    SectionId = section.BinId,
                    JumpRomSize = 0xFFF0 * 2,
                    TestJumpRomSize = 0xFFF0 * 2,
                    SectionRomCount = romSelected,
                    RomSize = section.RomSize_EV,
                    PlayTime = (int)section.MidiTime,
                    OtpRomSize = section.RomSize_OTP
                });
            }

            #endregion MidiSection

            #region MuteSection

            // Only mute sections with a positive mute length are emitted. CheckProjectForBuild
            // rejects zero-length mutes before this point.
            foreach (NY2MuteSection section in project.MuteSection.Items.OfType<NY2MuteSection>().Where(section => section.Mute.Value > 0))
            {
                // The mute ROM count uses the same ceiling division as the MIDI sections above.
                int jumpRomSize = 0xFFF0;
                int romSelected = section.RomSize_EV / (project.Chip.VoiceLengthAligment / 4);
                romSelected += (section.RomSize_EV % (project.Chip.VoiceLengthAligment / 4) == 0) ? 0 : 1;

                binFile.MuteSections.Add(new Quaneno.Bin.Core.NY2MuteSection
                {
                    PlayTempo = (int)section.PlayTempo.Value,
                    PlayTime = (int)section.MuteTime,
                    SectionId = section.BinId,
                    JumpRomSize = jumpRomSize * 2,
                    TestJumpRomSize = jumpRomSize * 2,
                    SectionRomCount = romSelected,
                    RomSize = section.RomSize_EV,
                    MuteLength = section.Mute.Value,
                    OtpRomSize = section.RomSize_OTP
                });
            }

            #endregion MuteSection

            // Main-table steps are converted through GetStep and appended in enumeration order.
            foreach (NY2Step step in project.Sentences[StepTableType.Main])
            {
                binFile.Sentences[StepTableType.Main].Add(GetStep(step));
            }

            // The main table range is fixed at -1. The pin B sentence range becomes 0 only when
            // pin B is not an output or internal feedback is not off; a missing NY2Pin or
            // NY2Option gives -1. The power-on sentence range is 0 only when PowerOnPlay is on.
            binFile.Range[StepTableType.Main] = -1;

            var pin1 = project.Pins[PinType.B] as NY2Pin;
            var opt = project.Option as NY2Option;
            binFile.Pin_Sentence[PinType.B] = new NYRange { Range = ((pin1 != null) && (opt != null) && ((pin1.IO.Value != PinIoModeType.Output) || (opt.InternalFeedback.Value != SwitchType.Off))) ? 0 : -1 };
            ((NYRange)binFile.POP_Sentence).Range = ((opt != null) && (opt.PowerOnPlay.Value == SwitchType.On)) ? 0 : -1;

            // The arrays are stored by reference exactly as passed; nothing is copied or trimmed
            // here.
            binFile.EvData = ev;
            binFile.OtpData = otp;

            return binFile;
        }

        /// <summary>
        ///     計算EV的大小
        /// </summary>
        /// <param name="body"> 晶片系列 </param>
        /// <param name="section"> Section </param>
        /// <returns> Voice Size </returns>
        public override int CaculateVoiceSize(ICBody body, NY2Section section)
        {
            // Returns 0 when there is no encoded EV data or when the body's mask ROM is not an
            // NY2MaskRom.
            if (section.EncodeData_EV != null)
            {
                var maskRom = MaskRomManager.GetBody(body.ToString()) as NY2MaskRom;
                if (maskRom != null)
                {
                    // The alignment unit is VoiceAlignment / 8. With VoiceAlignment 64 the unit is
                    // 8, and an EV length of 20 gives ceil(20 / 8) = 3 units, that is 24, which
                    // doubles to 48. The float division makes any partial unit round up.
                    int alignRomSize = maskRom.VoiceAlignment / 4 / 2;
                    return ((int)Math.Ceiling((section.EncodeData_EV.Length / (float)alignRomSize)) * alignRomSize) * 2;
                }
            }

            return 0;
        }

        /// <summary>
        ///     轉換Step
        /// </summary>
        /// <param name="step"> Step </param>
        /// <returns> BinStep </returns>
        protected override NY2BaseStep GetStep(NY2Step step)
        {
            // Sentence numbers become 1-based. Envelope, tempo and speed go through base helpers
            // keyed by the section type.
            var binStep = new NY2AAStep
            {
                Sentence = step.SentenceNO + 1,
                SectionType = GetSectionType(step.Section.Value.SectionType),
                SectionIndex = step.Section.Value.Index,
                EnvelopeLength = GetEnvelopeLength(step.Section.Value.SectionType, step.EnvelopeLength.Value),
                Tempo = GetPlayTempo(step.Section.Value.SectionType, step.PlayTempo.Value),
                PlaySpeed = GetPlaySpeed(step.Section.Value.SectionType, step.PlaySpeed.Value),
                IsEnd = step.IsEndStep
            };

            // Only signals whose key already exists in the new step's OutputSignal are copied, as
            // their description text; any other keys are dropped.
            foreach (var outputSignal in step.OutputSignal.Where(outputSignal => binStep.OutputSignal.ContainsKey(outputSignal.Key)))
            {
                binStep.OutputSignal[outputSignal.Key] = outputSignal.Value.Value.GetDescription();
            }

            return binStep;
        }

        /// <summary>
        ///     產生Step Data
        /// </summary>
        /// <param name="data"> data </param>
        /// <param name="project"> 專案 </param>
        protected override void GenerateStep(byte[] data, QToneProject project)
        {
            // Every step, taken across all sentences in order, gets an 8-byte record starting at
            // offset 0. Its address and running index are written back onto the step, and
            // GenerateSentence later reads that index. The buffer needs 8 bytes per step, or
            // indexing throws.
            int address = 0;
            int stepIndex = 0;

            foreach (NY2Step step in project.Sentences.Items[StepTableType.Main].SentenceCollection.SelectMany(sentence => sentence))
            {
                step.Address = address;
                step.BinIndex = stepIndex;

                // The fixed jump value 0xFFF0 is spread across the record: bits 4–11 go to byte 0,
                // bits 12–15 to the low nibble of byte 1, bits 4–7 to the high nibble of byte 4,
                // and bits 8–15 to byte 5.
                int jumpAddress = 0xFFF0;
                data[address++] = (byte)((jumpAddress >> 4) & 0xff);
                // The high nibble takes section address bits 5–8, and the next byte takes bits
                // 9–16.
                data[address++] = (byte)(((step.Section.Value.Address >> 1) & 0xf0) | ((jumpAddress >> 12) & 0x0f));
                data[address++] = (byte)((step.Section.Value.Address >> 9) & 0xff);
                // Bit 3 holds the end flag, pin B's step output is shifted in from bit 4, and 0xc0
                // is always set.
                data[address++] = (byte)(((step.IsEndStep ? 1 : 0) << 3) | (GetStepIOOutput(step, PinType.B) << 4) | 0xc0);
                // The same envelope-length code is placed in bits 0–1 and again in bits 2–3, next
                // to the jump nibble.
                data[address++] = (byte)((jumpAddress & 0xf0) | GetStepEnvelopeLength(step) | (GetStepEnvelopeLength(step) << 2));
                data[address++] = (byte)((jumpAddress >> 8) & 0xff);
                // The tempo code sits from bit 2 upward, with 0x83 always ORed in.
                data[address++] = (byte)((GetStepPlayTempo(step) << 2) | 0x83);
                // Only the low 5 bits of the section's bin id are kept, so ids 0–31 survive
                // unchanged and larger ids wrap.
                data[address++] = (byte)(step.Section.Value.BinId & 0x1f);

                stepIndex++;
            }
        }

        /// <summary>
        ///     產生Sentence Address Table
        /// </summary>
        /// <param name="data"> data </param>
        /// <param name="project"> project </param>
        protected override void GenerateSentence(byte[] data, QToneProject project)
        {
            var opt = project.Option as NY2Option;

            var pin1 = project.Pins[PinType.B] as NY2Pin;

            // One byte per sentence holds the low 8 bits of its first step's BinIndex, so indices
            // above 255 wrap. Each sentence needs at least one step, or sentence[0] fails.
            int address = ADDRESS_SENTENCE_TABLE;
            foreach (NY2Sentence sentence in project.Sentences.Items[StepTableType.Main].SentenceCollection)
            {
                data[address++] = (byte)(sentence[0].BinIndex & 0xff);
            }

            // Byte 0x221E receives the first sentence's first step when pin B is an input or
            // internal feedback is on. Byte 0x221F receives the same value when power-on play is
            // on. Both reads need at least one sentence to exist.
            if (((pin1 != null) && (pin1.IO.Value == PinIoModeType.Input)) || ((opt != null) && (opt.InternalFeedback.Value == SwitchType.On)))
            {
                data[0x221E] = (byte)(project.Sentences.Items[StepTableType.Main].SentenceCollection[0][0].BinIndex & 0xff);
            }

            if ((opt != null) && (opt.PowerOnPlay.Value == SwitchType.On))
            {
                data[0x221F] = (byte)(project.Sentences.Items[StepTableType.Main].SentenceCollection[0][0].BinIndex & 0xff);
            }
        }

        /// <summary>
        ///     產生Option
        /// </summary>
        /// <param name="data"> data </param>
        /// <param name="project"> project </param>
        protected override void GenerateOption(byte[] data, QToneProject project)
        {
            // Returns without writing anything when the option is not an NY2Option or any pin is
            // not an NY2Pin. That also guarantees pins[PinType.B] is non-null below.
            NY2Option option = project.Option as NY2Option;
            var pins = project.Pins.ToDictionary(pin => pin.Key, pin => pin.Value as NY2Pin);
            if ((option == null) || pins.Any(pin => pin.Value == null))
            {
                return;
            }

            // 0x2100 starts at 0x13. An input pin adds 0x20, pull-high adds 0x40, pull-low adds
            // 0x80, and PullHighLow sets both pull bits (0xc0).
            data[0x2100] = 0x13;
            if (pins[PinType.B].IO.Value == PinIoModeType.Input)
            {
                data[0x2100] |= 0x20;
            }

            switch (pins[PinType.B].InputOption.InputType.Value)
            {
                case PinInputType.PullHigh:
                    data[0x2100] |= 0x40;
                    break;
                case PinInputType.Floating:
                    break;
                case PinInputType.PullHighLow:
                    data[0x2100] |= 0xc0;
                    break;
                case PinInputType.PullLow:
                    data[0x2100] |= 0x80;
                    break;
            }

            // 0x2101 packs the same pin settings lower down: 0x01 for input, 0x02 for pull-high,
            // 0x04 for pull-low, 0x06 for both, and 0x08 for power-on play.
            data[0x2101] = 0;
            if (pins[PinType.B].IO.Value == PinIoModeType.Input)
            {
                data[0x2101] |= 0x01;
            }

            switch (pins[PinType.B].InputOption.InputType.Value)
            {
                case PinInputType.PullHigh:
                    data[0x2101] |= 0x02;
                    break;
                case PinInputType.Floating:
                    break;
                case PinInputType.PullHighLow:
                    data[0x2101] |= 0x06;
                    break;
                case PinInputType.PullLow:
                    data[0x2101] |= 0x04;
                    break;
            }

            if (option.PowerOnPlay.Value == SwitchType.On)
            {
                data[0x2101] |= 0x08;
            }

            // Each trigger or debounce choice sets one bit in both nibbles. For example, Edge with
            // a short debounce gives 0x11 | 0x88 = 0x99.
            data[0x2102] = 0;
            if (pins[PinType.B].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Edge)
            {
                data[0x2102] |= 0x11;
            }
            if (pins[PinType.B].InputOption.TriggerMode.UH.Value == PinTriggerMode2.Hold)
            {
                data[0x2102] |= 0x22;
            }
            if (pins[PinType.B].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Irretrigger)
            {
                data[0x2102] |= 0x44;
            }
            if (pins[PinType.B].InputOption.Debounce.Value == DebounceType.Short)
            {
                data[0x2102] |= 0x88;
            }

            data[0x2103] = 0x07;
            data[0x2104] = 0;

            // 0x2105 starts at 0x22. Bit 0x04 marks a default Tone1 patch. Bit 0x08 marks a
            // default Tone2 patch, or uses Tone1's setting instead when Tone2PatchAsTone1 is on.
            // Bit 0x10 marks a source output, and the top two bits are always set.
            data[0x2105] = 0x22;
            if (project.Tone1Patch.PatchSetting.Value == PatchSettingType.Default)
            {
                data[0x2105] |= 0x04;
            }
            if (option.Tone2PatchAsTone1.Value == SwitchType.On
                    ? project.Tone1Patch.PatchSetting.Value == PatchSettingType.Default
                    : project.Tone2Patch.PatchSetting.Value == PatchSettingType.Default)
            {
                data[0x2105] |= 0x08;
            }
            if (pins[PinType.B].OutputOption.ConnectType.Value == ConnectType.Source)
            {
                data[0x2105] |= 0x10;
            }
            data[0x2105] |= 0xc0;

            // 0x2106 starts at 0x02. Level and tone outputs add 0x04, flash outputs add 0x10, and
            // the envelope outputs add 0x44 or 0x84. Any other output type leaves the value at
            // 0x02.
            data[0x2106] = 0x02;
            switch (pins[PinType.B].OutputOption.OutputType.Value)
            {
                case PinOutputType.Low:
                case PinOutputType.High:
                    data[0x2106] |= 0x04;
                    break;
                case PinOutputType.Flash:
                case PinOutputType.FlashInvert:
                    data[0x2106] |= 0x10;
                    break;
                case PinOutputType.Envelope1:
                    data[0x2106] |= 0x44;
                    break;
                case PinOutputType.Envelope2:
                    data[0x2106] |= 0x84;
                    break;
                case PinOutputType.Tone1:
                case PinOutputType.Tone2:
                case PinOutputType.Tone1Inverse:
                case PinOutputType.Tone2Inverse:
                    data[0x2106] |= 0x04;
                    break;
            }

            // Each tone output type sets its own bit in the low nibble of 0x2107, and 0x20 is
            // added when LVR is off.
            data[0x2107] = 0x50;
            switch (pins[PinType.B].OutputOption.OutputType.Value)
            {
                case PinOutputType.Tone1Inverse:
                    data[0x2107] |= 0x01;
                    break;
                case PinOutputType.Tone2Inverse:
                    data[0x2107] |= 0x02;
                    break;
                case PinOutputType.Tone1:
                    data[0x2107] |= 0x04;
                    break;
                case PinOutputType.Tone2:
                    data[0x2107] |= 0x08;
                    break;
            }
            if (option.LVR.Value == SwitchType.Off)
            {
                data[0x2107] |= 0x20;
            }

            // Bit 0x40 needs both power-on play and power-on loop to be on.
            data[0x2108] = 0x3f;
            if ((option.PowerOnPlay.Value == SwitchType.On) && (option.PowerOnLoop.Value == SwitchType.On))
            {
                data[0x2108] |= 0x40;
            }

            // 0x2109 starts at 0xf3, and 0x0c is added unless internal feedback is on. A Low
            // output then clears 0x10 and a Flash output clears 0x20; FlashInvert clears neither.
            data[0x2109] = 0xf3;
            if (option.InternalFeedback.Value != SwitchType.On)
            {
                data[0x2109] |= 0x0c;
            }
            if (pins[PinType.B].OutputOption.OutputType.Value == PinOutputType.Low)
            {
                data[0x2109] &= 0xef;
            }
            else if (pins[PinType.B].OutputOption.OutputType.Value == PinOutputType.Flash)
            {
                data[0x2109] &= 0xdf;
            }

            // 0x2111 and 0x2117 are masked, not assigned, so their other bits keep whatever the
            // buffer already held. 0x2111 then gets bit 0 for any non-sink connection.
            data[0x2111] &= 0xfe;
            if (pins[PinType.B].OutputOption.ConnectType.Value != ConnectType.Sink)
            {
                data[0x2111] |= 0x01;
            }

            data[0x2117] &= 0x2f;

            // 0x2118 starts at 0x3d. LVR on adds 0xc0, and a non-sink connection adds 0x02.
            data[0x2118] = 0x3d;
            if (option.LVR.Value == SwitchType.On)
            {
                data[0x2118] |= 0xc0;
            }
            if (pins[PinType.B].OutputOption.ConnectType.Value != ConnectType.Sink)
            {
                data[0x2118] |= 0x02;
            }

            // With LVR on, 0x2119 becomes 0xff; otherwise it stays 0x0f.
            data[0x2119] = 0x0f;
            if (option.LVR.Value == SwitchType.On)
            {
                data[0x2119] |= 0xf0;
            }

            // 0x211D starts at 0x05. It adds 0x80 for dual channel, 0x10 and 0x20 for custom Tone1
            // and Tone2 patches, and 0x40 when pin B is an input or not a sink.
            data[0x211D] = 0x05;
            if (option.Channel.Value == ChannelModeType.Dual)
            {
                data[0x211D] |= 0x80;
            }
            if (project.Tone1Patch.PatchSetting.Value == PatchSettingType.Custom)
            {
                data[0x211D] |= 0x10;
            }
            if (project.Tone2Patch.PatchSetting.Value == PatchSettingType.Custom)
            {
                data[0x211D] |= 0x20;
            }
            if ((pins[PinType.B].IO.Value == PinIoModeType.Input) || (pins[PinType.B].OutputOption.ConnectType.Value != ConnectType.Sink))
            {
                data[0x211D] |= 0x40;
            }
        }

        /// <summary>
        ///     檢查專案建置
        /// </summary>
        /// <param name="project"> project </param>
        public override void CheckProjectForBuild(QToneProject project)
        {
            // Rules are checked in this order, and the first failure throws a plain Exception with
            // the MessageFactory text. The ROM size is shown in hex with an H suffix, for example
            // 4000H.
            if (project.Chip.RomUsed > project.Chip.RomSize)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0021, string.Format("{0:X}H", project.Chip.RomSize)));
            }

            // A client name made only of whitespace counts as empty.
            if (project.Info.Client.Value.Trim() == string.Empty)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.W0009));
            }

            // Throwing inside the loop means only the first offending section is reported.
            foreach (var section in project.MidiSection.Items.OfType<NY2MidiSection>().Where(section => section.Path.Value == string.Empty))
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.W000A, section.Label));
            }

            foreach (var section in project.MuteSection.Items.OfType<NY2MuteSection>().Where(section => section.Mute.Value == 0))
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.W0008, section.Label));
            }

            // MIDI and mute sections together are counted against the mute collection's Max.
            if ((project.MuteSection.Items.Count + project.MidiSection.Items.Count) > project.MuteSection.Max)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0054, project.MuteSection.Max.ToString()));
            }

            // Every step table is scanned, and the step index is padded to three digits, for
            // example 7 becomes "007".
            foreach (var list in project.Sentences.Items)
            {
                foreach (var step in list.Value.Where(step => step.Section.Value == null))
                {
                    throw new Exception(
                        MessageFactory.GetMessage(ErrorCode.W0006, OptionFactory.GetOptionText(project.Chip.ICSeries, list.Key),
                                                  string.Format("{0:D3}", step.StepIndex)));
                }
            }

            if (project.Sentences[StepTableType.Main].SentenceCount > project.Sentences[StepTableType.Main].MaxSentenceCount)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052, project.Sentences[StepTableType.Main].MaxSentenceCount));
            }

            if (project.Sentences[StepTableType.Main].SentenceCollection.Any(sentence => sentence.Count > project.Sentences[StepTableType.Main].MaxStepCount))
            {
                throw
                    new Exception(
                        MessageFactory.GetMessage(ErrorCode.E0053,
                                                  project.Sentences[StepTableType.Main].MaxStepCount.ToString()));
            }

            foreach (var section in project.MidiSection.Items.OfType<NY2MidiSection>())
            {
                // The EV length is rounded up to a multiple of 16 and then doubled. For example,
                // 100 rounds to 112, giving 224, which is compared with MaxVoiceLength.
                if (((section.EncodeData_EV.Length + ((section.EncodeData_EV.Length % 16) == 0 ? 0 : 16 - (section.EncodeData_EV.Length % 16))) * 2) > project.Chip.MaxVoiceLength)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0058, section.Label));
                }
            }

            foreach (var section in project.MuteSection.Items.OfType<NY2MuteSection>())
            {
                // Mute sections follow the same size rule as the MIDI sections but report a
                // different error code.
                if (((section.EncodeData_EV.Length + ((section.EncodeData_EV.Length % 16) == 0 ? 0 : 16 - (section.EncodeData_EV.Length % 16))) * 2) > project.Chip.MaxVoiceLength)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0023, section.Label));
                }
            }
        }
    }
}
