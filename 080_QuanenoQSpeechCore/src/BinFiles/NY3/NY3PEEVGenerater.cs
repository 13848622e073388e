/*
 * Turns a speech project into the data for an NY3PE chip in two stages. First it checks the
 * project and hands it to a 4-bit or 5-bit encoder, picked from the second step table switch. Then
 * it wraps the encoded EV and OTP bytes in a bin file object, with descriptors for the sections,
 * steps and pins. The 4-bit encoder writes the chip's option bytes and its table of sentence start
 * addresses into the ROM image, with the layout changed by one-wire mode. Both the encoder pick
 * and the bin file's chip series depend on Oky2Select, so the two stages agree when it is set.
 */
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Util;
using System.Collections;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    class NY3PEEVGenerater : AbstractNY3BGenerater
    {
        /// <summary>
        /// Shared static builders keyed by encoding. GenerateAudioEncodeType only returns BIT4 or
        /// BIT5, so every lookup below finds a key.
        /// </summary>
        private static readonly Dictionary<AudioEncodeType, IEVBuilder> COLLECTION = new Dictionary<AudioEncodeType, IEVBuilder>() {        
            { AudioEncodeType.BIT4, new NY3PEBit4EVGenerater()},
            { AudioEncodeType.BIT5, new NY3PEBit5EVGenerater()}
        };

        /// <summary>
        /// Falls back to BIT4 unless the option is an NY3Option whose Oky2Select is ON. A null
        /// option or a null selector also gives BIT4.
        /// </summary>
        private static AudioEncodeType GenerateAudioEncodeType(QSpeechProject project)
        {
            var option = project.Option as NY3Option;

            if (option?.Oky2Select?.Value != SwitchType.ON)
            {
                return AudioEncodeType.BIT4; 
            }
            return AudioEncodeType.BIT5;
        }

        public override byte[] Build(QSpeechProject project)
        {
            // The project checks run before encoding, so a project with too many sentences or a
            // bad pin range throws before any bytes are produced.
            CheckProjectForBuild(project);
            return COLLECTION[GenerateAudioEncodeType(project)].Build(project);
        }

        public override Quaneno.Bin.Core.NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp)
        {
            Quaneno.Core.ChipSeries _chipSeries;
            // Unlike GenerateAudioEncodeType, this uses a direct cast. A project whose Option is
            // not an NY3Option throws InvalidCastException here instead of falling back. With
            // Oky2Select ON, the series is set from a raw integer; otherwise it is NY3PE.
            _chipSeries = ((NY3Option)project.Option).Oky2Select.Value == SwitchType.ON ? (Quaneno.Core.ChipSeries)12314 : Quaneno.Core.ChipSeries.NY3PE;

            var result = new Quaneno.Bin.Core.NY3PEBinFile(
                 new BinFileInfo(string.Format("{0}", project.Chip.Value), string.Empty, _chipSeries, project.Info.Client.Value),
                new System.Reflection.AssemblyProductAttribute("Q-Speech"),
                BinFileFactory.QuanenoProductVersion)
            {
                QSpeechBinFileInfo = { RecommendedIC = string.Empty, UsedRom = project.Chip.RomUsed, SupportReadCodeChecksum = true }
            };

            var others = new Quaneno.Bin.Core.QuanenoRiffToolInfo();
            var version = new ProductVersion(BinFileFactory.QuanenoProductVersion.Major,
                    BinFileFactory.QuanenoProductVersion.Minor,
                    BinFileFactory.QuanenoProductVersion.Build,
                    BinFileFactory.QuanenoProductVersion.Revision);

            others.Tools.Add("Q-Speech " + version.FullVersion);
            result.ExternChunk.Add(others);

            // Keeps sections that have a file name or a positive mute. A muted section with no
            // file still gets an entry, with its mute counted in JumpRomSize.
            var s =  project.VoiceSection.Items.Where(section => section.FileName != string.Empty || section.Mute.Value > 0);
            foreach (var section in s)
            {
                
                // JumpRomSize adds the mute length to the EV length; TestJumpRomSize leaves it
                // out. SectionRomCount uses integer division, so an EV ROM size of 1000 with an
                // alignment of 256 gives 3.
                result.VoiceSections.Add(
                    new Quaneno.Bin.Core.NY3VoiceSection(){
                        FilePath = section.Path.Value, 
                        FileName = section.FileName, 
                        SampleRate = section.SampleRate, 
                        PlaySpeed = (int)section.PlaySpeed.Value, 
                        Factor = section.Factor.Value.GetDescription(),
                        SourceLength = section.SourceData.Length,
                        JumpRomSize = section.EncodeData_EV.Length + section.Mute.Value,
                        TestJumpRomSize = section.EncodeData_EV.Length,
                        SectionRomCount = (section.RomSize_EV / project.Chip.VoiceLengthAligment),
                        RomSize = section.RomSize_EV,
                        OtpRomSize = section.RomSize_OTP,
                        BaseMute = (byte)section.BaseMute
                    });
            }

            // Mute-only sections are exported only when their length is positive.
            foreach (var section in project.MuteSection.Items.Where(section => section.Mute.Value > 0))
            {
                result.MuteSections.Add(
                    new Quaneno.Bin.Core.MuteSection()
                    {
                        MuteLength = section.Mute.Value,
                        PlaySpeed = (int)section.PlaySpeed.Value
                    });
            }

            // Pairs each project step table with the matching list in the result. A disabled table
            // leaves its list as it was.
            var stepsDic = new Dictionary<NY3StepTable, List<Quaneno.Bin.Core.IStep>>();
            stepsDic.Add(project.Sentences[StepTableType.OKY1], result.Sentences[StepTableType.OKY1]);
            stepsDic.Add(project.Sentences[StepTableType.OKY2], result.Sentences[StepTableType.OKY2]);

            foreach (var kv in stepsDic)
            {
                if (kv.Key.Enabled)
                {
                    foreach (var step in kv.Key)
                    {
                        kv.Value.Add(GetStep(step));
                    }
                }
            }

            // Pin1 exports the OKY1 range and Pin6 the OKY2 range. A pin that is not an NY3Pin, or
            // whose range is off, is written as -1.
            var rangeDic = new Dictionary<PinType, StepTableType>();
            rangeDic.Add(PinType.Pin1, StepTableType.OKY1);
            rangeDic.Add(PinType.Pin6, StepTableType.OKY2);

            foreach (var kv in rangeDic)
            {
                var pin = project.Pins[kv.Key] as NY3Pin;
                result.Range[kv.Value] = pin != null && pin.Range.Enabled ? pin.Range.Value : -1;
            }

            // Pin3 carries both a range and the table it refers to. When it is off, the range is
            // -1 and the table defaults to OKY1.
            var settingPin = new PinType[] { PinType.Pin3};

            foreach (var p in settingPin)
            {
                var pin = project.Pins[p] as NY3Pin;
                result.Pin_Sentence[p].Range = pin != null && pin.Range.Enabled ? pin.Range.Value : -1;
                result.Pin_Sentence[p].StepTableType = (StepTableType)(pin != null && pin.Range.Enabled ?(int) pin.Range.SentenceType.Value : (int)StepTableType.OKY1);
            }

            // The power-on-play sentence follows the same -1 and OKY1 defaults as Pin3.
            result.POP_Sentence.Range = project.Sentences.POPSentence.Enabled? project.Sentences.POPSentence.Value: -1;
            result.POP_Sentence.StepTableType = (StepTableType)(project.Sentences.POPSentence.Enabled ? (int)project.Sentences.POPSentence.SentenceType.Value : (int)StepTableType.OKY1);

            // The encoded buffers are stored as they are passed in; no size or content check is
            // made here.
            result.EvData = ev;
            result.OtpData = otp;
            return result;
        }

        public override int CaculateTotalROMSize(QSpeechProject project)
        {
            return COLLECTION[GenerateAudioEncodeType(project)].CaculateTotalROMSize(project);
        }

        public override int CaculateVoiceSize(ICBody body, NY3Section section)
        {
            // Any encoding other than BIT4 is sized by the NY3D generator for NY3D065B. BIT4 goes
            // to the NY3C generator for NY3C065B. The body argument passed in is not used for the
            // choice.
            if (section.EncdoeType != AudioEncodeType.BIT4)
            {
                return new NY3DBEVGenerater().CaculateVoiceSize(ICBody.NY3D065B, section);
            }

            return new NY3CBEVGenerater().CaculateVoiceSize(ICBody.NY3C065B, section);
        }

        protected override void CheckProjectForBuild(QSpeechProject project)
        {
            base.CheckProjectForBuild(project);
           

            var option = (NY3Option)project.Option;
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            // Each enabled step table must hold no more sentences than its maximum. The error
            // reports that maximum.
            foreach (var stepTable in (from stepTable in project.Sentences.Items where stepTable.Value.Enabled select stepTable))
            {
                if (stepTable.Value.SentenceCount > stepTable.Value.MaxSentenceCount)
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0052, string.Format("{0}", stepTable.Value.MaxSentenceCount)));
                }
            }


            // Pin1 和 Pin6 陷波範圍不檢查重複
            var simpleRangePins = new PinType[] { PinType.Pin1, PinType.Pin6 };

            // A failing Pin1 or Pin6 range raises E0024, naming the pin and the text of its
            // current trigger function.
            foreach (var p in simpleRangePins)
            {
                if (!CheckForSetneceRange(pins[p].Range))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0024, pins[p].Text, pins[p].InputOption.TriggerFunction.List[pins[p].InputOption.TriggerFunction.Value].Text, string.Empty));
                }
            }
            // Pin3 is checked with the same range test but reports E0033 with only the pin name.
            var settingPin = new PinType[] { PinType.Pin3 };

            foreach (var p in settingPin)
            {
                if (!CheckForSetneceRange(pins[p].Range))
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, pins[p].Text, string.Empty));
                }
            }



            // The power-on-play sentence is checked last and reported under the label POP.
            if (!CheckForSetneceRange(project.Sentences.POPSentence))
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.E0033, "POP", string.Empty));
            }
        }

        /// <summary>
        /// Sentence numbers are written one-based, so SentenceNO 0 becomes 1. SectionType is 1 for
        /// a voice section and 0 for anything else.
        /// </summary>
        private Quaneno.Bin.Core.NY3PEStep GetStep(NY3Step step)
        {
            return new Quaneno.Bin.Core.NY3PEStep()
            {
                Sentence = step.SentenceNO + 1,
                SectionType = (byte)(step.Section.Value.SectionType == SectionType.Voice ? 1 : 0),
                SectionIndex = step.Section.Value.Index,
                PlaySpeed = (int)step.PlaySpeed.Value,
                IsEnd = step.IsEndStep,
                OutputSignal =
                {
                    [PinType.Pin1] = step.OutputSignal[PinType.Pin1].Value.GetDescription(),
                    [PinType.Pin3] = step.OutputSignal[PinType.Pin3].Value.GetDescription(),
                    [PinType.Pin6] = step.OutputSignal[PinType.Pin6].Value.GetDescription()
                }
            };
        }
    }

    /// <summary>
    /// Encodes the 4-bit NY3PE image with the NY3C encoder. It replaces the option bytes, the start
    /// table, the step output code and the sentence limit.
    /// </summary>
    class NY3PEBit4EVGenerater : NY3CBEVGenerater
    {
        protected override int MaxSentenceCount
        {
            get
            {
                // The limit always comes from the NY3PE OKY1 table, whatever the Oky2 setting.
                return OptionFactory.GetMaxSentenceCount(ChipSeries.NY3PE, Bin.Core.Options.StepTableType.OKY1);
            }
        }

        /// <summary>
        /// Packs the options into consecutive bytes from ADDRESS_OPTION. Fields are combined with
        /// +=, which matches bitwise OR only while each helper's value fits below the next field's
        /// shift.
        /// </summary>
        protected override void GenerateOption(IList<byte> data, QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            var pins = project.Pins.Where(pin => pin.Value is NY3Pin).ToDictionary(pin => pin.Key, pin => pin.Value as NY3Pin);

            // The LVR flag adds 24, which sets bits 3 and 4 of this byte.
            data[ADDRESS_OPTION] = (byte)0;
            // HW Setting
            if (option.LVR.Value == SwitchType.OFF) data[ADDRESS_OPTION + 0] += 24;

            data[ADDRESS_OPTION + 1] = data[ADDRESS_OPTION + 1] = (byte)(GetValue_AL(option) << 5);
            // Bit 7 is always set. Toggle, loop and power-on-play add bits 2, 3 and 4, so toggle
            // plus power-on-play gives 0x94.
            data[ADDRESS_OPTION + 2] = (byte)0x80;
            if (option.ToggleOnOff.Value == SwitchType.ON) data[ADDRESS_OPTION + 2] += 0x4;
            if (option.PowerOnLoop.Value == SwitchType.ON) data[ADDRESS_OPTION + 2] += 0x8;
            if (option.PowerOnPlay.Value == SwitchType.ON) data[ADDRESS_OPTION + 2] += 0x10;

            // One Wire + Pin1 Setting
            data[ADDRESS_OPTION + 3] = (byte)GetInputTypeValue(pins[PinType.Pin1].InputOption.InputType.Value);
            // Pin1 byte: the input type sits in the low bits, the IO mode at bit 2 and the
            // constant sink current at bit 3. Bits 4 and 5 are cleared only by feedback Setting_6
            // and Setting_1 respectively, and the normal sink current goes in bit 7.
            data[ADDRESS_OPTION + 3] += (byte)(GetIOModeValue(pins[PinType.Pin1].IO.Value) << 2);
            data[ADDRESS_OPTION + 3] += (byte)(GetSinkCurrentValue_Constant(pins[PinType.Pin1].OutputOption.SinkCurrent.Value) << 3);
            if (option.InternalFeedback.Value != InternalFeedbackType.Setting_6)
                data[ADDRESS_OPTION + 3] += 16;
            if (option.InternalFeedback.Value != InternalFeedbackType.Setting_1)
                data[ADDRESS_OPTION + 3] += 32;

            data[ADDRESS_OPTION + 3] += (byte)(GetSinkCurrentValue_Normal(pins[PinType.Pin1].OutputOption.SinkCurrent.Value) << 7);
            // Pin T Setting

            data[ADDRESS_OPTION + 4] = (byte)((option.OneWire.Value == SwitchType.ON ? 0 : 1) << 6);


            // Pin 3
            data[ADDRESS_OPTION + 5] = (byte)(option.OneWire.Value == SwitchType.ON ? 15 : 11);
            // Pin3 byte: it starts at 15 in one-wire mode or 11 otherwise. Then the input type
            // goes at bit 4, the IO mode at bit 6 and the constant sink current at bit 7, with its
            // normal sink current in bit 6 of the next byte.
            data[ADDRESS_OPTION + 5] += (byte)(GetInputTypeValue(pins[PinType.Pin3].InputOption.InputType.Value) << 4);
            data[ADDRESS_OPTION + 5] += (byte)(GetIOModeValue(pins[PinType.Pin3].IO.Value) << 6);
            data[ADDRESS_OPTION + 5] += (byte)(GetSinkCurrentValue_Constant(pins[PinType.Pin3].OutputOption.SinkCurrent.Value) << 7);
            data[ADDRESS_OPTION + 6] = (byte)0;
            data[ADDRESS_OPTION + 6] += (byte)(GetSinkCurrentValue_Normal(pins[PinType.Pin3].OutputOption.SinkCurrent.Value) << 6);

            data[ADDRESS_OPTION + 7] = (byte)(GetOutputType(pins[PinType.Pin1].OutputOption.OutputType.Value));

            // Unused
            data[ADDRESS_OPTION + 8] = (byte)0x00;
            data[ADDRESS_OPTION + 9] = (byte)0x00;

            // The Pin3 output type is in the low bits, and the value from GetBHValue for the same
            // type is shifted to bit 5.
            data[ADDRESS_OPTION + 0x0A] = (byte)GetOutputType(pins[PinType.Pin3].OutputOption.OutputType.Value);
            data[ADDRESS_OPTION + 0x0A] += (byte)(GetBHValue(pins[PinType.Pin3].OutputOption.OutputType.Value) << 5);

            data[ADDRESS_OPTION + 0x0B] = (byte)(option.OneWire.Value == SwitchType.ON ? 12 : 4);
            data[ADDRESS_OPTION + 0x0B] += (byte)((option.AntiNoise.Value == SwitchType.ON ? 1 : 0) << 6);

            // Bit 1 is set when Pin1's trigger function is Setting_0, bit 3 when its reset is
            // Setting_0, and bit 6 when the power-on-play interrupt is OFF.
            data[ADDRESS_OPTION + 0x0C] = (byte)((pins[PinType.Pin1].InputOption.TriggerFunction.Value == PinTriggerFunciton.Setting_0 ? 1 : 0) << 1);
            data[ADDRESS_OPTION + 0x0C] += (byte)((pins[PinType.Pin1].InputOption.Reset.Value == OKYResetSwitch.Setting_0 ? 1 : 0) << 3);

            data[ADDRESS_OPTION + 0x0C] += (byte)((option.POPInterrupt.Value == SwitchType.OFF ? 1 : 0) << 6);

            // The trigger mode is in the low three bits and the debounce from bit 3, for Pin1 here
            // and for Pin3 at offset 0x10.
            data[ADDRESS_OPTION + 0x0D] = (byte)GetTriggerModeValue(pins[PinType.Pin1].InputOption.TriggerMode);
            data[ADDRESS_OPTION + 0x0D] += (byte)(GetDebounceValue(pins[PinType.Pin1].InputOption.Debounce.Value) << 3);
            data[ADDRESS_OPTION + 0x0E] = (byte)0;

            data[ADDRESS_OPTION + 0x0F] = (byte)(option.OneWire.Value == SwitchType.ON ? 9 : 1);

            data[ADDRESS_OPTION + 0x10] = (byte)GetTriggerModeValue(pins[PinType.Pin3].InputOption.TriggerMode);
            data[ADDRESS_OPTION + 0x10] += (byte)(GetDebounceValue(pins[PinType.Pin3].InputOption.Debounce.Value) << 3);

            // Pin 3 Unused
            data[ADDRESS_OPTION + 0x11] = (byte)0;

            // One-wire mode doubles the Pin1 range and adds one, so range 5 gives 11, or 5 without
            // one-wire. A disabled range gives 0. The result is capped at MaxSentenceCount - 1 so
            // it fits the table.
            int maxSentenceIndex = pins[PinType.Pin1].Range.Enabled ? (pins[PinType.Pin1].Range.Value * (option.OneWire.Value == SwitchType.ON ? 2 : 1) + (option.OneWire.Value == SwitchType.ON ? 1 : 0)) : 0;
            maxSentenceIndex = maxSentenceIndex < MaxSentenceCount ? maxSentenceIndex : (MaxSentenceCount - 1);
            data[ADDRESS_OPTION + 0x12] = (byte)maxSentenceIndex;

            // Unused
            data[ADDRESS_OPTION + 0x13] = (byte)0;
            data[ADDRESS_OPTION + 0x14] = (byte)0;
            data[ADDRESS_OPTION + 0x14] &= 0x3F;
            data[ADDRESS_OPTION + 0x14] |= 0x00;

            data[ADDRESS_OPTION + 0x15] = (byte)0;
            data[ADDRESS_OPTION + 0x15] += (byte)((option.OneWire.Value == SwitchType.ON ? 1 : 0) << 6);

            data[ADDRESS_OPTION + 0x16] = (byte)0;
            data[ADDRESS_OPTION + 0x17] = (byte)(0x40);

            data[ADDRESS_OPTION + 0x18] = (byte)0x3A;

            // Starting from 0x3A, bit 0 is added when no pin uses sink current Setting_2, and bit
            // 2 for VDD Setting_69. With both, the byte is 0x3F.
            if (pins.All(pin => pin.Value.OutputOption.SinkCurrent.Value != SinkCurrentType.Setting_2))
                data[ADDRESS_OPTION + 0x18] += 0x1;

            if (option.VDD.Value == VoltageType.Setting_69)
                data[ADDRESS_OPTION + 0x18] += 0x4;

            data[ADDRESS_OPTION + 0x19] = (byte)0x37;
            data[ADDRESS_OPTION + 0x1E] = (byte)0x76;
            data[ADDRESS_OPTION + 0x1F] = (byte)0x80;
        }

        /// <summary>
        /// Writes two-byte entries: entry n sits at byte n*2. Sentence entries fill the front, and
        /// three fixed slots follow at bytes 58, 60 and 62.
        /// </summary>
        protected override void GenerateStartTable(byte[] data, QSpeechProject project)
        {
            var oneWire = false;

            var option = project.Option as NY3Option;
            if (option?.OneWire?.Value == SwitchType.ON)
                oneWire = true;

            // Counts the bytes taken by sentence entries. Each fixed slot is written only while
            // this count has not passed it.
            var offset = 0;
            FillStartTable(data, offset, 58, ADDRESS_STEP_AND_VOICE_ROM);

            NY3Pin pin = project.Pins[PinType.Pin1] as NY3Pin;
            if (pin != null && pin.Range.Enabled)
            {
                int index = 0;
                // Runs from index 0 up to the Pin1 range value inclusive, bounded by the OKY1
                // sentence count and MaxSentenceCount.
                for (index = 0; index < project.Sentences.Items[Bin.Core.Options.StepTableType.OKY1].SentenceCollection.Count && index < MaxSentenceCount; index++)
                {
                    if (index > pin.Range.Value)
                    {
                        break;
                    }
                    if (oneWire)
                    {
                        // In one-wire mode each sentence takes two entries: the even one points at
                        // the odd-step address and the odd one at the sentence's first step. Index
                        // 3 therefore writes bytes 12 and 14, against byte 6 without one-wire.
                        GenerateStartTable(data, index * 2 * 2, OneWireOddStepAddress);
                        offset += 2;
                    }

                    GenerateStartTable(data, ((index * (oneWire ? 2 : 1)) + (oneWire ? 1 : 0)) * 2, (int)project.Sentences.Items[Bin.Core.Options.StepTableType.OKY1].SentenceCollection[index][0].Address);
                    offset += 2;
                }
            }

            if (offset <= 58)
            {
                int addr = ADDRESS_STEP_AND_VOICE_ROM;
                if (option?.OneWire?.Value == SwitchType.ON)
                {
                    addr = OneWireEndStepAddress;
                }
                // The end slot points at the one-wire end step when one-wire is on, and at the
                // step and voice ROM base otherwise.
                GenerateStartTable(data, 58, addr);
            }

            if (offset <= 60)
            {
                int addr2 = ADDRESS_STEP_AND_VOICE_ROM;
                NY3Pin pin2 = project.Pins[PinType.Pin3] as NY3Pin;
                // Pin3's slot holds its sentence's first step address, shifted by 32 in one-wire
                // mode. It stays at the ROM base if the range is off or the sentence does not
                // exist.
                if (pin2 != null && pin2.Range.Enabled)
                {
                    var index = pin2.Range.Value;
                    if (project.Sentences.Items[Bin.Core.Options.StepTableType.OKY1].ContainsSentenceIndex(index))
                    {
                        addr2 = (int)project.Sentences.Items[Bin.Core.Options.StepTableType.OKY1].SentenceCollection[index][0].Address;
                        if (option?.OneWire?.Value == SwitchType.ON)
                        {
                            addr2 += 32;
                        }
                    }
                }
                GenerateStartTable(data, 60, addr2);
            }

            if (offset <= 62)
            {
                int addr3 = ADDRESS_STEP_AND_VOICE_ROM;
                NY3Option _option = project.Option as NY3Option;
                // The power-on-play slot follows the Pin3 rule, but it depends on PowerOnPlay
                // being ON, not on the POP sentence's own enabled flag.
                if (_option != null && _option.PowerOnPlay.Value == SwitchType.ON)
                {
                    int index = project.Sentences.POPSentence.Value;
                    if (project.Sentences.Items[Bin.Core.Options.StepTableType.OKY1].ContainsSentenceIndex(index))
                    {
                        addr3 = (int)project.Sentences.Items[Bin.Core.Options.StepTableType.OKY1].SentenceCollection[index][0].Address;
                        if (option?.OneWire?.Value == SwitchType.ON)
                        {
                            addr3 += 32;
                        }
                    }
                }

                GenerateStartTable(data, 62, addr3);
            }


        }

        /// <summary>
        /// Starts at 5 and adds 2 by default, 0 for QIO2 on Pin3, or 0x0a for no Pin3 signal,
        /// giving 7, 5 or 15.
        /// </summary>
        protected override int GetStepOutput(NY3Step step)
        {
            var output = 0x5;
            var signal = 0x2;

            if (step.OutputSignal[PinType.Pin3].Value == StepOutputSignalType.QIO2)
            {
                signal = 0x0;
            }

            if (step.OutputSignal[PinType.Pin3].Value == StepOutputSignalType.None)
            {
                signal = 0x0a;
            }

            return output + signal;
        }

        /// <summary>
        /// Has no body, so this builder adds no checks of its own. NY3PEEVGenerater.Build runs its
        /// checks before dispatching here.
        /// </summary>
        protected override void CheckProjectForBuild(QSpeechProject project)
        {
        }
    }
}
