/*
 * Builds the NY3 OTP image pieces for a speech project: ROM size estimates, the voice data block,
 * the option bytes at 0x200–0x21F, the step records, the start table and the scale code. Sizes
 * come from the encoded voice sections, an optional one-wire mute section and whatever step data
 * exceeds the reserved step area. GenerateVoiceData sets OneWireVoiceAddress. GenerateStep embeds
 * that address in its virtual one-wire records and sets the odd and end step addresses, which
 * GenerateStartTable then reads. With one-wire on, the generation calls therefore have to run in
 * that order.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.BinFiles;
using Quaneno.QSpeech.Core.BinFiles.NY3;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QSpeech.Core.Properties;
using Quaneno.Audio.Encode;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Audio.Core;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    /// <summary>
    /// Generator for the NY3 CB OTP target, built on AbstractNY3PBGenerater, which supplies the
    /// constants, tables and helper methods used here.
    /// </summary>
    internal class NY3CBOTPGenerater : AbstractNY3PBGenerater
    {
        /// <summary>
        /// Set only by GenerateVoiceData when one-wire is on, to the address of the appended mute
        /// section. It stays 0 until then, and all three virtual one-wire sections encode it.
        /// </summary>
        protected int OneWireVoiceAddress { get; private set; }

        /// <summary>
        /// Both addresses are set by GenerateStep when one-wire is on and read by
        /// GenerateStartTable. Until GenerateStep runs they hold 0.
        /// </summary>
        protected int OneWireOddStepAddress { get; set; }
        protected int OneWireEndStepAddress { get; set; }

        /// <summary>
        /// Total = the sum of CaculateVoiceSize over all voice sections, plus the one-wire mute
        /// section counted at twice its VOICE_ALIGNMENT-aligned length, plus only the part of the
        /// step area that exceeds RESERVE_ROM_SIZE (doubled). The sizeAlignment argument is not
        /// used in this body.
        /// </summary>
        public override int CaculateTotalROMSize(QSpeechProject project, bool sizeAlignment = true)
        {
            // This is a hard cast, so a project whose Option is not an NY3Option throws here,
            // unlike the pattern checks used in the other methods.
            NY3Option option = (NY3Option)project.Option;

            int romSize = project.VoiceSection.Items.Sum(section => CaculateVoiceSize(project.Chip.RecommedIC, section));
            if (option.OneWire.Value == SwitchType.On)
            {
                romSize += DataAlignment(Properties.Resources.NY3C_Mute_Section_OtpData.Length, VOICE_ALIGNMENT) * 2;
            }
            romSize += CaculateStepSize(project);
            return romSize;
        }

        /// <summary>
        /// Mirrors the layout GenerateStep writes. It counts one reserve record aligned to 16, then
        /// every enabled sentence group, then two more 16-aligned records for the one-wire odd and
        /// end sections, and aligns the total to VOICE_ALIGNMENT. Steps that fit in
        /// RESERVE_ROM_SIZE cost nothing. Any excess is returned doubled: an aligned size of
        /// RESERVE_ROM_SIZE + 0x100 returns 0x200.
        /// </summary>
        protected override int CaculateStepSize(QSpeechProject project)
        {
            int stepROMSize = STEP_LENGTH;
            stepROMSize = DataAlignment(stepROMSize, 0x10);
            // The one-wire flag comes from IsOneWire, which ignores the table type and checks only
            // the option switch.
            stepROMSize += project.Sentences.Items.Where(kvp => kvp.Value.Enabled).Sum(kvp => CaculateStepSize(kvp.Value.SentenceCollection, IsOneWire(project, StepTableType.Others)));

            if (project.Option is NY3Option option
                && option.OneWire?.Value == SwitchType.On)
            {
                // These two records stand for GenerateVirtualOneWireOddSection and
                // GenerateVirtualOneWireEndSection, which GenerateStep pads to 16 bytes each.
                for (int i = 0; i < 2; ++i)
                {
                    stepROMSize += STEP_LENGTH;
                    stepROMSize = DataAlignment(stepROMSize, 0x10);
                }
            }

            // This must match the VOICE_ALIGNMENT padding at the end of GenerateStep, because
            // GenerateVoiceData derives the voice base address from this result.
            stepROMSize = DataAlignment(stepROMSize, VOICE_ALIGNMENT);
            if (stepROMSize > RESERVE_ROM_SIZE)
            {
                return (stepROMSize - RESERVE_ROM_SIZE) * 2;
            }
            return 0;
        }

        /// <summary>
        /// Per sentence, it adds an optional one-wire lead-in record, one record for a voice step
        /// and one for a mute step on each step that has a Section, then aligns to 16. For example,
        /// two voice steps, one of which also has a mute, make three STEP_LENGTH records before
        /// alignment. A null collection returns 0.
        /// </summary>
        protected int CaculateStepSize(System.Collections.ObjectModel.ObservableCollection<NY3Sentence> sentences, bool isOneWire)
        {
            if (sentences != null)
            {
                int stepROMSize = 0;
                foreach (var section in sentences)
                {
                    if (isOneWire)
                    {
                        stepROMSize += STEP_LENGTH;
                        stepROMSize = DataAlignment(stepROMSize, 0x10);
                    }

                    foreach (NY3Step step in section.Where(step => step.Section.Value != null))
                    {
                        if (step.Section.Value.SectionType == SectionType.Voice)
                        {
                            stepROMSize += STEP_LENGTH;
                        }
                        if (step.Section.Value.Mute.Value > 0)
                        {
                            stepROMSize += STEP_LENGTH;
                        }
                    }

                    stepROMSize = DataAlignment(stepROMSize, 0x10);
                }

                return stepROMSize;
            }

            return 0;
        }

        /// <summary>
        /// Voices start at ADDRESS_STEP_AND_VOICE_ROM + VOICE_ALIGNMENT, moved forward by half the
        /// step overflow that CaculateStepSize reports. Each section's encoded OTP bytes are
        /// appended and padded with 0xFF to VOICE_ALIGNMENT. Each section's Address is its base
        /// plus the bytes already written.
        /// </summary>
        protected override byte[] GenerateVoiceData(QSpeechProject project)
        {
            int voiceAddress = ADDRESS_STEP_AND_VOICE_ROM + VOICE_ALIGNMENT;
            voiceAddress += CaculateStepSize(project) / 2;
            List<byte> voiceData = new List<byte>();
            foreach (NY3Section section in project.VoiceSection.Items)
            {
                // The address is assigned before the null check. A section without EncodeData_OTP
                // therefore gets the same address as the next section that has data.
                section.Address = voiceAddress + voiceData.Count;
                if (section.EncodeData_OTP != null)
                {
                    voiceData.AddRange(section.EncodeData_OTP);
                    while (voiceData.Count % VOICE_ALIGNMENT > 0)
                    {
                        voiceData.Add(0xFF);
                    }
                }
            }
            // The one-wire mute section goes after all voice sections. Its address is stored so
            // that the virtual step records built later can point at it.
            if (project.Option is NY3Option option
                && option.OneWire?.Value == SwitchType.On)
            {
                OneWireVoiceAddress = voiceAddress + voiceData.Count;
                voiceData.AddRange(Properties.Resources.NY3C_Mute_Section_OtpData);
                while (voiceData.Count % VOICE_ALIGNMENT > 0)
                {
                    voiceData.Add(0xFF);
                }
            }

            return voiceData.ToArray();
        }

        /// <summary>
        /// Starts at 12, then adds 1 when the OKY signal is not QIO1 and 2 when the OKZ signal is
        /// not QIO2. With OKY on QIO1 and OKZ on anything else, the result is 14. Used for byte 2
        /// of the voice and mute steps.
        /// </summary>
        protected virtual int GetStepOutput_QIO(NY3Step step)
        {
            int result = 12;
            foreach (var t in new List<Tuple<PinType, StepOutputSignalType[], byte>>()
            {
                Tuple.Create(PinType.OKY, new StepOutputSignalType[] { StepOutputSignalType.QIO1 }, (byte)1),
                Tuple.Create(PinType.OKZ, new StepOutputSignalType[] { StepOutputSignalType.QIO2 }, (byte)2)
            })
            {
                if (t.Item2.All(type => type != step.OutputSignal[t.Item1].Value))
                {
                    result += t.Item3;
                }
            }

            return result;
        }
        /// <summary>
        /// Because every signal array here is empty, Any is always false. Each pin adds its weight
        /// only when its output signal value is 0. With OKY and OKX at 0 and OKZ nonzero, the
        /// result is 12 + 1 + 16 = 29. Used for byte 3 of each step.
        /// </summary>
        protected virtual int GetStepOutput_IO(NY3Step step)
        {
            int result = 12;
            foreach (var t in new List<Tuple<PinType, StepOutputSignalType[], byte>>() 
            { 
                Tuple.Create(PinType.OKY, new StepOutputSignalType[] {  }, (byte)1),
                Tuple.Create(PinType.OKZ, new StepOutputSignalType[] {  }, (byte)2),
                Tuple.Create(PinType.OKX, new StepOutputSignalType[] {  }, (byte)16)
            })
            {
                if (step.OutputSignal[t.Item1].Value == 0 || t.Item2.Any(type => type == step.OutputSignal[t.Item1].Value))
                {
                    result += t.Item3;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns 0 only when the pin's output type is neither OD nor PushPull and its sink
        /// current is Three. In every other case it returns 1. GetValue_Sink0 below returns the
        /// exact opposite for the same pin.
        /// </summary>
        protected int GetValue_LargeSink(NY3Pin pin)
        {
            if (!new PinOutputType[] { PinOutputType.OD, PinOutputType.PushPull }.Any(item => item == pin.OutputOption.OutputType.Value)
                && pin.OutputOption.SinkCurrent.Value == SinkCurrentType.Three)
            {
                return 0;
            }
            return 1;
        }
        protected int GetValue_Sink0(NY3Pin pin)
        {
            if (!new PinOutputType[] { PinOutputType.OD, PinOutputType.PushPull }.Any(item => item == pin.OutputOption.OutputType.Value)
                && pin.OutputOption.SinkCurrent.Value == SinkCurrentType.Three)
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Returns 1 only when every pin's sink current is Off, which includes an empty dictionary.
        /// A single pin with any other setting gives 0. The result becomes bit 0 of 0x218.
        /// </summary>
        protected int GetValue_SinkCurrent(Dictionary<PinType, NY3Pin> pins)
        {
            if (!pins.All(kvp => kvp.Value.OutputOption.SinkCurrent.Value != SinkCurrentType.Off))
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// A new dictionary is built on every access. The property is virtual, so a subclass can
        /// change which pins may act as the toggle key and their codes.
        /// </summary>
        protected virtual Dictionary<PinType, byte> TOGGLE_ON_OFF_KEY_COLLECTION => new Dictionary<PinType, byte>()
        {
            { PinType.OKX, 0x00 },
            { PinType.OKY, 0x04 },
            { PinType.OKZ, 0x06 }
        };

        /// <summary>
        /// Returns 0 when toggle is off. A key pin missing from the table falls back to OKZ (0x06).
        /// GenerateOption shifts the result left by 4 into 0x201, so OKY gives 0x40 + 0x06 = 0x46.
        /// </summary>
        protected int GetValue_ToggleOnOff(NY3Option option)
        {
            if (option.ToggleOnOff.Value != SwitchType.On)
            {
                return 0;
            }
            PinType type = option.ToggleOnOff.Key.Value;
            if (!TOGGLE_ON_OFF_KEY_COLLECTION.ContainsKey(type))
            {
                type = PinType.OKZ;
            }
            return TOGGLE_ON_OFF_KEY_COLLECTION[type];
        }

        /// <summary>
        /// The same two values are packed twice: the trigger-mode value from bit 0 and the debounce
        /// value from bit 3, then again from bits 4 and 7. Because the values are added, any value
        /// wider than its field carries into the next one.
        /// </summary>
        protected int OptionCode_TriggerMode(NY3Pin pin)
        {
            int result = 0;
            result += GetValue_EL_HU_IR(pin.InputOption.TriggerMode);
            result += GetValue_FS(pin.InputOption.Debounce.Value) << 3;
            result += GetValue_EL_HU_IR(pin.InputOption.TriggerMode) << 4;
            result += GetValue_FS(pin.InputOption.Debounce.Value) << 7;

            return result;
        }

        /// <summary>
        /// Each row of the 4-bit scale table is narrowed from ushort to its low byte and rotated so
        /// that column 0 goes last. A row [a, b, c, d] is emitted as b, c, d, a, so each row adds
        /// exactly one column-count of bytes.
        /// </summary>
        public static byte[] GetScale_4Bits()
        {
            List<byte> list = new List<byte>();
            var scaleData = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(Quaneno.Core.ChipSeries.NY3_CB);
            for (int row = 0; row < scaleData[ScaleType.Bit_4].GetLength(0); row++)
            {
                byte[] bts = new byte[scaleData[ScaleType.Bit_4].GetLength(1)];
                for (int j = 0; j < bts.Length; j++) bts[j] = (byte)scaleData[ScaleType.Bit_4][row, j];
                for (int j = 1; j < bts.Length; j++) list.Add(bts[j]);
                list.Add(bts[0]);
            }

            return list.ToArray();
        }
        /// <summary>
        /// Needs at least 15 columns per row. Columns 0–7 of row r are inserted at offset r*8,
        /// which gathers every row's first eight bytes at the front in row order. Columns 8–14 plus
        /// a 0 are appended behind them. Two rows give r0[0..7], r1[0..7], r0[8..14], 0, r1[8..14],
        /// 0.
        /// </summary>
        public static byte[] GetScale_5Bits()
        {
            List<byte> list = new List<byte>();
            var scaleData = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(Quaneno.Core.ChipSeries.NY3_CB);
            for (int row = 0; row < scaleData[ScaleType.Bit_5].GetLength(0); row++)
            {
                byte[] bts = new byte[8];
                for (int j = 0; j < bts.Length; j++) bts[j] = (byte)scaleData[ScaleType.Bit_5][row, j];
                list.InsertRange(row * 8, bts);
                bts = new byte[7];
                for ( int j = 0; j < bts.Length; j++) bts[j] = (byte)scaleData[ScaleType.Bit_5][row, j + 8];
                list.AddRange(bts);
                list.Add(0);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Writes the 32 option bytes 0x200–0x21F, so data must be at least 0x220 long. The pin
        /// dictionary must contain OKX, OKY and OKZ. Each byte starts from fixed bits, and
        /// option-dependent bits are then added or ORed at the shown positions.
        /// </summary>
        protected override void GenerateOption(byte[] data, QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            // Bit 0 is PWM Five, bit 1 is always set, bits 3–4 are set when LVR is Off, and bits
            // 6–7 are always set. PWM Five with LVR Off gives 0b11011011 (0xDB).
            data[0x200] = (byte)(option.PWM.Value == PWMTypes.Five ? 0b001 : 0b000);
            data[0x200] |= 0b010;
            data[0x200] += (byte)((option.LVR.Value == SwitchType.Off ? 0b011 : 0) << 3);
            data[0x200] |= 0b11000000;

            data[0x201] = 0b00000110;
            data[0x201] += (byte)(GetValue_ToggleOnOff(option) << 4);

            data[0x202] = 0b11000000;
            // Bits 2, 3 and 4 are set by ToggleOnOff, PowerOnLoop and PowerOnPlay respectively
            // when each is On.
            data[0x202] += (byte)((option.ToggleOnOff.Value == SwitchType.On ? 0b1 : 0) << 2);
            data[0x202] += (byte)((option.PowerOnLoop.Value == SwitchType.On ? 0b1 : 0) << 3);
            data[0x202] += (byte)((option.PowerOnPlay.Value == SwitchType.On ? 0b1 : 0) << 4);

            // For OKX: the input type code from bit 0, sink current not Off in bit 3, a fixed bit
            // 4, internal feedback not Off in bit 5, a fixed bit 6 and the large-sink flag in bit
            // 7.
            data[0x203] = OptionCode_InputType(pins[PinType.OKX]);
            data[0x203] += (byte)((pins[PinType.OKX].OutputOption.SinkCurrent.Value == SinkCurrentType.Off ? 0b0 : 1) << 3);
            data[0x203] += 16;
            data[0x203] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.Off ? 0b0 : 1) << 5);
            data[0x203] += 64;
            data[0x203] += (byte)(GetValue_LargeSink(pins[PinType.OKX]) << 7);

            data[0x204] = 0b00010011;
            data[0x204] += 0b001000;
            data[0x204] += 0b01000000;
            data[0x204] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.Reverse_2 ? 0b0 : 1) << 7);

            // OKY uses the low nibble and OKZ the high nibble. Each nibble has the input type code
            // plus a sink-current-enabled flag in its top bit.
            data[0x205] = OptionCode_InputType(pins[PinType.OKY]);
            data[0x205] += (byte)((pins[PinType.OKY].OutputOption.SinkCurrent.Value == SinkCurrentType.Off ? 0b0 : 1) << 3);
            data[0x205] += (byte)(OptionCode_InputType(pins[PinType.OKZ]) << 4);
            data[0x205] += (byte)((pins[PinType.OKZ].OutputOption.SinkCurrent.Value == SinkCurrentType.Off ? 0b0 : 1) << 7);

            data[0x206] = 0b00000011;
            data[0x206] += 0b001000;
            data[0x206] += (byte)((GetValue_LargeSink(pins[PinType.OKY]) << 5));
            data[0x206] += (byte)(GetValue_LargeSink(pins[PinType.OKZ]) << 6);
            data[0x206] += 0b10000000;

            data[0x207] = OptionCode_OutputType(pins[PinType.OKX]);
            data[0x207] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.On ? 0b0 : 1) << 5);
            data[0x207] += 0b01000000;

            data[0x208] = 0b00001100;

            data[0x209] = 0b00001100;

            // The OKZ output type code goes in the low bits, with the second output code shifted
            // up by 5.
            data[0x20A] = OptionCode_OutputType(pins[PinType.OKZ]);
            data[0x20A] += (byte)(OptionCode_OutputType2(pins[PinType.OKZ]) << 5);

            data[0x20B] = 0;
            data[0x20B] += OptionCode_OutputType(pins[PinType.OKY]);
            // Bit 5 marks OKY as tri-state. The low bits hold its output type code.
            data[0x20B] += (byte)(((pins[PinType.OKY].OutputOption.OutputType.Value == PinOutputType.TriState ? 0b1 : 0b0) << 5));

            // Bit 0 is always set. Bit 1 means OKX triggers as SR, and bit 3 means OKX reset is
            // Off. Bits 6 and 7 are both set when POP interrupt is Off.
            data[0x20C] = 1;
            data[0x20C] += (byte)(((pins[PinType.OKX].InputOption.TriggerFunction.Value == PinTriggerFunciton.SR ? 0b1 : 0b0) << 1));
            data[0x20C] += (byte)(((pins[PinType.OKX].InputOption.Reset.Value == OKYResetSwitch.Off ? 0b1 : 0b0) << 3));
            data[0x20C] += (byte)(((option.POPInterrupt.Value == SwitchType.Off ? 0b1 : 0b0) << 6));
            data[0x20C] += (byte)(((option.POPInterrupt.Value == SwitchType.Off ? 0b1 : 0b0) << 7));

            data[0x20D] = (byte)OptionCode_TriggerMode(pins[PinType.OKX]);

            data[0x20E] = 0b00010001;

            data[0x20F] = (byte)OptionCode_TriggerMode(pins[PinType.OKY]);

            data[0x210] = (byte)OptionCode_TriggerMode(pins[PinType.OKZ]);

            data[0x211] = 0b00010001;

            // With the OKX range enabled, this is 128 − (Range.Value + 1), doubled under one-wire
            // because each sentence then takes two start-table slots. Range.Value 9 gives 108 with
            // one-wire and 118 without. With the range disabled it is 127.
            data[0x212] = (byte)(pins[PinType.OKX].Range.Enabled ? 128 - ((pins[PinType.OKX].Range.Value + 1) * (option.OneWire.Value == SwitchType.On ? 2 : 1)) : 127);
            data[0x213] = 127;           
            data[0x214] = 63;           
            data[0x215] = 63;           
            data[0x216] = 0;         
            data[0x217] = (byte)((pins[PinType.OKX].InputOption.TriggerFunction.Value == PinTriggerFunciton.PULSE ? 0b01101100 : 0b01001100));         
            // Bit 0 is the all-pins-sink-off flag and bit 1 is always set. Bit 2 is VDD Five, bits
            // 3–5 are always set, and bit 7 is anti-noise On.
            data[0x218] = (byte)GetValue_SinkCurrent(pins);

            data[0x218] += 2;
            data[0x218] += (byte)((option.VDD.Value == VoltageType.Five ? 0b001 : 0b000) << 2);
            data[0x218] += 0b00111000;
            data[0x218] += (byte)((option.AntiNoise.Value == SwitchType.On ? 0b1 : 0) << 7);

            data[0x219] = 0b11100000;
            data[0x21A] = 0b11000010;
            data[0x21A] += 0b00011000;
            data[0x21B] = 0b11100000;
            // Bits 0–2 carry the Sink0 values of OKX, OKY and OKZ, on top of the fixed bits 3–7.
            data[0x21B] += (byte)GetValue_Sink0(pins[PinType.OKX]);
            data[0x21B] += (byte)(GetValue_Sink0(pins[PinType.OKY]) << 1);
            data[0x21B] += (byte)(GetValue_Sink0(pins[PinType.OKZ]) << 2);
            data[0x21B] += 0b00001000;
            data[0x21B] += 0b00010000;

            data[0x21C] = 0b11101111;

            data[0x21D] = 0b11010000;
            // The low nibble depends on PWM: 0x05 for Five, otherwise 0x0A, giving 0xD5 or 0xDA.
            data[0x21D] += (byte)(option.PWM.Value == PWMTypes.Five ? 0b00101 : 0b01010);

            data[0x21E] = 0;

            data[0x21F] = 0b11111110;
        }

        /// <summary>
        /// Lays out the step area, which must run after GenerateVoiceData because the one-wire
        /// records embed OneWireVoiceAddress. It writes a reserve step, then each enabled group's
        /// sentences, each padded to 16 bytes. Under one-wire, each sentence gets a lead-in, and
        /// the odd and end sections follow at the end. Each step's Address is set to
        /// ADDRESS_STEP_AND_VOICE_ROM plus its byte offset.
        /// </summary>
        protected override byte[] GenerateStep(QSpeechProject project)
        {
            NY3Option option = project.Option as NY3Option;

            List<byte> stepData = new List<byte>();
            //構音停止
            stepData.AddRange(GenerateReserveStep(0xFF));

            foreach (NY3Sentence section in project.Sentences.Items.Where(kvp => kvp.Value.Enabled).SelectMany(kvp => kvp.Value.SentenceCollection))
            {
                int address = stepData.Count;
                if (option != null
                    && option.OneWire?.Value == SwitchType.On)
                {
                    // Pads the lead-in with virtual mute records up to 16 bytes. With a
                    // STEP_LENGTH of 8 this runs once, and the even section follows.
                    for (int i = STEP_LENGTH; i < 16; i += STEP_LENGTH)
                    {
                        stepData.AddRange(GenerateVirtualMuteSection(false, true));
                    }
                    stepData.AddRange(GenerateVirtualOneWireEvenSection());
                }
                address = stepData.Count - address;

                foreach (NY3Step step in section)
                {
                    // The address is assigned before the null-section check. A step without a
                    // section is written as nothing and shares the next record's address.
                    step.Address = ADDRESS_STEP_AND_VOICE_ROM + stepData.Count;
                    if (step.Section.Value == null)
                        continue;
                    // A voice record is written for any non-default section type. A step can
                    // produce both a voice record and a mute record.
                    if (step.Section.Value.SectionType != default(SectionType))
                    {
                        byte[] voiceStep = GenerateVoiceStep(step);
                        // Bytes 2–4 of the generated record are overwritten with the QIO byte, the
                        // IO byte and the step's play-speed code. An end step adds 16 to the QIO
                        // byte.
                        voiceStep[0x2] = (byte)((step.IsEndStep ? (GetStepOutput_QIO(step) + 16) : GetStepOutput_QIO(step)));
                        voiceStep[0x3] = ((byte)GetStepOutput_IO(step));
                        voiceStep[0x4] = PlaySpeedTable[step.PlaySpeed.Value];
                        stepData.AddRange(voiceStep);
                    }
                    if (step.Section.Value.Mute.Value > 0)
                    {
                        // The mute record is built with the section's play speed, but byte 4 is
                        // then replaced with the step's own play-speed code.
                        byte[] muteStep = GenerateMuteStep(step.Section.Value.Mute.Value, step.Section.Value.PlaySpeed.Value);
                        muteStep[0x2] = (byte)((step.IsEndStep ? (GetStepOutput_QIO(step) + 0b10000) : GetStepOutput_QIO(step)));
                        muteStep[0x3] = ((byte)GetStepOutput_IO(step));
                        muteStep[0x4] = PlaySpeedTable[step.PlaySpeed.Value];
                        stepData.AddRange(muteStep);
                    }
                }
                if (section.Count > 0)
                    section[0].Address -= address;
                // Per-sentence 0xFF padding to 16 bytes matches the DataAlignment(…, 0x10) in
                // CaculateStepSize.
                while (stepData.Count % 0x10 > 0)
                {
                    stepData.Add(0xFF);
                }
            }
            if (option != null
                && option.OneWire?.Value == SwitchType.On)
            {
                // The odd and end sections each start on a 16-byte boundary and are padded with
                // 0x1F rather than 0xFF. Their addresses are kept for GenerateStartTable.
                OneWireOddStepAddress = ADDRESS_STEP_AND_VOICE_ROM + stepData.Count;
                stepData.AddRange(GenerateVirtualOneWireOddSection());
                while (stepData.Count % 0x10 > 0)
                {
                    stepData.Add(0b11111);
                }

                OneWireEndStepAddress = ADDRESS_STEP_AND_VOICE_ROM + stepData.Count;
                stepData.AddRange(GenerateVirtualOneWireEndSection());
                while (stepData.Count % 0x10 > 0)
                {
                    stepData.Add(0b11111);
                }
            }
            // The final padding to VOICE_ALIGNMENT matches the alignment CaculateStepSize applies
            // to the whole step area.
            while (stepData.Count % VOICE_ALIGNMENT > 0)
            {
                stepData.Add(0xFF);
            }

            return stepData.ToArray();
        }

        /// <summary>
        /// Each virtual section is 8 bytes: two 0xFF, two output bytes, a play-speed code, then
        /// three bytes built from (OneWireVoiceAddress − 0x80) * 2. OneWireVoiceAddress 0x1080
        /// gives 0x2000, which encodes as 0x01, 0x02, 0x18. The three sections differ only in their
        /// output bytes and speed.
        /// </summary>
        private IEnumerable<byte> GenerateVirtualOneWireOddSection()
        {
            return new List<byte>()
            {
                0xFF,
                0xFF,
                0b00011111,
                0b00001111,
                PlaySpeedTable[PlaySpeed.F6700],
                (byte)(((((OneWireVoiceAddress - 0x80) * 2) >> 7) & 0x1E) + 1),
                (byte)(((((OneWireVoiceAddress - 0x80) * 2) >> 12) & 0x1F)),
                (byte)(0b11000 | (((((OneWireVoiceAddress - 0x80) * 2) >> 17) & 0x7)))
            };

        }
        private IEnumerable<byte> GenerateVirtualOneWireEvenSection()
        {
            return new List<byte>()
            {
                0xFF,
                0xFF,
                0b00001111,
                0b00011111,
                PlaySpeedTable[PlaySpeed.F12000],
                (byte)(((((OneWireVoiceAddress - 0x80) * 2) >> 7) & 0x1E) + 1),
                (byte)(((((OneWireVoiceAddress - 0x80) * 2) >> 12) & 0x1F)),
                (byte)(0b11000 | (((((OneWireVoiceAddress - 0x80) * 2) >> 17) & 0x7)))
            };
        }
        private IEnumerable<byte> GenerateVirtualOneWireEndSection()
        {
            return new List<byte>()
            {
                0xFF,
                0xFF,
                0b00011111,
                0b00011111,
                PlaySpeedTable[PlaySpeed.F24000],
                (byte)(((((OneWireVoiceAddress - 0x80) * 2) >> 7) & 0x1E) + 1),
                (byte)(((((OneWireVoiceAddress - 0x80) * 2) >> 12) & 0x1F)),
                (byte)(0b11000 | (((((OneWireVoiceAddress - 0x80) * 2) >> 17) & 0x7)))
            };
        }
        /// <summary>
        /// FillStartTable is called first for offsets 0 up to ADDRESS_SENTENCE_TABLE_IO1 with
        /// ADDRESS_STEP_AND_VOICE_ROM, and then individual entries are written. Under one-wire this
        /// reads OneWireOddStepAddress and OneWireEndStepAddress, so GenerateStep must have run.
        /// </summary>
        protected override void GenerateStartTable(byte[] data, QSpeechProject project)
        {
            var pins = OptionFactory.GetPins<NY3Pin>(project.Pins);
            bool oneWireOn = false;
            if (project.Option is NY3Option option)
            {
                if (option.OneWire?.Value == SwitchType.On)
                {
                    oneWireOn = true;
                }
            }

            FillStartTable(data, 0, ADDRESS_SENTENCE_TABLE_IO1, ADDRESS_STEP_AND_VOICE_ROM);
            if (pins[PinType.OKX].Range.Enabled)
            {
                // Writes entries for sentence indices 0 through Range.Value. Under one-wire, index
                // i uses slot 2i for the odd section and slot 2i + 1 for the sentence, so i = 3
                // fills slots 6 and 7. Without one-wire it fills slot 3. The loop stops early if
                // the OKX pin is not an NY3Pin.
                for (int i = 0; i < project.Sentences.Items[StepTableType.Others].SentenceCollection.Count; i++)
                {
                    if (!(project.Pins[PinType.OKX] is NY3Pin pin) || i > pins[PinType.OKX].Range.Value)
                    {
                        break;
                    }
                    if (oneWireOn)
                    {
                        GenerateStartTable(data,
                                2 * i * START_TABLE_LENGTH,
                                OneWireOddStepAddress);
                    }

                    GenerateStartTable(data,
                                    ((i * (oneWireOn ? 2 : 1))
                                    + (oneWireOn ? 1 : 0)) * START_TABLE_LENGTH,
                                    GetStartTableAddress(project.Sentences, StepTableType.Others, i));                   
                }
            }

            // The IO1 entry points at the one-wire end section when one-wire is on. Otherwise it
            // uses the sentence chosen by the OKY range, or the step base when that range is
            // disabled.
            int begin = ADDRESS_STEP_AND_VOICE_ROM;
            if (oneWireOn)
            {
                begin = OneWireEndStepAddress;
            }
            else if (pins[PinType.OKY].Range.Enabled)
            {
                begin = GetStartTableAddress(project.Sentences, StepTableType.Others, pins[PinType.OKY].Range.Value);
                if (IsOneWire(project, StepTableType.Others))
                {
                    begin += 0x10;
                }
            }
            GenerateStartTable(data,
                        ADDRESS_SENTENCE_TABLE_IO1,
                        begin);

            begin = ADDRESS_STEP_AND_VOICE_ROM;
            // The IO2 entry is written only when the OKZ range is enabled, while the IO1 and POP
            // entries are always written.
            if (pins[PinType.OKZ].Range.Enabled)
            {
                begin = GetStartTableAddress(project.Sentences, StepTableType.Others, pins[PinType.OKZ].Range.Value);
                if (IsOneWire(project, StepTableType.Others))
                {
                    begin += 0x10;
                }

                GenerateStartTable(data,
                            ADDRESS_SENTENCE_TABLE_IO2,
                            begin);
            }
            // The POP entry points at the configured power-on sentence when it is enabled, or at
            // the step base otherwise.
            begin = ADDRESS_STEP_AND_VOICE_ROM;
            if (project.Sentences.POPSentence.Enabled)
            {
                begin = GetStartTableAddress(project.Sentences, StepTableType.Others, project.Sentences.POPSentence.Value);
                if (IsOneWire(project, StepTableType.Others))
                {
                    begin += 0x10;

                }
            }
            GenerateStartTable(data,
                        ADDRESS_SENTENCE_TABLE_POP,
                        begin);
        }

        /// <summary>
        /// Ignores the table type. Only an NY3Option with OneWire On returns true.
        /// </summary>
        protected override bool IsOneWire(QSpeechProject project, StepTableType stepTableType)
        {
            if (!(project.Option is NY3Option option))
            {
                return false;
            }

            return option.OneWire?.Value == SwitchType.On;
        }

        /// <summary>
        /// Copies reordered 4-bit rows to three regions: rows 4–5 at 0x300, rows 0–3 at 0x380 and
        /// rows 6–21 at 0x400, which needs at least 22 rows. Each row contributes length4Bits
        /// bytes. The address is passed by ref so SetScaleCode can move it on between calls.
        /// </summary>
        protected override void GenerateScaleCode(byte[] data, QSpeechProject project)
        {
            var dataSource4Bits = GetScale_4Bits();
            var length4Bits = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(Quaneno.Core.ChipSeries.NY3_CB)[ScaleType.Bit_4].GetLength(1);
            int address = 0x300;
            for (int i = 4 * length4Bits; i < length4Bits * 6; ++i)
            {
                SetScaleCode(data, ref address, dataSource4Bits[i]);
            }

            address = 0x380;
            for (int i = 0; i < 4 * length4Bits; ++i)
            {
                SetScaleCode(data, ref address, dataSource4Bits[i]);
            }

            address = 0x400;
            for (int i = 6 * length4Bits; i < 22 * length4Bits; ++i)
            {
                SetScaleCode(data, ref address, dataSource4Bits[i]);
            }

            // The first 128 bytes of the 5-bit data go to 0x800 and the rest to 0xC00. That split
            // matches GetScale_5Bits' leading block of first-eight columns only when the table has
            // 16 rows.
            var dataSource5Bits = GetScale_5Bits();
            address = 0x800;
            for (int i = 0; i < 128; i++)
            {
                SetScaleCode(data, ref address, dataSource5Bits[i]);
            }

            address = 0xC00;
            for (int i = 128; i < dataSource5Bits.Length; i++)
            {
                SetScaleCode(data, ref address, dataSource5Bits[i]);
            }

        }

    }
}
