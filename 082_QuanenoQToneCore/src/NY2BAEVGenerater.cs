/*
 * Turns a Q-Tone project into NY2BA-series build output. GenerateStep writes an eight-byte record
 * for each step and stores each step's address and bin index back on the project step.
 * GenerateSentence reads those bin indexes to fill the sentence table and the special-sentence
 * bytes. GenerateOption packs pin and option switches into fixed option bytes. GenerateBinFile
 * builds the descriptive bin file around the finished EV and OTP images, and CheckProjectForBuild
 * rejects projects these writers cannot handle.
 */
namespace Quaneno.QTone.Core
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using Quaneno.QTone.Core.Collection;
    using Quaneno.QTone.Core.Factory;
    using Quaneno.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Generator for NY2BA chips. It overrides the NY2AA generator's bin-file, sentence, option,
    /// step and validation methods. The byte writers change the caller's array in place and keep no
    /// state of their own.
    /// </summary>
    internal class NY2BAEVGenerater : NY2AAEVGenerater
    {
        /// <summary>
        /// Picks the chip series from the mask-ROM body that matches the chip's description text,
        /// then hands off to the overload that takes a series.
        /// </summary>
        public override NY2BinFile GenerateBinFile(QToneProject project, byte[] ev, byte[] otp, IOTPBuilder iOtpBuilder)
        {
            Quaneno.Core.ChipSeries feature;
            IMaskRom body = MaskRomManager.GetBody(EnumEx.GetDescription((Enum) project.Chip.Value));
            // A body whose series is NA falls back to NY2BA, so the bin file never records NA as
            // its series.
            feature = (body.Series == Quaneno.Core.ChipSeries.NA) ? Quaneno.Core.ChipSeries.NY2BA : body.Series;
            return this.GenerateBinFile(project, ev, otp, feature, iOtpBuilder);
        }

        /// <summary>
        /// Builds the bin file's metadata, section list, step list and sentence ranges from the
        /// project, then attaches the EV and OTP images unchanged.
        /// </summary>
        protected override NY2BinFile GenerateBinFile(QToneProject project, byte[] ev, byte[] otp, Quaneno.Core.ChipSeries series, IOTPBuilder iOtpBuilder)
        {
            int stepSize = iOtpBuilder.CaculateStepSize(project);
            // The checksum is printed as six uppercase hex digits, so a checksum of 0x1A2B becomes
            // "001A2B".
            NY2BABinFile newFile = new NY2BABinFile(new BinFileInfo(project.Chip.Value.ToString(), string.Format("{0:X6}", base.CaculateChecksum(ev, otp)), series, project.Info.Client.Value), new AssemblyProductAttribute("Q-Tone"), BinFileFactory.QuanenoProductVersion);
            // A recommended IC is named only when its ROM use fits its ROM size; otherwise the
            // field is an empty string.
            newFile.QToneBinFileInfo.RecommendedIC = (project.Chip.RecommedIC_RomUsed <= project.Chip.RecommedIC_RomSize) ? EnumEx.GetDescription((Enum) project.Chip.RecommedIC) : string.Empty;
            // Recommended ROM use passes the negated OTP flag and actual ROM use passes the flag
            // as is. Both use the step size from the OTP builder.
            newFile.QToneBinFileInfo.RecommendedUsedRom = base.CalculateRonSize(!project.Chip.IsOTP, project.Chip.RecommedIC_RomUsed, stepSize);
            newFile.QToneBinFileInfo.UsedRom = base.CalculateRonSize(project.Chip.IsOTP, project.Chip.RomUsed, stepSize);
            // Any option that is not an NY2Option records the voltage as DIY.
            newFile.QToneBinFileInfo.Voltage = (project.Option is NY2Option) ? ((NY2Option) project.Option).VDD.Value : VoltageType.DIY;
            NY2BABinFile binFile = newFile;
            QuanenoRiffToolInfo toolInfo = new QuanenoRiffToolInfo();
            // Adds a tool entry whose version text is built from fixed parts, not read from the
            // running assembly.
            toolInfo.Tools.Add("Q-Tone " + new ProductVersion("1", "80", "241122", "00").FullVersion);
            binFile.ExternChunk.Add(toolInfo);
            // Skips voice sections that have no file name and no mute. A mute-only section with no
            // file is still written.
            foreach (NY2VoiceSection section in from section in project.VoiceSection.Items.OfType<NY2VoiceSection>()
                where (section.FileName != string.Empty) || (section.Mute.Value > 0)
                select section)
            {
                // Pads the section's byte length, counted as twice the EncodeData_EV length, up to
                // the chip's voice alignment. For example, 100 elements give 200 bytes. With an
                // alignment of 64 the remainder is 8, so the padded size is 256 and
                // SectionRomCount is 4. An exact multiple gets no padding.
                int remainder = (section.EncodeData_EV.Length * 2) % project.Chip.VoiceLengthAligment;
                int alignedSize = (section.EncodeData_EV.Length * 2) + ((remainder != 0) ? (project.Chip.VoiceLengthAligment - remainder) : 0);
                // JumpRomSize counts the mute on top of the encoded bytes, while TestJumpRomSize
                // and RomSize leave it out. A section with no path reports its play speed as its
                // sample rate.
                binFile.VoiceSections.Add(new Quaneno.Bin.Core.NY2VoiceSection
                {
                    FilePath = section.Path.Value,
                    FileName = section.FileName,
                    SampleRate = string.IsNullOrEmpty(section.Path.Value) ? ((int) section.PlaySpeed.Value) : section.SampleRate,
                    PlaySpeed = (int) section.PlaySpeed.Value,
                    Factor = EnumEx.GetDescription((Enum) section.Factor.Value),
                    SourceLength = section.SourceData.Length,
                    MuteLength = section.Mute.Value,
                    JumpRomSize = (section.EncodeData_EV.Length * 2) + section.Mute.Value,
                    TestJumpRomSize = section.EncodeData_EV.Length * 2,
                    SectionRomCount = alignedSize / project.Chip.VoiceLengthAligment,
                    RomSize = alignedSize,
                    OtpRomSize = section.RomSize_OTP,
                    BaseMute = (byte) section.BaseMute,
                    SectionId = section.BinId
                });
            }
            // MIDI sections without a file name are left out. The rest are padded to the same
            // voice alignment as voice sections.
            foreach (NY2MidiSection midiSection in from section in project.MidiSection.Items.OfType<NY2MidiSection>()
                where section.FileName != string.Empty
                select section)
            {
                int midiRemainder = (midiSection.EncodeData_EV.Length * 2) % project.Chip.VoiceLengthAligment;
                int midiAlignedSize = (midiSection.EncodeData_EV.Length * 2) + ((midiRemainder != 0) ? (project.Chip.VoiceLengthAligment - midiRemainder) : 0);
                binFile.MidiSections.Add(new Quaneno.Bin.Core.MidiSection
                {
                    FilePath = midiSection.Path.Value,
                    FileName = midiSection.FileName,
                    Tempo = midiSection.MidiTempo,
                    PlayTempo = (int) midiSection.PlayTempo.Value,
                    SectionId = midiSection.BinId,
                    JumpRomSize = midiSection.EncodeData_EV.Length * 2,
                    TestJumpRomSize = midiSection.EncodeData_EV.Length * 2,
                    SectionRomCount = midiAlignedSize / project.Chip.VoiceLengthAligment,
                    RomSize = midiAlignedSize,
                    PlayTime = (int) midiSection.MidiTime,
                    OtpRomSize = midiSection.RomSize_OTP
                });
            }
            // Only the Main step table goes into the bin file. Each step is converted by GetStep,
            // which needs every step to have a section.
            foreach (NY2Step step in project.Sentences[StepTableType.Main])
            {
                binFile.Sentences[StepTableType.Main].Add(this.GetStep(step));
            }
            NY2Pin pin = project.Pins[PinType.P0] as NY2Pin;
            // A P0 pin that is not an NY2Pin gives a Main range of -1.
            binFile.Range[StepTableType.Main] = (pin != null) ? pin.Range.Value : -1;
            NY2Option option = project.Option as NY2Option;
            foreach (PinType type in new PinType[] { PinType.P1, PinType.P2 })
            {
                pin = project.Pins[type] as NY2Pin;
                // P1 or P2 keeps its range if it is not in input mode, or if it is an input chosen
                // as the internal feedback pin while internal feedback is OFF. Otherwise, or when
                // there is no NY2Option, the range is -1.
                binFile.Pin_Sentence[type] = new NYRange { Range = ((pin != null) && ((option != null) && ((pin.IO.Value != PinIoModeType.Input) || ((option.InternalFeedback.Value == SwitchType.OFF) && (option.InternalFeedback.Key.Value == type))))) ? pin.Range.Value : -1 };
            }
            ((NYRange) binFile.POP_Sentence).Range = ((option != null) && ((option.PowerOnPlay.Value == SwitchType.OFF) || (option.AlarmSnooze.Value == SwitchType.OFF))) ? project.Sentences.POPSentence.Value : -1;
            ((NYRange) binFile.Jump_Sentence).Range = ((option != null) && (option.AlarmSnooze.Value == SwitchType.OFF)) ? project.Sentences.JumpSentence.Value : -1;
            // The images are stored as given, so any later change to these arrays shows in the bin
            // file.
            binFile.EvData = ev;
            binFile.OtpData = otp;
            return binFile;
        }

        /// <summary>
        /// Writes one byte per Main sentence, starting at ADDRESS_SENTENCE_TABLE, then writes the
        /// jump, P1, P2 and power-on-play sentence bytes at fixed offsets. Every byte is the low
        /// eight bits of the BinIndex of the sentence's first step, so the values are only
        /// meaningful after GenerateStep has run on the same project.
        /// </summary>
        protected override void GenerateSentence(byte[] data, QToneProject project)
        {
            NY2Option item = project.Option as NY2Option;
            // The table cursor moves forward only when a byte is written.
            int address = ADDRESS_SENTENCE_TABLE;
            NY2Pin pin = project.Pins[PinType.P0] as NY2Pin;
            foreach (NY2Sentence sentence in project.Sentences.Items[StepTableType.Main].SentenceCollection)
            {
                // Without an NY2Pin on P0 every sentence gets a table entry.
                if (pin == null)
                {
                    // Only the low eight bits are kept, so a BinIndex of 300 is stored as 44.
                    data[address++] = (byte) (sentence[0].BinIndex & 0xff);
                }
                else if (address <= (ADDRESS_SENTENCE_TABLE + pin.Range.Value))
                {
                    // With a P0 pin, entries stop once the cursor passes the table start plus
                    // Range. A range of 3 writes the first four sentences, and the loop then runs
                    // on without writing. A range of -1 writes nothing.
                    data[address++] = (byte) (sentence[0].BinIndex & 0xff);
                }
            }
            // The jump-sentence byte is written only when AlarmSnooze is OFF and the jump index is
            // set and less than the sentence count. This keeps the indexer below in range.
            if (((item != null) && (item.AlarmSnooze.Value == SwitchType.OFF)) && ((project.Sentences.JumpSentence.Value != -1) && (project.Sentences.Items[StepTableType.Main].SentenceCollection.Count >= (project.Sentences.JumpSentence.Value + 1))))
            {
                data[0x223c] = (byte) (project.Sentences.Items[StepTableType.Main].SentenceCollection[project.Sentences.JumpSentence.Value][0].BinIndex & 0xff);
            }
            pin = project.Pins[PinType.P1] as NY2Pin;
            // P1's byte applies when P1 is an output, or when internal feedback is OFF and points
            // at P1. In both cases the pin's range must also be a valid sentence index.
            if (((pin != null) && (pin.IO.Value == PinIoModeType.Output)) || (((item != null) && (item.InternalFeedback.Value == SwitchType.OFF)) && (item.InternalFeedback.Key.Value == PinType.P1)))
            {
                if (((pin != null) && (pin.Range.Value != -1)) && (project.Sentences.Items[StepTableType.Main].SentenceCollection.Count >= (pin.Range.Value + 1)))
                {
                    data[0x223d] = (byte) (project.Sentences.Items[StepTableType.Main].SentenceCollection[pin.Range.Value][0].BinIndex & 0xff);
                }
            }
            pin = project.Pins[PinType.P2] as NY2Pin;
            // P2 follows the same rule as P1, and also needs an NY2Option whose VoiceSelect is not
            // OFF.
            if (((pin != null) && (pin.IO.Value == PinIoModeType.Output)) || (((item != null) && (item.InternalFeedback.Value == SwitchType.OFF)) && (item.InternalFeedback.Key.Value == PinType.P2)))
            {
                if ((((item != null) && (item.VoiceSelect.Value != SwitchType.OFF)) && (pin != null)) && ((pin.Range.Value != -1) && (project.Sentences.Items[StepTableType.Main].SentenceCollection.Count >= (pin.Range.Value + 1))))
                {
                    data[0x223e] = (byte) (project.Sentences.Items[StepTableType.Main].SentenceCollection[pin.Range.Value][0].BinIndex & 0xff);
                }
            }
            if (item != null)
            {
                // The power-on-play byte is written when either PowerOnPlay or AlarmSnooze is OFF
                // and the POP index is a valid sentence index.
                if (((item.PowerOnPlay.Value == SwitchType.OFF) || (item.AlarmSnooze.Value == SwitchType.OFF)) && ((project.Sentences.POPSentence.Value != -1) && (project.Sentences.Items[StepTableType.Main].SentenceCollection.Count >= (project.Sentences.POPSentence.Value + 1))))
                {
                    data[0x223f] = (byte) (project.Sentences.Items[StepTableType.Main].SentenceCollection[project.Sentences.POPSentence.Value][0].BinIndex & 0xff);
                }
            }
        }

        /// <summary>
        /// Packs pin modes and option switches into option bytes 0x2100 to 0x210a and 0x2117 to
        /// 0x2119. Nothing is written unless the option is an NY2Option and every pin is an NY2Pin.
        /// P0, P1 and P2 are read by key, so a pin map without one of them throws
        /// KeyNotFoundException.
        /// </summary>
        protected override void GenerateOption(byte[] data, QToneProject project)
        {
            NY2Option option = project.Option as NY2Option;
            // A pin that is not an NY2Pin becomes a null value here, and the null check on the
            // next line catches it.
            Dictionary<PinType, NY2Pin> pins = project.Pins.ToDictionary<KeyValuePair<PinType, IPin>, PinType, NY2Pin>(pin => pin.Key, pin => pin.Value as NY2Pin);
            if ((option != null) && !pins.Any<KeyValuePair<PinType, NY2Pin>>(pin => pin.Value == null))
            {
                // Bit 0 is always set. Bits 1 and 2 take P0's input type: not-input gives 2,
                // pull-up 6, pull-down 4, and no-floating 0. An input type not listed leaves both
                // bits clear.
                data[0x2100] = 1;
                switch (pins[PinType.P0].InputOption.InputType.Value)
                {
                    case PinInputType.NotInput:
                        data[0x2100] = (byte) (data[0x2100] | 2);
                        break;

                    case PinInputType.InputWithoutFloating:
                        data[0x2100] = (byte) (data[0x2100] | 0);
                        break;

                    case PinInputType.InputWithPullUp:
                        data[0x2100] = (byte) (data[0x2100] | 6);
                        break;

                    case PinInputType.InputWithPullDown:
                        data[0x2100] = (byte) (data[0x2100] | 4);
                        break;
                }
                if (option.NoiseTrigger.Value == SwitchType.OFF)
                {
                    data[0x2100] = (byte) (data[0x2100] | 8);
                }
                // Bit 4 is clear only when internal feedback is OFF and its pin is P0. The same
                // pattern drives bits 2 and 3 of 0x2109 for P1 and P2.
                if ((option.InternalFeedback.Value == SwitchType.ON) || (option.InternalFeedback.Key.Value != PinType.P0))
                {
                    data[0x2100] = (byte) (data[0x2100] | 0x10);
                }
                if (pins[PinType.P1].IO.Value == PinIoModeType.Output)
                {
                    data[0x2100] = (byte) (data[0x2100] | 0x20);
                }
                // Bits 6 and 7 hold P1's input type, using the same pattern as P0's shifted left
                // by five: 0x40, 0xc0, 0x80 or 0.
                switch (pins[PinType.P1].InputOption.InputType.Value)
                {
                    case PinInputType.NotInput:
                        data[0x2100] = (byte) (data[0x2100] | 0x40);
                        break;

                    case PinInputType.InputWithoutFloating:
                        data[0x2100] = (byte) (data[0x2100] | 0);
                        break;

                    case PinInputType.InputWithPullUp:
                        data[0x2100] = (byte) (data[0x2100] | 0xc0);
                        break;

                    case PinInputType.InputWithPullDown:
                        data[0x2100] = (byte) (data[0x2100] | 0x80);
                        break;
                }
                // Bit 0 marks P2 as an output, and bits 1 and 2 hold P2's input type, coded as for
                // P0.
                data[0x2101] = 0;
                if (pins[PinType.P2].IO.Value == PinIoModeType.Output)
                {
                    data[0x2101] = (byte) (data[0x2101] | 1);
                }
                switch (pins[PinType.P2].InputOption.InputType.Value)
                {
                    case PinInputType.NotInput:
                        data[0x2101] = (byte) (data[0x2101] | 2);
                        break;

                    case PinInputType.InputWithoutFloating:
                        data[0x2101] = (byte) (data[0x2101] | 0);
                        break;

                    case PinInputType.InputWithPullUp:
                        data[0x2101] = (byte) (data[0x2101] | 6);
                        break;

                    case PinInputType.InputWithPullDown:
                        data[0x2101] = (byte) (data[0x2101] | 4);
                        break;
                }
                if (option.PowerOnPlay.Value == SwitchType.OFF)
                {
                    data[0x2101] = (byte) (data[0x2101] | 8);
                }
                // Bits 4 to 7 hold P0's both-edges, high-level, input-counting and debounce flags.
                if (pins[PinType.P0].InputOption.TriggerMode.EL.Value == PinTriggerMode1.BothEdges)
                {
                    data[0x2101] = (byte) (data[0x2101] | 0x10);
                }
                if (pins[PinType.P0].InputOption.TriggerMode.UH.Value == PinTriggerMode2.HIGH)
                {
                    data[0x2101] = (byte) (data[0x2101] | 0x20);
                }
                if (pins[PinType.P0].InputOption.TriggerMode.RI.Value == PinTriggerMode3.InputCounting)
                {
                    data[0x2101] = (byte) (data[0x2101] | 0x40);
                }
                if (pins[PinType.P0].InputOption.Debounce.Value == DebounceType.DebounceEnable)
                {
                    data[0x2101] = (byte) (data[0x2101] | 0x80);
                }
                // The low nibble holds P1's trigger and debounce flags, and the high nibble holds
                // P2's in the same order.
                data[0x2102] = 0;
                if (pins[PinType.P1].InputOption.TriggerMode.EL.Value == PinTriggerMode1.BothEdges)
                {
                    data[0x2102] = (byte) (data[0x2102] | 1);
                }
                if (pins[PinType.P1].InputOption.TriggerMode.UH.Value == PinTriggerMode2.HIGH)
                {
                    data[0x2102] = (byte) (data[0x2102] | 2);
                }
                if (pins[PinType.P1].InputOption.TriggerMode.RI.Value == PinTriggerMode3.InputCounting)
                {
                    data[0x2102] = (byte) (data[0x2102] | 4);
                }
                if (pins[PinType.P1].InputOption.Debounce.Value == DebounceType.DebounceEnable)
                {
                    data[0x2102] = (byte) (data[0x2102] | 8);
                }
                if (pins[PinType.P2].InputOption.TriggerMode.EL.Value == PinTriggerMode1.BothEdges)
                {
                    data[0x2102] = (byte) (data[0x2102] | 0x10);
                }
                if (pins[PinType.P2].InputOption.TriggerMode.UH.Value == PinTriggerMode2.HIGH)
                {
                    data[0x2102] = (byte) (data[0x2102] | 0x20);
                }
                if (pins[PinType.P2].InputOption.TriggerMode.RI.Value == PinTriggerMode3.InputCounting)
                {
                    data[0x2102] = (byte) (data[0x2102] | 0x40);
                }
                if (pins[PinType.P2].InputOption.Debounce.Value == DebounceType.DebounceEnable)
                {
                    data[0x2102] = (byte) (data[0x2102] | 0x80);
                }
                // Bits 0 to 2 stay clear. The toggle pin sets 0x40 for P1 or 0x80 for P2, and P0
                // sets neither.
                data[0x2103] = 0;
                if (option.ToggleOnOff.Value == SwitchType.OFF)
                {
                    data[0x2103] = (byte) (data[0x2103] | 8);
                }
                if (option.LoopOnOff.Value == SwitchType.OFF)
                {
                    data[0x2103] = (byte) (data[0x2103] | 0x10);
                }
                if (option.EdgeLoop.Value == SwitchType.OFF)
                {
                    data[0x2103] = (byte) (data[0x2103] | 0x20);
                }
                if (option.ToggleOnOff.Key.Value == PinType.P1)
                {
                    data[0x2103] = (byte) (data[0x2103] | 0x40);
                }
                if (option.ToggleOnOff.Key.Value == PinType.P2)
                {
                    data[0x2103] = (byte) (data[0x2103] | 0x80);
                }
                data[0x2104] = 0;
                if (option.AlarmSnooze.Value == SwitchType.OFF)
                {
                    data[0x2104] = (byte) (data[0x2104] | 1);
                }
                if (option.VoiceSelect.Value == SwitchType.OFF)
                {
                    data[0x2104] = (byte) (data[0x2104] | 2);
                }
                if (pins[PinType.P0].InputOption.TriggerFunction.Value == PinTriggerFunciton.TriggerSensor)
                {
                    data[0x2104] = (byte) (data[0x2104] | 4);
                }
                // P0's range is shifted into bits 3 to 7, so only its low five bits survive. A
                // range of 2 adds 0x10. A range of -1 becomes 0xff, and once the result is cut to
                // a byte, bits 3 to 7 are all set.
                data[0x2104] = (byte) (data[0x2104] | ((byte) ((pins[PinType.P0].Range.Value == -1) ? 0xff : pins[PinType.P0].Range.Value) << 3));
                // Starts at 2, so bit 1 is always set. Bits 6 and 7 are set at the end, so this
                // byte is at least 0xc2.
                data[0x2105] = 2;
                if (pins[PinType.P0].InputOption.Reset.Value == OKYResetSwitch.Enable)
                {
                    data[0x2105] = (byte) (data[0x2105] | 1);
                }
                if (project.Tone1Patch.PatchSetting.Value == PatchSettingType.DynamicPatch)
                {
                    data[0x2105] = (byte) (data[0x2105] | 4);
                }
                // When Tone2PatchAsTone1 is OFF, bit 3 follows Tone1Patch's setting; otherwise it
                // follows Tone2Patch's.
                if ((option.Tone2PatchAsTone1.Value == SwitchType.OFF) ? (project.Tone1Patch.PatchSetting.Value == PatchSettingType.DynamicPatch) : (project.Tone2Patch.PatchSetting.Value == PatchSettingType.DynamicPatch))
                {
                    data[0x2105] = (byte) (data[0x2105] | 8);
                }
                if (pins[PinType.P1].OutputOption.ConnectType.Value == ConnectType.OpenDrain)
                {
                    data[0x2105] = (byte) (data[0x2105] | 0x10);
                }
                if (pins[PinType.P2].OutputOption.ConnectType.Value == ConnectType.OpenDrain)
                {
                    data[0x2105] = (byte) (data[0x2105] | 0x20);
                }
                data[0x2105] = (byte) (data[0x2105] | 0x40);
                data[0x2105] = (byte) (data[0x2105] | 0x80);
                data[0x2106] = 0;
                if (option.PWM.Value == PWMTypes.PWM)
                {
                    data[0x2106] = (byte) (data[0x2106] | 1);
                }
                // P1's output type sets 4, 0x10, 0x44 or 0x84. An output type not listed leaves
                // this byte with only the PWM bit.
                switch (pins[PinType.P1].OutputOption.OutputType.Value)
                {
                    case PinOutputType.NotAllowedOutput:
                    case PinOutputType.Constant_Low:
                        data[0x2106] = (byte) (data[0x2106] | 4);
                        break;

                    case PinOutputType.ACTIVE:
                    case PinOutputType.Constant_High:
                        data[0x2106] = (byte) (data[0x2106] | 0x10);
                        break;

                    case PinOutputType.CP:
                        data[0x2106] = (byte) (data[0x2106] | 0x44);
                        break;

                    case PinOutputType.CPScale:
                        data[0x2106] = (byte) (data[0x2106] | 0x84);
                        break;

                    case PinOutputType.TONE:
                    case PinOutputType.TONEScale:
                    case PinOutputType.TempoIndex:
                    case PinOutputType.TempoIndexScale:
                        data[0x2106] = (byte) (data[0x2106] | 4);
                        break;
                }
                data[0x2107] = 0;
                // The low nibble marks P1's tone or tempo-index output. P2's output type then adds
                // 0x10 or 0x40, and LVR ON adds 0x20.
                switch (pins[PinType.P1].OutputOption.OutputType.Value)
                {
                    case PinOutputType.TempoIndex:
                        data[0x2107] = (byte) (data[0x2107] | 1);
                        break;

                    case PinOutputType.TempoIndexScale:
                        data[0x2107] = (byte) (data[0x2107] | 2);
                        break;

                    case PinOutputType.TONE:
                        data[0x2107] = (byte) (data[0x2107] | 4);
                        break;

                    case PinOutputType.TONEScale:
                        data[0x2107] = (byte) (data[0x2107] | 8);
                        break;
                }
                switch (pins[PinType.P2].OutputOption.OutputType.Value)
                {
                    case PinOutputType.NotAllowedOutput:
                    case PinOutputType.Constant_Low:
                    case PinOutputType.TempoIndex:
                    case PinOutputType.TempoIndexScale:
                    case PinOutputType.TONE:
                    case PinOutputType.TONEScale:
                    case PinOutputType.CPScale:
                    case PinOutputType.CP:
                        data[0x2107] = (byte) (data[0x2107] | 0x10);
                        break;

                    case PinOutputType.ACTIVE:
                    case PinOutputType.Constant_High:
                        data[0x2107] = (byte) (data[0x2107] | 0x40);
                        break;
                }
                if (option.LVR.Value == SwitchType.ON)
                {
                    data[0x2107] = (byte) (data[0x2107] | 0x20);
                }
                data[0x2108] = 0;
                // Bits 0 to 5 mark P2's CP, tempo-index or tone output type.
                switch (pins[PinType.P2].OutputOption.OutputType.Value)
                {
                    case PinOutputType.CP:
                        data[0x2108] = (byte) (data[0x2108] | 1);
                        break;

                    case PinOutputType.CPScale:
                        data[0x2108] = (byte) (data[0x2108] | 2);
                        break;

                    case PinOutputType.TempoIndex:
                        data[0x2108] = (byte) (data[0x2108] | 4);
                        break;

                    case PinOutputType.TempoIndexScale:
                        data[0x2108] = (byte) (data[0x2108] | 8);
                        break;

                    case PinOutputType.TONE:
                        data[0x2108] = (byte) (data[0x2108] | 0x10);
                        break;

                    case PinOutputType.TONEScale:
                        data[0x2108] = (byte) (data[0x2108] | 0x20);
                        break;
                }
                // Bit 6 needs both PowerOnPlay and PowerOnLoop to be OFF.
                if ((option.PowerOnPlay.Value == SwitchType.OFF) && (option.PowerOnLoop.Value == SwitchType.OFF))
                {
                    data[0x2108] = (byte) (data[0x2108] | 0x40);
                }
                if (option.LevelSequential.Value == SwitchType.OFF)
                {
                    data[0x2108] = (byte) (data[0x2108] | 0x80);
                }
                // Starts from 0xf2 and ORs in the feedback bits, then clears bit 4 or 5 for P1 and
                // bit 6 or 7 for P2. For example, feedback ON with P1 ACTIVE and P2 Constant_High
                // gives 0xfe, and the ACTIVE mask then gives 0xde.
                data[0x2109] = 0xf2;
                if ((option.InternalFeedback.Value == SwitchType.ON) || (option.InternalFeedback.Key.Value != PinType.P1))
                {
                    data[0x2109] = (byte) (data[0x2109] | 4);
                }
                if ((option.InternalFeedback.Value == SwitchType.ON) || (option.InternalFeedback.Key.Value != PinType.P2))
                {
                    data[0x2109] = (byte) (data[0x2109] | 8);
                }
                if (pins[PinType.P1].OutputOption.OutputType.Value == PinOutputType.NotAllowedOutput)
                {
                    data[0x2109] = (byte) (data[0x2109] & 0xef);
                }
                else if (pins[PinType.P1].OutputOption.OutputType.Value == PinOutputType.ACTIVE)
                {
                    data[0x2109] = (byte) (data[0x2109] & 0xdf);
                }
                if (pins[PinType.P2].OutputOption.OutputType.Value == PinOutputType.NotAllowedOutput)
                {
                    data[0x2109] = (byte) (data[0x2109] & 0xbf);
                }
                else if (pins[PinType.P2].OutputOption.OutputType.Value == PinOutputType.ACTIVE)
                {
                    data[0x2109] = (byte) (data[0x2109] & 0x7f);
                }
                // Only bit 0 varies. It is set when P1's connect type is anything other than
                // Digital.
                data[0x210a] = 0xfe;
                if (pins[PinType.P1].OutputOption.ConnectType.Value != ConnectType.Digital)
                {
                    data[0x210a] = (byte) (data[0x210a] | 1);
                }
                // This is the only byte here that keeps part of its earlier value. Bits 4 and 7
                // are cleared and the other bits are left as the array held them.
                data[0x2117] = (byte) (data[0x2117] & 0x6f);
                // Both bytes hold 0x3f and 0x0f when LVR is ON, and become 0xff when LVR is OFF.
                data[0x2118] = 0x3f;
                if (option.LVR.Value == SwitchType.OFF)
                {
                    data[0x2118] = (byte) (data[0x2118] | 0xc0);
                }
                data[0x2119] = 15;
                if (option.LVR.Value == SwitchType.OFF)
                {
                    data[0x2119] = (byte) (data[0x2119] | 240);
                }
            }
        }

        /// <summary>
        /// Checks the project in a fixed order and throws an Exception for the first problem found.
        /// The message comes from MessageFactory, and a project that passes returns normally. The
        /// section and length checks ensure that GetStep and GenerateStep will find a section on
        /// every step and that section lengths fit the chip.
        /// </summary>
        public override void CheckProjectForBuild(QToneProject project)
        {
            if (project.Chip.RomUsed > project.Chip.RomSize)
            {
                // The ROM size is shown in uppercase hex with an H suffix, so 0x8000 appears as
                // "8000H".
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0021, new object[] { string.Format("{0:X}H", project.Chip.RomSize) }));
            }
            if (project.Info.Client.Value.Trim() == string.Empty)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.W0009, new object[0]));
            }
            foreach (NY2MidiSection section in from section in project.MidiSection.Items.OfType<NY2MidiSection>()
                where section.Path.Value == string.Empty
                select section)
            {
                // Throws on the first MIDI section whose path is empty.
                throw new Exception(MessageFactory.GetMessage(ErrorCode.W000A, new object[] { section.Label }));
            }
            foreach (NY2VoiceSection voiceSection in from section in project.VoiceSection.Items.OfType<NY2VoiceSection>()
                where string.IsNullOrEmpty(section.Path.Value) && (section.Mute.Value == 0)
                select section)
            {
                // A voice section with no path is allowed only if it has a mute length.
                throw new Exception(MessageFactory.GetMessage(ErrorCode.W0007, new object[] { voiceSection.Label }));
            }
            // Voice and MIDI sections share the single voice section limit.
            if ((project.VoiceSection.Items.Count + project.MidiSection.Items.Count) > project.VoiceSection.Max)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0054, new object[] { project.VoiceSection.Max.ToString() }));
            }
            foreach (KeyValuePair<StepTableType, NY2StepTable> pair in project.Sentences.Items)
            {
                foreach (NY2Step step in from step in pair.Value
                    where step.Section.Value == null
                    select step)
                {
                    // Checks every step table, not only Main. The step index is shown in three
                    // digits, so step 7 appears as "007".
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.W0006, new object[] { OptionFactory.GetOptionText<StepTableType>(project.Chip.ICSeries, pair.Key), string.Format("{0:D3}", step.StepIndex) }));
                }
            }
            if (project.Sentences[StepTableType.Main].SentenceCount > project.Sentences[StepTableType.Main].MaxSentenceCount)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052, new object[] { project.Sentences[StepTableType.Main].MaxSentenceCount }));
            }
            // Any one sentence with more steps than MaxStepCount fails the build.
            if (project.Sentences[StepTableType.Main].SentenceCollection.Any<NY2Sentence>(sentence => sentence.Count > project.Sentences[StepTableType.Main].MaxStepCount))
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0053, new object[] { project.Sentences[StepTableType.Main].MaxStepCount.ToString() }));
            }
            // These length checks use the same figures as the bin file's JumpRomSize: twice the
            // EncodeData_EV length for MIDI, plus the mute for voice.
            foreach (NY2MidiSection longMidiSection in from section in project.MidiSection.Items.OfType<NY2MidiSection>()
                where (section.EncodeData_EV.Length * 2) > project.Chip.MaxVoiceLength
                select section)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0058, new object[] { longMidiSection.Label }));
            }
            foreach (NY2VoiceSection longVoiceSection in from section in project.VoiceSection.Items.OfType<NY2VoiceSection>()
                where ((section.EncodeData_EV.Length * 2) + section.Mute.Value) > project.Chip.MaxVoiceLength
                select section)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0022, new object[] { longVoiceSection.Label }));
            }
        }

        /// <summary>
        /// Converts one project step into its bin-file form. The sentence number becomes 1-based,
        /// and the envelope, tempo and speed values are resolved by section type through the base
        /// helpers.
        /// </summary>
        protected override NY2BaseStep GetStep(NY2Step step)
        {
            NY2BaseStep binStep = new NY2BAStep();
            binStep.Sentence = step.SentenceNO + 1;
            binStep.SectionType = base.GetSectionType(step.Section.Value.SectionType);
            binStep.SectionIndex = step.Section.Value.Index;
            binStep.EnvelopeLength = base.GetEnvelopeLength(step.Section.Value.SectionType, step.EnvelopeLength.Value);
            binStep.Tempo = base.GetPlayTempo(step.Section.Value.SectionType, step.PlayTempo.Value);
            binStep.PlaySpeed = base.GetPlaySpeed(step.Section.Value.SectionType, step.PlaySpeed.Value);
            binStep.IsEnd = step.IsEndStep;
            // Only pins the new step already lists get an output-signal description; signals for
            // any other pin are dropped.
            foreach (KeyValuePair<PinType, ListRuleOption_Step<StepOutputSignalType>> pair in from outputSignal in step.OutputSignal
                where binStep.OutputSignal.ContainsKey(outputSignal.Key)
                select outputSignal)
            {
                binStep.OutputSignal[pair.Key] = EnumEx.GetDescription((Enum) pair.Value.Value);
            }
            return binStep;
        }

        /// <summary>
        /// Writes eight bytes per step, starting at offset 0, for every step of every Main sentence
        /// in order. Each project step gets its byte address and a running bin index, which
        /// GenerateSentence later reads.
        /// </summary>
        protected override void GenerateStep(byte[] data, QToneProject project)
        {
            int address = 0;
            int binIndex = 0;
            foreach (NY2Step step in from sentence in project.Sentences.Items[StepTableType.Main].SentenceCollection
                from step in sentence
                select step)
            {
                step.Address = address;
                step.BinIndex = binIndex;
                // Lengths are counted in EncodeData_EV elements, and the mute is halved to match.
                // A mute of 101 adds 50.
                int dataLength = step.Section.Value.EncodeData_EV.Length;
                int romLength = dataLength;
                if (step.Section.Value.SectionType == SectionType.Voice)
                {
                    NY2VoiceSection section = step.Section.Value as NY2VoiceSection;
                    if (section != null)
                    {
                        // ROM length includes the mute for every voice section. Data length
                        // includes it only for a section with no path, where the mute is the whole
                        // content.
                        romLength += section.Mute.Value / 2;
                    }
                    if ((section != null) && string.IsNullOrEmpty(section.Path.Value))
                    {
                        dataLength += section.Mute.Value / 2;
                    }
                }
                // Bytes 0 and 1 hold data-length bits 4 to 15, and bits 0 to 3 are not stored. A
                // length of 0x1234 gives byte 0 = 0x23 and 0x1 in byte 1's low nibble.
                data[address++] = (byte) ((dataLength >> 4) & 0xff);
                // Byte 1's high nibble holds section-address bits 5 to 8, and byte 2 holds address
                // bits 9 to 16. Bits 0 to 4 of the address are not stored.
                data[address++] = (byte) (((step.Section.Value.Address >> 1) & 240) | ((dataLength >> 12) & 15));
                data[address++] = (byte) ((step.Section.Value.Address >> 9) & 0xff);
                // The low bits hold the section type from the base helper. Bit 2 marks a voice
                // section, bit 3 marks the end step, bits 4 and 5 hold the P1 output and bits 6
                // and 7 hold the P2 output.
                data[address++] = (byte) ((((((step.IsEndStep ? 1 : 0) << 3) | (base.GetStepIOOutput(step, PinType.P1) << 4)) | (base.GetStepIOOutput(step, PinType.P2) << 6)) | base.GetSectionType(step.Section.Value)) | (((step.Section.Value.SectionType == SectionType.Voice) ? 1 : 0) << 2));
                if (step.Section.Value.SectionType == SectionType.Voice)
                {
                    // The high nibble holds ROM-length bits 4 to 7. For voice, the low nibble
                    // holds the play-speed code.
                    data[address++] = (byte) ((romLength & 240) | base.GetStepPlaySpeed(step));
                }
                else
                {
                    // The envelope code is ORed in twice, once shifted left by two, so a code of 1
                    // sets 0x05.
                    data[address++] = (byte) (((romLength & 240) | base.GetStepEnvelopeLength(step)) | (base.GetStepEnvelopeLength(step) << 2));
                }
                data[address++] = (byte) ((romLength >> 8) & 0xff);
                // Bits 0, 1 and 7 are always set, and the tempo code sits from bit 2 upward.
                data[address++] = (byte) ((base.GetStepPlayTempo(step) << 2) | 0x83);
                // Only the low five bits of the section's BinId are kept.
                data[address++] = (byte) (step.Section.Value.BinId & 0x1f);
                binIndex++;
            }
        }
    }
}
