/*
 * Builds the option bytes, scale codes, start tables and packed step stream for an NY3 binary
 * image. Each step is eight 4-bit fields packed two per byte by DataCompression into STEP_LENGTH
 * bytes, and each sentence is padded to 16 bytes so a one-byte start-table entry can hold address
 * >> 4. GenerateStep assigns step addresses from ADDRESS_STEP_AND_VOICE_ROM plus its running
 * length, and also sets the one-wire odd and end section addresses that GenerateStartTable writes,
 * so the steps must be generated before the start table. IsOneWire decides per sentence table
 * whether a 16-byte one-wire prefix goes before each sentence; CaculateStepSize, GenerateStep and
 * the start-table offsets all follow that choice.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Audio.Encode;
using Quaneno.QSpeech.Core.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Audio.Core;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    /// <summary>
    /// Overrides the inherited layout constants and builders; OneWireVoiceAddress,
    /// OneWireOddStepAddress, OneWireEndStepAddress and PlaySpeedTable are inherited state that the
    /// methods here read or set.
    /// </summary>
    class NY3PEOTPGenerater : NY3CBOTPGenerater
    {
        /// <summary>
        /// Byte address where the first 6 * scale_size 4-bit scale codes are written; the same
        /// value is also returned as VOICE_ALIGNMENT and RESERVE_ROM_SIZE.
        /// </summary>
        const int ADDRESS_SCALE_1_CYCLE_DUAL_SIDE = 64;
        /// <summary>
        /// Address of the remaining 4-bit scale codes, 64 bytes after the first block.
        /// </summary>
        const int ADDRESS_SCALE_2_CYCLE_DUAL_SIDE = 128;
        /// <summary>
        /// Address where the 5-bit scale codes begin.
        /// </summary>
        const int ADDRESS_SCALE_2_CYCLE_SINGLE_SIDE = 256;

        #region section & alignment
        /// <summary>
        /// Voice addresses are encoded as ((address - 64) * 2) &gt;&gt; 7, which is (address - 64)
        /// / 64, so any bits below a 64-byte boundary are dropped.
        /// </summary>
        protected override int VOICE_ALIGNMENT
        {
            get
            {
                return ADDRESS_SCALE_1_CYCLE_DUAL_SIDE;
            }
        }
        protected override int RESERVE_ROM_SIZE
        {
            get
            {
                return ADDRESS_SCALE_1_CYCLE_DUAL_SIDE;
            }
        }
        #endregion

        #region step
        /// <summary>
        /// Eight nibbles per step, packed two per byte, give four bytes; GenerateStep allocates
        /// STEP_LENGTH * 2 nibbles for each step.
        /// </summary>
        protected override int STEP_LENGTH
        {
            get
            {
                return 4;
            }
        }
        private IEnumerable<byte> GenerateVirtualOneWireOddSection()
        {
            // Nibble layout shared by all steps: two 0xF high-Z fields, output 15, speed >> 1, a
            // flag nibble (8 end step, 4 voice, 2 as set by GenerateStep when A0 outputs nothing,
            // 1 speed low bit), then three voice address nibbles. Here the flag is 12, end step
            // plus voice, at speed F6700.
            var data = new List<byte>
            {
                0xFF,
                0xFF,
                15,
                (byte)(PlaySpeedTable[PlaySpeed.F6700] >> 1),
                (byte)(12 | (PlaySpeedTable[PlaySpeed.F6700] & 0x01)),
                (byte)((((OneWireVoiceAddress - VOICE_ALIGNMENT) * 2) >> 7) & 0x0F),
                (byte)((((OneWireVoiceAddress - VOICE_ALIGNMENT) * 2) >> 11) & 0x0F),
                (byte)((((OneWireVoiceAddress - VOICE_ALIGNMENT) * 2) >> 15) & 0x0F)
            };
            return DataCompression(data);
        }

        private IEnumerable<byte> GenerateVirtualOneWireEvenSection()
        {
            // The flag is 4: a voice section without the end-step bit, at speed F12000.
            // GenerateStep places it last in each one-wire prefix, directly before the sentence's
            // own steps.
            var data = new List<byte>
            {
                0xFF,
                0xFF,
                15,
                (byte)(PlaySpeedTable[PlaySpeed.F12000] >> 1),
                (byte)(4 | (PlaySpeedTable[PlaySpeed.F12000] & 0x01)),
                (byte)((((OneWireVoiceAddress - VOICE_ALIGNMENT) * 2) >> 7) & 0x0F),
                (byte)((((OneWireVoiceAddress - VOICE_ALIGNMENT) * 2) >> 11) & 0x0F),
                (byte)((((OneWireVoiceAddress - VOICE_ALIGNMENT) * 2) >> 15) & 0x0F)
            };
            return DataCompression(data);
        }

        private IEnumerable<byte> GenerateVirtualOneWireEndSection()
        {
            // The flag is 14: end step, voice and bit 2, at speed F24000. The IO1 start entry
            // points here when one wire is on.
            var data = new List<byte>
            {
                0xFF,
                0xFF,
                15,
                (byte)(PlaySpeedTable[PlaySpeed.F24000] >> 1),
                (byte)(14 | (PlaySpeedTable[PlaySpeed.F24000] & 0x01)),
                (byte)((((OneWireVoiceAddress - VOICE_ALIGNMENT) * 2) >> 7) & 0x0F),
                (byte)((((OneWireVoiceAddress - VOICE_ALIGNMENT) * 2) >> 11) & 0x0F),
                (byte)((((OneWireVoiceAddress - VOICE_ALIGNMENT) * 2) >> 15) & 0x0F)
            };
            return DataCompression(data);
        }

        protected override IEnumerable<byte> GenerateVirtualMuteSection(bool isEndStep = true, bool isZeroMute = false)
        {
            // The flag is 2, plus 8 when isEndStep, with no voice bit. Address nibbles F,F,F mark
            // a zero mute. Otherwise E,F,F is used, which is the same as GenerateStep's encoding
            // of a mute value of 128: 524288 - 128 - 128 = 0x7FF00, and >> 7 gives 0xFFE.
            var data = new List<byte>
            {
                0xFF,
                0xFF,
                15,
                (byte)(PlaySpeedTable[PlaySpeed.F13300] >> 1),
                (byte)(2 | (isEndStep ? 8 : 0) | (PlaySpeedTable[PlaySpeed.F13300] & 0x01)),
                (byte)(isZeroMute ? 15 : 14),
                15,
                15
            };
            return DataCompression(data);
        }
        #endregion

        #region sentenceTable
        /// <summary>
        /// Fixed entries for IO1, IO2 and POP. GenerateStartTable moves them up by 0x70, into the
        /// OKY2 table, when Oky2Select is T0.
        /// </summary>
        protected override int ADDRESS_SENTENCE_TABLE_IO1 { get { return 0x1D; } }
        protected override int ADDRESS_SENTENCE_TABLE_IO2 { get { return 0x1E; } }
        protected override int ADDRESS_SENTENCE_TABLE_POP { get { return 0x1F; } }
        /// <summary>
        /// First entry of the second sentence table; GenerateStartTable fills 0x20 entries from
        /// here.
        /// </summary>
        protected override int ADDRESS_SENTENCE_TABLE_OKY2 { get { return 0x70; } }
        #endregion

        #region startTable
        /// <summary>
        /// Base address of the step stream. GenerateStep puts the reserve step at offset 0, so
        /// unused start entries point here and are stored as 0x200 &gt;&gt; 4 = 0x20.
        /// </summary>
        protected override int ADDRESS_STEP_AND_VOICE_ROM { get { return 0x200; } }
        /// <summary>
        /// Stores address &gt;&gt; 4 in one byte, e.g. 0x230 becomes 0x23. Only 16-byte-aligned
        /// addresses below 0x1000 are stored exactly.
        /// </summary>
        protected override void GenerateStartTable(byte[] data, int startAddress, int address)
        {
            data[startAddress] = (byte)((address >> 4) & 0xFF);
        }
        /// <summary>
        /// Only the low 8 bits of value are kept; address moves forward one byte per call.
        /// </summary>
        protected override void SetScaleCode(byte[] data, ref int address, int value)
        {
            data[address ++] = (byte)(value & 0xFF);
        }
        /// <summary>
        /// Writes every START_TABLE_LENGTH-th byte in [start, end). GenerateStartTable passes a
        /// one-entry range, through StartTableSwap.
        /// </summary>
        protected override void FillStartTable(byte[] data, int start, int end, int address)
        {
            for (int n = start; n < end; n += START_TABLE_LENGTH)
            {
                data[n] = (byte)((address >> 4) & 0xFF);
            }
        }
        protected override int START_TABLE_LENGTH { get { return 1; } }
        /// <summary>
        /// Estimates step-stream space beyond the reserved ROM bytes from the same pieces
        /// GenerateStep emits.
        /// </summary>
        protected override int CaculateStepSize(QSpeechProject project)
        {
            int stepSize = STEP_LENGTH;
            // The leading reserve step takes one 16-byte slot.
            stepSize = DataAlignment(stepSize, 0x10);
            stepSize += project.Sentences.Items.Where(kvp => kvp.Value.Enabled).Sum(kvp => CaculateStepSize(kvp.Value.SentenceCollection, IsOneWire(project, kvp.Key)));
            // With one wire on, the odd and end sections that GenerateStep appends each take a
            // 16-byte slot, 32 bytes in all.
            if ((project.Option as NY3Option)?.OneWire?.Value == SwitchType.T0)
            {
                for (int n = 0; n < 2; n ++)
                {
                    stepSize += STEP_LENGTH;
                    stepSize = DataAlignment(stepSize, 0x10);
                }
            }
            stepSize = DataAlignment(stepSize, VOICE_ALIGNMENT);
            // If the aligned size is 192, the result is (192 - 64) * 2 = 256; a size of 64 or less
            // gives 0.
            return (stepSize > RESERVE_ROM_SIZE ? (stepSize - RESERVE_ROM_SIZE) * 2 : 0);
        }

        #endregion

        /// <summary>
        /// Keeps only the low nibble of each input byte, pairing them as low nibble = data[n] and
        /// high nibble = data[n+1]. For example, [0xFF, 0xFF, 15, 0x05] becomes [0xFF, 0x5F]. With
        /// an odd count, the last high nibble is 0.
        /// </summary>
        static List<byte> DataCompression(List<byte> data)
        {
            List<byte> ret = new List<byte>();
            for (int n = 0; n < data.Count; n += 2)
            {
                ret.Add((byte)(((n + 1 < data.Count ? data[n + 1] : 0) & 0x0f) << 4 | (data[n] & 0x0f)));
            }
            return ret;
        }

        #region option
        /// <summary>
        /// Builds a new dictionary on each access, mapping each pin to its toggle code.
        /// </summary>
        protected override Dictionary<PinType, byte> TOGGLE_ON_OFF_KEY_COLLECTION
        {
            get
            {
                return new Dictionary<PinType, byte>()
                {
                    {PinType.A0, 0x00},
                    {PinType.A1, 0x02},
                    {PinType.B0, 0x04},
                    {PinType.B1, 0x06},
                };
            }
        }

        /// <summary>
        /// Fills option bytes 0x20 to 0x3F. Fields are joined with +=, not |=, so each added field
        /// must fall in bits the base value leaves clear, or it carries into the next bit. The cast
        /// needs project.Option to be an NY3Option, and pins must hold A0, A1 and B1, or the
        /// indexer throws.
        /// </summary>
        protected override void GenerateOption(byte[] data, QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            Dictionary<PinType, NY3Pin> pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            data[0x20] = 0x02;
            // LVR T1 sets bits 3 and 4 (0x03 << 3 = 0x18) on top of the base 0x02 and 0xC0.
            data[0x20] += (byte)((option.LVR.Value == SwitchType.T1 ? 0x03 : 0x00) << 3);
            data[0x20] += 0xC0;

            data[0x21] = 0x06;
            // The toggle value goes into the high nibble, above the base 0x06.
            data[0x21] += (byte)(GetValue_ToggleOnOff(option) << 4);

            data[0x22] = 0xC0;
            // Bits 2 to 4 are set when ToggleOnOff, PowerOnLoop or PowerOnPlay is T0; bit 5 is set
            // when KeyPriority is T1.
            data[0x22] += (byte)((option.ToggleOnOff.Value == SwitchType.T0 ? 0x01 : 0x00) << 2);
            data[0x22] += (byte)((option.PowerOnLoop.Value == SwitchType.T0 ? 0x01 : 0x00) << 3);
            data[0x22] += (byte)((option.PowerOnPlay.Value == SwitchType.T0 ? 0x01 : 0x00) << 4);
            data[0x22] += (byte)((option.KeyPriority.Value == KeyPriorityType.T1 ? 0x01 : 0x00) << 5);

            {
                data[0x23] = OptionCode_InputType(pins[PinType.A0], true);
                // Bit 3 is set for any sink current other than S2.
                data[0x23] += (byte)((pins[PinType.A0].OutputOption.SinkCurrent.Value == SinkCurrentType.S2 ? 0x00 : 0x01) << 3);//sink
                // Bits 4 and 5 are cleared only for InternalFeedback T7 and T1 respectively, and
                // set for every other value.
                data[0x23] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.T7 ? 0x0 : 0x1) << 4);
                data[0x23] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.T1 ? 0x0 : 0x1) << 5);
                data[0x23] += (0x01 << 6);
                data[0x23] += (byte)(GetValue_LargeSink(pins[PinType.A0]) << 7);//sink

                data[0x24] = OptionCode_InputType(pins[PinType.A1], true);
                data[0x24] += (byte)((pins[PinType.A1].OutputOption.SinkCurrent.Value == SinkCurrentType.S2 ? 0x00 : 0x01) << 3);//sink
                data[0x24] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.T4 ? 0x0 : 0x1) << 4);
                data[0x24] += (byte)(GetValue_LargeSink(pins[PinType.A1]) << 6);//sink
                // Bit 7 is set when one wire is off; byte 0x26 bit 5 holds the opposite value.
                data[0x24] += (byte)((option.OneWire.Value == SwitchType.T0 ? 0x0 : 0x1) << 7);

                // The low nibble is fixed at 0x0B, and the B1 input type starts at bit 4.
                data[0x25] = (byte)0x0B;
                data[0x25] += (byte)(OptionCode_InputType(pins[PinType.B1], true) << 4);
                data[0x25] += (byte)((pins[PinType.B1].OutputOption.SinkCurrent.Value == SinkCurrentType.S2 ? 0x00 : 0x01) << 7);//sink
            }

            {
                data[0x26] = 0x03;
                data[0x26] += (byte)(0x01 << 3);
                data[0x26] += (byte)((option.OneWire.Value == SwitchType.T0 ? 0x1 : 0x0) << 5);
                data[0x26] += (byte)(GetValue_LargeSink(pins[PinType.B1]) << 6);//sink
                data[0x26] += (byte)(0x01 << 7);

                data[0x27] = OptionCode_OutputType(pins[PinType.A0]);
                data[0x27] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.T6 ? 0x00 : 0x01) << 5);
                data[0x27] += (0x01 << 6);

                data[0x28] = OptionCode_OutputType(pins[PinType.A1]);

                data[0x29] = (byte)(0x0C);

                data[0x2A] = OptionCode_OutputType(pins[PinType.B1]);
                data[0x2A] += (byte)(OptionCode_OutputType2(pins[PinType.B1]) << 5);

                // 0b1100 and 0b0100 differ only in bit 3, which is set when one wire is on.
                data[0x2B] = (byte)(option.OneWire.Value == SwitchType.T0 ? 0b00001100 : 0b00000100);
                data[0x2B] += (byte)(0x01 << 7);

                data[0x2C] = 0x01;
                data[0x2C] += (byte)((pins[PinType.A0].InputOption.TriggerFunction.Value == PinTriggerFunciton.Once ? 0x01 : 0x00) << 1);
                data[0x2C] += (byte)((pins[PinType.A1].InputOption.TriggerFunction.Value == PinTriggerFunciton.Once ? 0x01 : 0x00) << 2);
                data[0x2C] += (byte)((pins[PinType.A0].InputOption.Reset.Value == OKYResetSwitch.Enable ? 0x01 : 0x00) << 3);
                data[0x2C] += (byte)((pins[PinType.A1].InputOption.Reset.Value == OKYResetSwitch.Enable ? 0x01 : 0x00) << 4);
                // Bits 6 and 7 both follow POPInterrupt.
                data[0x2C] += (byte)((option.POPInterrupt.Value == SwitchType.T1 ? 0x01 : 0x00) << 6);
                data[0x2C] += (byte)((option.POPInterrupt.Value == SwitchType.T1 ? 0x01 : 0x00) << 7);

                data[0x2D] = (byte)OptionCode_TriggerMode(pins[PinType.A0]);

                data[0x2E] = (byte)OptionCode_TriggerMode(pins[PinType.A1]);

                // 0x99 when one wire is on, otherwise 0x11.
                data[0x2F] = (byte)(option.OneWire.Value == SwitchType.T0 ? 0x99 : 0x11);
            }

            data[0x30] = (byte)OptionCode_TriggerMode(pins[PinType.B1]);
            data[0x31] = 0x11;
            // With Range.Value 3: 128 - 4 = 124 normally, or 128 - 8 = 120 with one wire on,
            // because GenerateStartTable then uses two entries per IO1 sentence. A disabled range
            // gives 127.
            data[0x32] = (byte)(pins[PinType.A0].Range.Enabled ? 128 - (pins[PinType.A0].Range.Value + 1) * (option.OneWire.Value == SwitchType.T0 ? 2 : 1) : 127);
            data[0x33] = 127;
            // The factor is 2 only when one wire is on and its key is A1, the same condition under
            // which GenerateStartTable interleaves IO2 entries.
            data[0x34] = (byte)(pins[PinType.A1].Range.Enabled ? 128 - (pins[PinType.A1].Range.Value + 1) * (option.OneWire.Value == SwitchType.T0 && option.OneWire.Key.Value == PinType.A1 ? 2 : 1) : 127);
            data[0x35] = 63;

            data[0x36] = (byte)0x00;

            // 0x6C and 0x4C differ only in bit 5, which is set if A0 or A1 triggers Once.
            data[0x37] = (byte)(new PinType[] { PinType.A0, PinType.A1}.Any(item => pins[item].InputOption.TriggerFunction.Value == PinTriggerFunciton.Once) ? 0x6C : 0x4C);
            
            // The constants 0x02 and 0x18 take bits 1, 3 and 4; VDD V55 adds bit 2, Oky2Select T0
            // adds bits 5 and 6, and AntiNoise T0 adds bit 7.
            data[0x38] = (byte)GetValue_SinkCurrent(pins);
            data[0x38] += 0x02;
            
            data[0x38] += (byte)((option.VDD.Value == VoltageType.V55 ? 0x01 : 0x00) << 2);
            data[0x38] += 0x18;
            
            data[0x38] += (byte)((option.Oky2Select.Value == SwitchType.T0 ? 0x03 : 0x00) << 5);
            data[0x38] += (byte)((option.AntiNoise.Value == SwitchType.T0 ? 0x01 : 0x00) << 7);

            data[0x39] = 0xE0;
            data[0x3A] = 0xC2;
            data[0x3A] += 0x18;

            data[0x3B] = 0xE0;
            // Bits: 0 for A0 large sink, 1 for one wire on, 2 for B1 large sink, 4 for A1 large
            // sink, all above the base 0xE0.
            data[0x3B] += (byte)(GetValue_LargeSink(pins[PinType.A0]));
            data[0x3B] += (byte)((option.OneWire.Value == SwitchType.T0 ? 0x1 : 0x0) << 1);
            data[0x3B] += (byte)(GetValue_LargeSink(pins[PinType.B1]) << 2);
            data[0x3B] += (byte)(GetValue_LargeSink(pins[PinType.A1]) << 4);

            data[0x3C] = 0xEF;
            data[0x3D] = 0xDA;
            data[0x3E] = 0x00;
            data[0x3F] = 0xFE;
        }
        #endregion

        /// <summary>
        /// Writes one byte per scale entry into three regions: 64, 128 and 256.
        /// </summary>
        protected override void GenerateScaleCode(byte[] data, QSpeechProject project)
        {
            var scales = GetScale_4Bits();
            // The column count of the NY3 R_4BITS table sets how many entries make up six rows.
            int scale_size = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(Quaneno.Core.ChipSeries.NY3)[ScaleType.R_4BITS].GetLength(1);
            int address = ADDRESS_SCALE_1_CYCLE_DUAL_SIDE;
            // If scale_size were 8, entries 0 to 47 would fill bytes 64 to 111. The first block
            // must stay within 64 bytes, or the second loop, which starts at 128, overwrites its
            // tail.
            for (int n = 0; n < scale_size * 6; n++)
            {
                SetScaleCode(data, ref address, scales[n]);
            }
            address = ADDRESS_SCALE_2_CYCLE_DUAL_SIDE;
            for (int n = 6 * scale_size; n < scales.Length; n++)
            {
                SetScaleCode(data, ref address, scales[n]);
            }
            // The 5-bit table is written from 256 for its full length.
            scales = GetScale_5Bits();
            address = ADDRESS_SCALE_2_CYCLE_SINGLE_SIDE;
            foreach (var item in scales)
            {
                SetScaleCode(data, ref address, item);
            }
        }

        /// <summary>
        /// Indexes below 128 are unchanged. Higher ones are spread 8 bytes apart from 135: 128 maps
        /// to 135, 0x8D to 239, 0x8F to 255.
        /// </summary>
        private static int StartTableSwap(int address)
        {
            if (address >= 128)
            {
                return (address - 128) * 8 + 135;
            }
            else
            {
                return address;
            }
        }
        /// <summary>
        /// Builds two one-byte start tables, IO1 entries from 0 and OKY2 entries from 0x70, then
        /// the IO1, IO2 and POP fixed entries. It reads OneWireOddStepAddress and
        /// OneWireEndStepAddress, which GenerateStep sets, so it gives correct addresses only after
        /// the steps are built.
        /// </summary>
        protected override void GenerateStartTable(byte[] data, QSpeechProject project)
        {
            Dictionary<PinType, NY3Pin> pins = OptionFactory.GetPins<NY3Pin>(project.Pins);
            bool isOneWire = false;
            if ((project.Option as NY3Option)?.OneWire?.Value == SwitchType.T0)
            {
                isOneWire = true;
            }

            // Every entry first points at the reserve step, so an entry left unset by the loops
            // still resolves to 0x200.
            for (int n = 0; n < 0x20; n++)
            {
                FillStartTable(data, StartTableSwap(n), StartTableSwap(n) + 1, ADDRESS_STEP_AND_VOICE_ROM);
            }
            int start = 0;
            //sentenceIO1
            if (pins[PinType.A0].Range.Enabled)
            {
                for (int n = 0; n < project.Sentences.Items[StepTableType.IO_Pack1].SentenceCollection.Count; n++)
                {
                    // The loop stops after Range.Value + 1 sentences, or right away if the stored
                    // A0 pin is not an NY3Pin.
                    if (!(project.Pins[PinType.A0] is NY3Pin) || n > pins[PinType.A0].Range.Value)
                    {
                        break;
                    }
                    // With one wire on, sentence n uses entry 2n for the odd section and 2n + 1
                    // for the sentence itself. For Range.Value 2, entries 0, 2 and 4 get the odd
                    // section, 1, 3 and 5 get sentences, and start ends at 6.
                    if (isOneWire)
                    {
                        GenerateStartTable(data, StartTableSwap(n * 2 * START_TABLE_LENGTH), OneWireOddStepAddress);
                        start += START_TABLE_LENGTH;
                    }
                    GenerateStartTable(data, StartTableSwap((n * (isOneWire ? 2 : 1) + (isOneWire ? 1 : 0)) * START_TABLE_LENGTH), GetStartTableAddress(project.Sentences, StepTableType.IO_Pack1, n));
                    start += START_TABLE_LENGTH;
                }
            }

            bool isOkySelectOneWire = false;
            // IO2 entries are interleaved only when the one-wire key is A1; this matches the
            // doubling in option byte 0x34.
            if ((project.Option as NY3Option)?.OneWire?.Value == SwitchType.T0 && (project.Option as NY3Option)?.OneWire?.Key?.Value == PinType.A1)
            {
                isOkySelectOneWire = true;
            }
            // Indexes 0x70 to 0x8F map to 112 to 127 and then, through StartTableSwap, to 135 to
            // 255.
            for (int n = ADDRESS_SENTENCE_TABLE_OKY2; n < ADDRESS_SENTENCE_TABLE_OKY2 + 0x20; n++)
            {
                FillStartTable(data, StartTableSwap(n), StartTableSwap(n) + 1, ADDRESS_STEP_AND_VOICE_ROM);
            }
            int startOky2 = ADDRESS_SENTENCE_TABLE_OKY2;
            //sentenceIO2
            if (pins[PinType.A1].Range.Enabled)
            {
                for (int n = 0; n < project.Sentences.Items[StepTableType.IO_Pack2].SentenceCollection.Count; n++)
                {
                    if (!(project.Pins[PinType.A1] is NY3Pin) || n > pins[PinType.A1].Range.Value)
                    {
                        break;
                    }
                    if (isOkySelectOneWire)
                    {
                        GenerateStartTable(data, StartTableSwap(ADDRESS_SENTENCE_TABLE_OKY2 + n * 2 * START_TABLE_LENGTH), OneWireOddStepAddress);
                        startOky2 += START_TABLE_LENGTH;
                    }
                    GenerateStartTable(data, StartTableSwap(ADDRESS_SENTENCE_TABLE_OKY2 + (n * (isOkySelectOneWire ? 2 : 1) + (isOkySelectOneWire ? 1 : 0)) * START_TABLE_LENGTH), GetStartTableAddress(project.Sentences, StepTableType.IO_Pack2, n));
                    startOky2 += START_TABLE_LENGTH;
                }
            }
            
            // A fixed entry is written only if the sentence entries written so far did not reach
            // past it. For example, with Oky2Select not T0 and start = 0x1E, IO1 at 0x1D is
            // skipped but IO2 at 0x1E is written. Oky2Select is read without a null check, so
            // Option must be an NY3Option.
            if ((int)((project.Option as NY3Option).Oky2Select.Value == SwitchType.T0 ? startOky2 : start) <= ADDRESS_SENTENCE_TABLE_IO1 + ((project.Option as NY3Option)?.Oky2Select?.Value == SwitchType.T0 ? 0x70 : 0))
            {
                int swapTarget = ADDRESS_STEP_AND_VOICE_ROM;
                if ((project.Option as NY3Option)?.OneWire?.Value == SwitchType.T0)
                {
                    // With one wire on, the IO1 entry points to the end section instead of the
                    // reserve step.
                    swapTarget = OneWireEndStepAddress;
                }
                GenerateStartTable(data, StartTableSwap(ADDRESS_SENTENCE_TABLE_IO1 + ((project.Option as NY3Option)?.Oky2Select?.Value == SwitchType.T0 ? 0x70 : 0)), swapTarget);
            }
            if ((int)((project.Option as NY3Option).Oky2Select.Value == SwitchType.T0 ? startOky2 : start) <= ADDRESS_SENTENCE_TABLE_IO2 + ((project.Option as NY3Option)?.Oky2Select?.Value == SwitchType.T0 ? 0x70 : 0))
            {
                int swapTarget = ADDRESS_STEP_AND_VOICE_ROM;
                if (pins[PinType.B1].Range.Enabled)
                {
                    swapTarget = GetStartTableAddress(project.Sentences, pins[PinType.B1].Range.SentenceType.Value, pins[PinType.B1].Range.Value);

                    if (IsOneWire(project, pins[PinType.B1].Range.SentenceType.Value))
                    {
                        // 0x10 is the size of the one-wire prefix GenerateStep puts before each
                        // sentence of a one-wire table, so the entry points past it.
                        swapTarget += 0x10;
                    }
                }
                GenerateStartTable(data, StartTableSwap(ADDRESS_SENTENCE_TABLE_IO2 + ((project.Option as NY3Option)?.Oky2Select?.Value == SwitchType.T0 ? 0x70 : 0)), swapTarget);
            }

            if ((int)((project.Option as NY3Option).Oky2Select.Value == SwitchType.T0 ? startOky2 : start) <= ADDRESS_SENTENCE_TABLE_POP + ((project.Option as NY3Option)?.Oky2Select?.Value == SwitchType.T0 ? 0x70 : 0))
            {
                int swapTarget = ADDRESS_STEP_AND_VOICE_ROM;
                if (project.Sentences.POPSentence.Enabled)
                {
                    // Points at the chosen POP sentence, moved past its one-wire prefix when its
                    // table is one-wire.
                    swapTarget = GetStartTableAddress(project.Sentences, project.Sentences.POPSentence.SentenceType.Value, project.Sentences.POPSentence.Value);

                    if (IsOneWire(project, project.Sentences.POPSentence.SentenceType.Value))
                    {
                        swapTarget += 0x10;
                    }
                }
                GenerateStartTable(data, StartTableSwap(ADDRESS_SENTENCE_TABLE_POP + ((project.Option as NY3Option)?.Oky2Select?.Value == SwitchType.T0 ? 0x70 : 0)), swapTarget);
            }
        }

        /// <summary>
        /// Returns 12, or 14 when B1's output is anything other than QIO2.
        /// </summary>
        protected override int GetStepOutput_QIO(NY3Step step)
        {
            int ret = 12;
            foreach (var item in new List<Tuple<PinType, StepOutputSignalType[], byte>>()
            {
                Tuple.Create(PinType.B1, new StepOutputSignalType[]{StepOutputSignalType.QIO2}, (byte)0x02),
            })
            {
                if (item.Item2.All(type => type != step.OutputSignal[item.Item1].Value))
                {
                    ret += item.Item3;
                }
            }
            return ret;
        }

        /// <summary>
        /// The type arrays are empty, so only a None output adds its value: 2 for B1, 8 for A1 and
        /// 16 for A0. All three None gives 12 + 26 = 38.
        /// </summary>
        protected override int GetStepOutput_IO(NY3Step step)
        {
            int ret = 12;
            foreach (var item in new List<Tuple<PinType, StepOutputSignalType[], byte>>()
            {
                Tuple.Create(PinType.B1, new StepOutputSignalType[]{}, (byte)0x02),
                Tuple.Create(PinType.A1, new StepOutputSignalType[]{}, (byte)0x08),
                Tuple.Create(PinType.A0, new StepOutputSignalType[]{}, (byte)0x10),
            })
            {
                if (step.OutputSignal[item.Item1].Value == StepOutputSignalType.None || item.Item2.Any(type => type == step.OutputSignal[item.Item1].Value))
                {
                    ret += item.Item3;
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds the step stream addressed from ADDRESS_STEP_AND_VOICE_ROM. It sets each step's
        /// Address, and OneWireOddStepAddress and OneWireEndStepAddress when one wire is on.
        /// </summary>
        protected override byte[] GenerateStep(QSpeechProject project)
        {
            var option = project.Option as NY3Option;
            List<byte> data = new List<byte>();
            // The reserve step sits at offset 0, which is address 0x200, the default target of
            // every start entry.
            data.AddRange(GenerateReserveStep(0xFF));
            foreach (var kvp in project.Sentences.Items)
            {
                if (kvp.Value.Enabled)
                {
                    foreach (var sentence in kvp.Value.SentenceCollection)
                    {
                        int stepActionCodeSize = data.Count;
                        //oneWire
                        if (IsOneWire(project, kvp.Key))
                        {
                            // Three zero-mute, non-end sections at n = 4, 8 and 12, plus the even
                            // section, make a 16-byte one-wire prefix.
                            for (int n = STEP_LENGTH; n < 0x10; n += STEP_LENGTH)
                            {
                                data.AddRange(GenerateVirtualMuteSection(false, true));
                            }
                            data.AddRange(GenerateVirtualOneWireEvenSection());
                        }
                        stepActionCodeSize = data.Count - stepActionCodeSize;

                        //section
                        foreach (var step in sentence.Where(step => step.Section.Value != null))
                        {
                            // Relative to 0x200 plus the bytes already emitted, so it matches the
                            // address the step will have in the image.
                            step.Address = ADDRESS_STEP_AND_VOICE_ROM + data.Count;
                            // Eight nibbles: high-Z 0xF twice, output, speed >> 1, flags (8 end, 4
                            // voice, 2 A0 outputs nothing, 1 speed low bit), then three address
                            // nibbles, packed to STEP_LENGTH bytes.
                            byte[] item = new byte[STEP_LENGTH * 2];
                            //highZ
                            item[0] = 0xFF;
                            item[1] = 0xFF;
                            //output
                            item[2] = (byte)GetStepOutput(step, option);
                            //speed
                            item[3] = (byte)(PlaySpeedTable[step.PlaySpeed.Value] >> 1);
                            //loop/section
                            item[4] = (byte)((step.IsEndStep ? 0x08 : 0x00) | ((step.Section.Value.SectionType == SectionType.Mute ? 0x00 : 0x01) << 2) | ((step.OutputSignal[PinType.A0].Value == StepOutputSignalType.None ? 1 : 0) << 1));
                            item[4] += (byte)(PlaySpeedTable[step.PlaySpeed.Value] & 0x01);
                            if (step.Section.Value.SectionType == SectionType.Voice)
                            {
                                // Nibbles are bits 7 to 18 of (address - 64) * 2. For address
                                // 0x1000, (4096 - 64) * 2 = 0x1F80 gives F, 3, 0.
                                item[5] = (byte)((((step.Section.Value.Address - VOICE_ALIGNMENT) * 2) >> 7) & 0x0F);
                                item[6] = (byte)((((step.Section.Value.Address - VOICE_ALIGNMENT) * 2) >> 11) & 0x0F);
                                item[7] = (byte)((((step.Section.Value.Address - VOICE_ALIGNMENT) * 2) >> 15) & 0x0F);
                            }
                            else
                            {
                                // The mute length is encoded as 524288 - mute - 128. Mute 0 gives
                                // 0x7FF80, whose bits 7 to 18 are F, F, F.
                                item[5] = (byte)(((524288 - step.Section.Value.Mute.Value - 128) >> 7) & 0x0F);
                                item[6] = (byte)(((524288 - step.Section.Value.Mute.Value - 128) >> 11) & 0x0F);
                                item[7] = (byte)(((524288 - step.Section.Value.Mute.Value - 128) >> 15) & 0x0F);
                            }
                            data.AddRange(DataCompression(item.ToList()));
                        }

                        if (sentence.Count > 0)
                        {
                            // Moves the first step's address back to the start of the one-wire
                            // prefix, so entries that point at the sentence include it. With no
                            // prefix, stepActionCodeSize is 0.
                            sentence[0].Address -= stepActionCodeSize;
                        }
                        //pad to 16 bytes
                        while (data.Count % 16 > 0)
                        {
                            // Start entries store address >> 4, so every sentence must begin on a
                            // 16-byte boundary.
                            data.Add((byte)0xFF);
                        }
                    }
                }
            }
            // The odd and end sections, each padded to 16 bytes, are the 32 bytes CaculateStepSize
            // adds for one wire.
            if (option?.OneWire?.Value == SwitchType.T0)
            {
                OneWireOddStepAddress = ADDRESS_STEP_AND_VOICE_ROM + data.Count;
                data.AddRange(GenerateVirtualOneWireOddSection());
                while (data.Count % 16 > 0)
                {
                    data.Add(0xFF);
                }
                OneWireEndStepAddress = ADDRESS_STEP_AND_VOICE_ROM + data.Count;
                data.AddRange(GenerateVirtualOneWireEndSection());
                while (data.Count % 16 > 0)
                {
                    data.Add(0xFF);
                }
            }
            // The stream is padded to half the chip's voice length alignment. A
            // VoiceLengthAligment below 2 makes this 0, and the modulo then throws
            // DivideByZeroException.
            int voice_alignment = project.Chip.VoiceLengthAligment / 2;
            while (data.Count % voice_alignment > 0)
            {
                data.Add(0xFF);
            }
            return data.ToArray();
        }
        /// <summary>
        /// Returns 5, or 1 when Oky2Select is T0 and A1 has an output. It adds 2, or 0 for B1 QIO2,
        /// or 10 for B1 None, giving 1 to 15, which fits the output nibble.
        /// </summary>
        private int GetStepOutput(NY3Step step, NY3Option option)
        {
            int ret = 5;

            if (option?.Oky2Select?.Value == SwitchType.T0 && step.OutputSignal[PinType.A1].Value != StepOutputSignalType.None)
            {
                ret = 1;
            }
            
            int vqio = 2;
            if (step.OutputSignal[PinType.B1].Value == StepOutputSignalType.QIO2)
            {
                vqio = 0;
            }
            if (step.OutputSignal[PinType.B1].Value == StepOutputSignalType.None)
            {
                vqio = 10;
            }
            ret += vqio;
            
            return ret;
        }
        /// <summary>
        /// False unless one wire is on. Then only IO_Pack2 is left out, and only when Oky2Select is
        /// not T1 and the one-wire key is not A1.
        /// </summary>
        protected override bool IsOneWire(QSpeechProject project, StepTableType stepTableType)
        {
            if ((project.Option as NY3Option)?.OneWire?.Value == SwitchType.T0)
            {
                return (project.Option as NY3Option).Oky2Select.Value == SwitchType.T1 || stepTableType != StepTableType.IO_Pack2 || (project.Option as NY3Option).OneWire.Key.Value == PinType.A1;
            }
            return false;
        }
    }
}
