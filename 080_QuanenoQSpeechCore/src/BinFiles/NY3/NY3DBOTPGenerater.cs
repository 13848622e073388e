/*
 * Builds the OTP ROM image for the NY3DBOTP chip from a speech project: a 32-byte option block at
 * 0x200–0x21F, scale tables, a start table for each of two pages, a step area of eight-byte step
 * records, and the encoded voice data that follows the steps. The voice data starts right after
 * the step area, so CaculateStepSize must predict exactly how many bytes GenerateStep will emit.
 * GenerateVoiceData records each section's Address and OneWireVoiceAddress. GenerateStep encodes
 * those addresses into step records, stores each step's Address and, in one-wire mode, the odd and
 * end step addresses, which the start-table builders then read. Voice data must therefore be
 * generated before the steps, and the steps before the start tables. One-wire mode adds a lead-in
 * to every sentence, gives each OKY sentence two start entries and appends a shared mute voice.
 */
using Quaneno.QSpeech.Core.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Core;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    /// <summary>
    /// The step addresses that reach the start tables are absolute: ADDRESS_STEP_AND_VOICE_ROM plus
    /// the byte offset inside the step area. Voice addresses continue from the end of that area.
    /// </summary>
    internal class NY3DBOTPGenerater : AbstractNY3PBGenerater
    {
        /// <summary>
        /// Maps the motor-recover signal to the code that GenerateOption shifts into bits 6 and 7
        /// of byte 0x20A. OptionCode_MotorRecoverSignal falls back to Default's 0x00 for any signal
        /// missing from this map.
        /// </summary>
        private static readonly Dictionary<RecoverSignalType, byte> MOTOR_RECOVER_SIGNAL_COLLECTION =
            new Dictionary<RecoverSignalType, byte>
            {
        { RecoverSignalType.Default, 0x00 },
        { RecoverSignalType.External, 0x01},
        { RecoverSignalType.Internal, 0x02},
            };

        /// <summary>
        /// key:Option_Pin.Key
        /// </summary>
        private static readonly Dictionary<PinType, byte> SPECIAL_SC_KEY_COLLECTION =
            new Dictionary<PinType, byte>
            {
        { PinType.P05, 0x01},
        { PinType.P03, 0x02},
            };

        /// <summary>
        /// key:Option_Pin.Key
        /// </summary>
        private static readonly Dictionary<PinType, byte> TOGGLE_ON_OFF_KEY_COLLECTION =
            new Dictionary<PinType, byte>
            {
        { PinType.P05, 0x01},
        { PinType.P01, 0x02},
        { PinType.P02, 0x03},
        { PinType.P03, 0x04},
            };

        /// <summary>
        /// Builds the one-wire odd record that AppendOneWireStep places after all sentences. In
        /// one-wire mode it is the target of the extra start entry that precedes every OKY sentence
        /// entry. Byte 2 is 0x1F, so the 0x10 bit that GenerateStep uses as the end-step flag is
        /// set. Byte 3 is 0x0F, the value GetStepOutput_IO yields when only the P00 bit (0x10) is
        /// clear.
        /// </summary>
        private IEnumerable<byte> GenerateVirtualOneWireOddSection()
        {
            // Bytes 5–7 hold bits 7–11, 12–16 and 17–19 of OneWireVoiceAddress minus 128, the same
            // layout GenerateStep uses for voice steps. The 0x18 in byte 7 equals a non-inverted
            // voice step: 0x08 always, plus 0x10 when not inverted. Example: an address of 0x10080
            // gives 0x10000, so bytes 5–7 are 0x00, 0x10 and 0x18.
            return new List<byte>
            {
                (byte)0x1F,
                (byte)0x1F,
                (byte)0x1F,
                (byte)0x0F,
                PlaySpeedTable[PlaySpeed.F6700],
                (byte) ((OneWireVoiceAddress - 128)>> 7 & 0x1F),
                (byte) ((OneWireVoiceAddress - 128)>> 12 & 0x1F),
                (byte) (0x18 | (OneWireVoiceAddress - 128) >> 17 & 0x07)
            };
        }

        /// <summary>
        /// Builds the last record of the lead-in that GenerateStep writes before each sentence's
        /// own steps in one-wire mode. Byte 2 is 0x0F, so unlike the odd and end records the
        /// end-step flag 0x10 is clear. It also uses a different play speed from the other two
        /// records.
        /// </summary>
        private IEnumerable<byte> GenerateVirtualOneWireEvenSection()
        {
            return new List<byte>
            {
                (byte)0x1F,
                (byte)0x1F,
                (byte)0x0F,
                (byte)0x1F,
                PlaySpeedTable[PlaySpeed.F12000],
                (byte) ((OneWireVoiceAddress - 128)>> 7 & 0x1F),
                (byte) ((OneWireVoiceAddress - 128)>> 12 & 0x1F),
                (byte) (0x18 | (OneWireVoiceAddress - 128)>> 17 & 0x07)
            };
        }

        /// <summary>
        /// Builds the one-wire end record: the first four bytes are all 0x1F, so the end-step flag
        /// is set. In one-wire mode the first OKY2 start entry on each page points here, through
        /// OneWireEndStepAddress.
        /// </summary>
        private IEnumerable<byte> GenerateVirtualOneWireEndSection()
        {
            return new List<byte>
            {
                (byte)0x1F,
                (byte)0x1F,
                (byte)0x1F,
                (byte)0x1F,
                PlaySpeedTable[PlaySpeed.F24000],
                (byte) ((OneWireVoiceAddress - 128)>> 7 & 0x1F),
                (byte) ((OneWireVoiceAddress - 128)>> 12 & 0x1F),
                (byte) (0x18 | (OneWireVoiceAddress - 128)>> 17 & 0x07)
            };
        }

        /// <summary>
        /// Holds the absolute address of the shared mute voice data, set by GenerateVoiceData in
        /// one-wire mode. All three one-wire records encode it, so it must be set before
        /// GenerateStep runs. Until then it holds int's default of 0.
        /// </summary>
        protected int OneWireVoiceAddress { get; private set; }

        /// <summary>
        /// Set by AppendOneWireStep in one-wire mode and read by both start-table builders, so
        /// GenerateStep(project) must run before GenerateStartTable.
        /// </summary>
        protected int OneWireOddStepAddress { get; private set; }

        /// <summary>
        /// Set by AppendOneWireStep right after the padded odd record; it is the target of the
        /// first OKY2 entry on both pages in one-wire mode.
        /// </summary>
        protected int OneWireEndStepAddress { get; private set; }

        /// <summary>
        /// Builds a filler mute record. An isEndStep of false writes 0x0F to byte 2, clearing the
        /// end-step flag 0x10. An isZeroMute of true writes 0x1F to byte 5 instead of 0x1E.
        /// GenerateStep uses (false, true) for the one-wire padding and (false) for the virtual
        /// mute before the POP sentence.
        /// </summary>
        protected override IEnumerable<byte> GenerateVirtualMuteSection(bool isEndStep = true,
            bool isZeroMute = false)
        {
            return new List<byte>
            {
                (byte) 0b11111,
                (byte) 0b11111,
                (byte) (isEndStep ? 0b11111 : 0b01111),
                (byte) 0b11111,
                (byte) PlaySpeedTable[PlaySpeed.F24000],
                (byte) (isZeroMute ? 0b11111 : 0b11110),
                (byte) 0b11111,
                (byte) (0b10111)
            };
        }

        /// <summary>
        /// The stepTableType argument is ignored: every table counts as one-wire exactly when the
        /// option is an NY3Option with OneWire enabled. A null or non-NY3 option, or a null
        /// OneWire, gives false.
        /// </summary>
        protected override bool IsOneWire(QSpeechProject project, StepTableType stepTableType)
        {
            if (!(project.Option is NY3Option option))
            {
                return false;
            }

            return option.OneWire?.Value == SwitchType.Enable;
        }

        /// <summary>
        /// Builds the QIO mask for byte 2 of a step, one bit per pin. A pin's bit is set unless its
        /// output signal is one of the QIO signals listed for it. Example: P01 on QIO4 and the
        /// other pins on unlisted signals gives 0x02+0x04+0x08 = 0x0E. The mask never exceeds 0x0F,
        /// which leaves bit 0x10 free for the end-step flag GenerateStep adds.
        /// </summary>
        protected virtual int GetStepOutput_QIO(NY3Step step)
        {
            var ouput = 0;
            foreach (var a in new List<(PinType pin, StepOutputSignalType[] outputSignal, byte val)>()
            {
                (PinType.P01, new[] {StepOutputSignalType.QIO1, StepOutputSignalType.QIO4}, 0x01),
                (PinType.P02, new[] {StepOutputSignalType.QIO2, StepOutputSignalType.QIO5}, 0x02),
                (PinType.P03, new[] {StepOutputSignalType.QIO3, StepOutputSignalType.QIO6}, 0x04),
                (PinType.P05, new[] {StepOutputSignalType.QIO7}, 0x08),
            })
            {
                // The bit is kept only when the pin's signal matches none of the listed signals.
                // Every pin in this list must therefore have an entry in step.OutputSignal.
                if (a.outputSignal.All(type => type != step.OutputSignal[a.pin].Value))
                {
                    ouput += a.val;
                }
            }
            return ouput;
        }

        /// <summary>
        /// Builds the IO mask for byte 3. A pin's bit is set when its signal is None or in its
        /// list; P05 and P00 have empty lists, so their bits mean None only. Example: P01 on QIO4,
        /// P02 on QIO2 and the rest None gives 0x01+0x04+0x08+0x10 = 0x1D. QIO4 clears P01's QIO
        /// bit but sets its IO bit.
        /// </summary>
        protected virtual int GetStepOutput_IO(NY3Step step)
        {
            var ouput = 0;
            foreach (var a in new List<(PinType pin, StepOutputSignalType[] outputSignal, byte val)>()
            {
                (PinType.P01, new[] {StepOutputSignalType.QIO4}, 0x01),
                (PinType.P02, new[] {StepOutputSignalType.QIO5}, 0x02),
                (PinType.P03, new[] {StepOutputSignalType.QIO6}, 0x04),
                (PinType.P05, new StepOutputSignalType[] {}, 0x08),
                (PinType.P00, new StepOutputSignalType[] {}, 0x10),
            })
            {
                if (step.OutputSignal[a.pin].Value == StepOutputSignalType.None || a.outputSignal.Any(type => type == step.OutputSignal[a.pin].Value))
                {
                    ouput += a.val;
                }
            }
            return ouput;
        }

        /// <summary>
        /// Packs the trigger-mode code at shift 0 and the debounce code at shift 3. For every pin
        /// except the mode-switch pin, a second pair is added at shifts 4 and 7. That pair comes
        /// from InputOption_2nd when the mode switch is on and otherwise repeats InputOption.
        /// Callers cast the result to a byte, dropping any bits above 7.
        /// </summary>
        protected int OptionCode_TriggerMode(NY3Pin pin, bool isModeSwitchPin, bool modeSwitch)
        {
            int ROM = GetValue_EL_HU_IR(pin.InputOption.TriggerMode);

            ROM += (GetValue_FS(pin.InputOption.Debounce.Value) << 3);

            // The mode-switch pin keeps only its primary fields, so its upper bits stay zero.
            if (isModeSwitchPin)
            {
                return ROM;
            }

            var triggerMode = modeSwitch ? pin.InputOption_2nd.TriggerMode : pin.InputOption.TriggerMode;
            var debounce = modeSwitch ? pin.InputOption_2nd.Debounce : pin.InputOption.Debounce;

            ROM += (GetValue_EL_HU_IR(triggerMode) << 4);

            ROM += (GetValue_FS(debounce.Value) << 7);

            return ROM;
        }

        protected byte OptionCode_MotorRecoverSignal(NY3Option option)
        {
            // The ContainsKey check makes an unknown signal fall back to Default instead of
            // throwing KeyNotFoundException.
            return MOTOR_RECOVER_SIGNAL_COLLECTION[MOTOR_RECOVER_SIGNAL_COLLECTION.ContainsKey(option.MotorRecover.Signal.Value) ? option.MotorRecover.Signal.Value : RecoverSignalType.Default];
        }

        /// <summary>
        /// Fills page 1 of the start table in order: the OKY area from offset 0, the OKY2 area,
        /// then the IO1, IO2, 0xFC and POP entries. lastAddress and lastAddress2 track how far the
        /// OKY and OKY2 tables reach. A fixed entry is written only when neither table has grown
        /// into its slot.
        /// </summary>
        protected virtual void GenerateStartTable_Page1(byte[] data, QSpeechProject project)
        {
            var dict = OptionFactory.GetPins<NY3Pin>(project.Pins);

            var isOneWire = false;
            if (project.Option is NY3Option option && option.OneWire?.Value == SwitchType.Enable)
            {
                isOneWire = true;
            }

            var lastAddress = 0;
            // Every OKY entry first points to the start of the step area, which holds the reserve
            // step. Sentences beyond the P00 range keep that value.
            FillStartTable(data, 0, ADDRESS_SENTENCE_TABLE_OKY2, ADDRESS_STEP_AND_VOICE_ROM);
            if (dict[PinType.P00].Range.Enabled)
            {
                for (var i = 0; i < project.Sentences.Items[StepTableType.OKY].SentenceCollection.Count; i++)
                {
                    // Range.Value is the last index used, inclusive: a Value of 3 gives entries to
                    // sentences 0–3.
                    if (i > dict[PinType.P00].Range.Value)
                    {
                        break;
                    }
                    if (isOneWire)
                    {
                        // In one-wire mode each sentence takes two entries, the odd record and
                        // then the sentence. Example: sentence 2 puts the odd entry at
                        // 4×START_TABLE_LENGTH and its own entry at 5×START_TABLE_LENGTH. Without
                        // one-wire it sits at 2×START_TABLE_LENGTH.
                        GenerateStartTable(data, i * 2 * START_TABLE_LENGTH, OneWireOddStepAddress);
                        lastAddress += START_TABLE_LENGTH;
                    }
                    GenerateStartTable(data, (i * (isOneWire ? 2 : 1) + (isOneWire ? 1 : 0)) * START_TABLE_LENGTH, GetStartTableAddress(project.Sentences, StepTableType.OKY, i));
                    lastAddress += START_TABLE_LENGTH;
                }

                // When the OKY table ran into the OKY2 area but stopped before IO1, the rest of
                // that area is filled with 0xFFFF. lastAddress then jumps to IO1, so the OKY2
                // block below is skipped while the IO1 entry, tested with <=, is still written.
                if (lastAddress > ADDRESS_SENTENCE_TABLE_OKY2 && lastAddress < ADDRESS_SENTENCE_TABLE_IO1)
                {
                    FillStartTable(data, lastAddress, ADDRESS_SENTENCE_TABLE_IO1, 0xFFFF);
                    lastAddress = ADDRESS_SENTENCE_TABLE_IO1;
                }
            }
            var lastAddress2 = ADDRESS_SENTENCE_TABLE_OKY2;
            // The OKY2 area is built only when the OKY table did not reach it.
            if (lastAddress <= ADDRESS_SENTENCE_TABLE_OKY2)
            {
                FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2, ADDRESS_SENTENCE_TABLE_IO1, 0xFFFF);
                // One-wire mode takes precedence over the P05 range. The OKY2 area then holds only
                // the step-area base, with the first entry pointing at the end record, and
                // lastAddress2 stays at the OKY2 start.
                if (project.Option is NY3Option option2 && option2.OneWire?.Value == SwitchType.Enable)
                {
                    FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2, ADDRESS_SENTENCE_TABLE_IO1, ADDRESS_STEP_AND_VOICE_ROM);
                    GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2, OneWireEndStepAddress);
                }
                else if (dict[PinType.P05].Range.Enabled)
                {
                    FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2, ADDRESS_SENTENCE_TABLE_IO1, ADDRESS_STEP_AND_VOICE_ROM);

                    for (var i = 0; i < project.Sentences.Items[StepTableType.OKY2].SentenceCollection.Count; i++)
                    {
                        // As with P00, the P05 Range.Value is inclusive.
                        if (i > dict[PinType.P05].Range.Value)
                        {
                            break;
                        }
                        GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2 + i * START_TABLE_LENGTH, GetStartTableAddress(project.Sentences, StepTableType.OKY2, i));
                        lastAddress2 += START_TABLE_LENGTH;
                    }
                }
            }

            var index = 0;
            // index hands the next OKY2 or OKY sentence to each IO pin without its own range.
            // maxIndex is the inclusive last index of the table in use: OKY2 when the P05 range is
            // enabled, otherwise OKY.
            var maxIndex = dict[PinType.P05].Range.Enabled ? dict[PinType.P05].Range.Value : dict[PinType.P00].Range.Value;
            if (lastAddress <= ADDRESS_SENTENCE_TABLE_IO1 && lastAddress2 <= ADDRESS_SENTENCE_TABLE_IO1)
            {
                var startTableAddress = ADDRESS_STEP_AND_VOICE_ROM;
                if (dict[PinType.P01].Range.Enabled)
                {
                    startTableAddress = GetStartTableAddress(project.Sentences, dict[PinType.P01].Range.SentenceType.Value, dict[PinType.P01].Range.Value);

                    // The +0x10 moves past the first 0x10 bytes of a one-wire sentence, where
                    // GenerateStep puts its lead-in. The pin entry therefore starts at the
                    // sentence's own steps, while OKY entries keep the lead-in.
                    if (IsOneWire(project, dict[PinType.P01].Range.SentenceType.Value))
                    {
                        startTableAddress += 0x10;
                    }
                }
                else
                {
                    // The first pin without a range uses index 0 without a wrap check.
                    startTableAddress = GetStartTableUnusedValue(project.Sentences, dict[PinType.P05].Range.Enabled, index);

                    if (IsOneWire(project, dict[PinType.P05].Range.Enabled ? StepTableType.OKY2 : StepTableType.OKY))
                    {
                        startTableAddress += 0x10;
                    }
                    index += 1;
                }
                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO1, startTableAddress);
            }

            if (lastAddress <= ADDRESS_SENTENCE_TABLE_IO2 && lastAddress2 <= ADDRESS_SENTENCE_TABLE_IO2)
            {
                var startTableAddress = ADDRESS_STEP_AND_VOICE_ROM;
                if (dict[PinType.P02].Range.Enabled)
                {
                    startTableAddress = GetStartTableAddress(project.Sentences, dict[PinType.P02].Range.SentenceType.Value, dict[PinType.P02].Range.Value);
                    if (IsOneWire(project, dict[PinType.P02].Range.SentenceType.Value))
                    {
                        startTableAddress += 0x10;
                    }
                }
                else
                {
                    // Wraps the cycle back to the first sentence. Example: with maxIndex 1, IO1
                    // takes sentence 0, IO2 takes sentence 1 and the 0xFC slot wraps to sentence
                    // 0.
                    if (index > maxIndex)
                    {
                        index = 0;
                    }
                    startTableAddress = GetStartTableUnusedValue(project.Sentences, dict[PinType.P05].Range.Enabled, index);

                    if (IsOneWire(project, dict[PinType.P05].Range.Enabled ? StepTableType.OKY2 : StepTableType.OKY))
                    {
                        startTableAddress += 0x10;
                    }
                    index += 1;
                }
                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO2, startTableAddress);
            }

            // The third IO entry is at the literal offset 0xFC rather than a named constant.
            if (lastAddress <= 0xFC && lastAddress2 <= 0xFC)
            {
                var startTableAddress = ADDRESS_STEP_AND_VOICE_ROM;
                if (dict[PinType.P03].Range.Enabled)
                {
                    startTableAddress = GetStartTableAddress(project.Sentences, dict[PinType.P03].Range.SentenceType.Value, dict[PinType.P03].Range.Value);

                    if (IsOneWire(project, dict[PinType.P03].Range.SentenceType.Value))
                    {
                        startTableAddress += 0x10;
                    }
                }
                else
                {
                    if (index > maxIndex)
                    {
                        index = 0;
                    }
                    startTableAddress = GetStartTableUnusedValue(project.Sentences, dict[PinType.P05].Range.Enabled, index);

                    if (IsOneWire(project, dict[PinType.P05].Range.Enabled ? StepTableType.OKY2 : StepTableType.OKY))
                    {
                        startTableAddress += 0x10;
                    }
                    index += 1;
                }
                GenerateStartTable(data, 0xFC, startTableAddress);
            }

            if (lastAddress <= ADDRESS_SENTENCE_TABLE_POP && lastAddress2 <= ADDRESS_SENTENCE_TABLE_POP)
            {
                var startTableAddress = ADDRESS_STEP_AND_VOICE_ROM;
                // Without a POP sentence the entry points at the step-area base.
                if (project.Sentences.POPSentence.Enabled)
                {
                    startTableAddress =
                        startTableAddress = GetStartTableAddress(project.Sentences,
                            project.Sentences.POPSentence.SentenceType.Value, project.Sentences.POPSentence.Value);

                    if (IsOneWire(project, project.Sentences.POPSentence.SentenceType.Value))
                    {
                        startTableAddress += 0x10;
                    }
                }
                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_POP, startTableAddress);
            }
        }

        /// <summary>
        /// Builds page 2 with the same layout and Range_2nd settings, except for the defaults. The
        /// OKY area is 0xFFFF unless the P00 second range is enabled. IO entries of pins without a
        /// second range stay 0xFFFF unless the mode switch is on, and only then does the POP
        /// fallback become the step-area base.
        /// </summary>
        protected virtual void GenerateStartTable_Page2(byte[] data, QSpeechProject project)
        {
            var dict = OptionFactory.GetPins<NY3Pin>(project.Pins);

            var isOneWire = false;
            var option = project.Option as NY3Option;
            if (option != null && option.OneWire?.Value == SwitchType.Enable)
            {
                isOneWire = true;
            }

            // lastAddress starts at the page-2 OKY base, so it compares directly with the page-2
            // constants.
            var lastAddress = ADDRESS_SENTENCE_TABLE_OKY1_PAGE2;
            FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY1_PAGE2, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, 0xFFFF);
            if (dict[PinType.P00].Range_2nd.Enabled)
            {
                FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY1_PAGE2, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, ADDRESS_STEP_AND_VOICE_ROM);

                for (var i = 0; i < project.Sentences_Page2.Items[StepTableType.OKY].SentenceCollection.Count; i++)
                {
                    if (i > dict[PinType.P00].Range_2nd.Value)
                    {
                        break;
                    }
                    if (isOneWire)
                    {
                        // Entry offsets are relative to ADDRESS_SENTENCE_TABLE_OKY1_PAGE2, with
                        // the same two-entry one-wire layout as page 1.
                        GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY1_PAGE2 + i * 2 * START_TABLE_LENGTH, OneWireOddStepAddress);
                        lastAddress += START_TABLE_LENGTH;
                    }
                    GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY1_PAGE2 + (i * (isOneWire ? 2 : 1) + (isOneWire ? 1 : 0)) * START_TABLE_LENGTH,
                        GetStartTableAddress(project.Sentences_Page2, StepTableType.OKY, i));
                    lastAddress += START_TABLE_LENGTH;
                }

                // Same overrun handling as page 1: a partly filled OKY2 area is padded with 0xFFFF
                // and lastAddress jumps to IO1.
                if (lastAddress > ADDRESS_SENTENCE_TABLE_OKY2_PAGE2 && lastAddress < ADDRESS_SENTENCE_TABLE_IO1_PAGE2)
                {
                    FillStartTable(data, lastAddress, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, 0xFFFF);
                    lastAddress = ADDRESS_SENTENCE_TABLE_IO1_PAGE2;
                }
            }
            var lastAddress2 = ADDRESS_SENTENCE_TABLE_OKY2_PAGE2;
            if (lastAddress <= ADDRESS_SENTENCE_TABLE_OKY2_PAGE2)
            {
                FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, 0xFFFF);

                if (project.Option is NY3Option option2 && option2.OneWire?.Value == SwitchType.Enable)
                {
                    FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, ADDRESS_STEP_AND_VOICE_ROM);
                    GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, OneWireEndStepAddress);
                }
                else if (dict[PinType.P05].Range_2nd.Enabled)
                {
                    FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, ADDRESS_STEP_AND_VOICE_ROM);

                    for (var i = 0; i < project.Sentences_Page2.Items[StepTableType.OKY2].SentenceCollection.Count; i++)
                    {
                        if (i > dict[PinType.P05].Range_2nd.Value)
                        {
                            break;
                        }
                        GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2 + i * START_TABLE_LENGTH, GetStartTableAddress(project.Sentences_Page2, StepTableType.OKY2, i));
                        lastAddress2 += START_TABLE_LENGTH;
                    }
                }
            }

            var index = 0;
            var maxIndex = dict[PinType.P05].Range_2nd.Enabled ? dict[PinType.P05].Range_2nd.Value : dict[PinType.P00].Range_2nd.Value;
            if (lastAddress <= ADDRESS_SENTENCE_TABLE_IO1_PAGE2 && lastAddress2 <= ADDRESS_SENTENCE_TABLE_IO1_PAGE2)
            {
                var startTableAddress = 0xFFFF;
                if (dict[PinType.P01].Range_2nd.Enabled)
                {
                    startTableAddress = GetStartTableAddress(project.Sentences_Page2, dict[PinType.P01].Range_2nd.SentenceType.Value, dict[PinType.P01].Range_2nd.Value);

                    if (IsOneWire(project, dict[PinType.P01].Range_2nd.SentenceType.Value))
                    {
                        startTableAddress += 0x10;
                    }

                }
                else
                {
                    // Only with the mode switch on do pins without a second range cycle through
                    // the page-2 sentences.
                    if (option.ModeSwitch.Value == SwitchType.Enable)
                    {
                        startTableAddress = GetStartTableUnusedValue(project.Sentences_Page2, dict[PinType.P05].Range_2nd.Enabled, index);

                        if (IsOneWire(project, dict[PinType.P05].Range_2nd.Enabled ? StepTableType.OKY2 : StepTableType.OKY))
                        {
                            startTableAddress += 0x10;
                        }
                        index += 1;
                    }
                }
                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, startTableAddress);
            }

            if (lastAddress <= ADDRESS_SENTENCE_TABLE_IO2_PAGE2 && lastAddress2 <= ADDRESS_SENTENCE_TABLE_IO2_PAGE2)
            {
                var startTableAddress = 0xFFFF;
                if (dict[PinType.P02].Range_2nd.Enabled)
                {
                    startTableAddress = GetStartTableAddress(project.Sentences_Page2, dict[PinType.P02].Range_2nd.SentenceType.Value, dict[PinType.P02].Range_2nd.Value);

                    if (IsOneWire(project, dict[PinType.P02].Range_2nd.SentenceType.Value))
                    {
                        startTableAddress += 0x10;
                    }
                }
                else
                {
                    if (option.ModeSwitch.Value == SwitchType.Enable)
                    {
                        if (index > maxIndex)
                        {
                            index = 0;
                        }
                        startTableAddress = GetStartTableUnusedValue(project.Sentences_Page2, dict[PinType.P05].Range_2nd.Enabled, index);

                        if (IsOneWire(project, dict[PinType.P05].Range_2nd.Enabled ? StepTableType.OKY2 : StepTableType.OKY))
                        {
                            startTableAddress += 0x10;
                        }
                        index += 1;
                    }
                }
                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO2_PAGE2, startTableAddress);
            }

            if (lastAddress <= ADDRESS_SENTENCE_TABLE_IO3_PAGE2 && lastAddress2 <= ADDRESS_SENTENCE_TABLE_IO3_PAGE2)
            {
                var startTableAddress = 0xFFFF;
                if (dict[PinType.P03].Range_2nd.Enabled)
                {
                    startTableAddress = GetStartTableAddress(project.Sentences_Page2, dict[PinType.P03].Range_2nd.SentenceType.Value, dict[PinType.P03].Range_2nd.Value);

                    if (IsOneWire(project, dict[PinType.P03].Range_2nd.SentenceType.Value))
                    {
                        startTableAddress += 0x10;
                    }
                }
                else
                {
                    if (option.ModeSwitch.Value == SwitchType.Enable)
                    {
                        if (index > maxIndex)
                        {
                            index = 0;
                        }

                        startTableAddress = GetStartTableUnusedValue(project.Sentences_Page2, dict[PinType.P05].Range_2nd.Enabled, index);

                        if (IsOneWire(project, dict[PinType.P05].Range_2nd.Enabled ? StepTableType.OKY2 : StepTableType.OKY))
                        {
                            startTableAddress += 0x10;
                        }
                        index += 1;
                    }
                }
                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO3_PAGE2, startTableAddress);
            }

            if (lastAddress <= ADDRESS_SENTENCE_TABLE_POP_PAGE2 && lastAddress2 <= ADDRESS_SENTENCE_TABLE_POP_PAGE2)
            {
                // The POP fallback depends on the mode switch, unlike page 1, where it is always
                // the step-area base.
                var startTableAddress = option.ModeSwitch.Value == SwitchType.Enable ? ADDRESS_STEP_AND_VOICE_ROM : 0xFFFF;
                if (project.Sentences_Page2.POPSentence.Enabled)
                {
                    startTableAddress =
                        startTableAddress = GetStartTableAddress(project.Sentences_Page2,
                            project.Sentences_Page2.POPSentence.SentenceType.Value,
                            project.Sentences_Page2.POPSentence.Value);
                    if (IsOneWire(project, project.Sentences_Page2.POPSentence.SentenceType.Value))
                    {
                        startTableAddress += 0x10;
                    }
                }
                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_POP_PAGE2, startTableAddress);
            }
        }

        /// <summary>
        /// Looks up the start address of sentence index in OKY2 when that table is in use,
        /// otherwise in OKY.
        /// </summary>
        protected int GetStartTableUnusedValue(Option_Sentence sentence, bool OKY2TableEnabled, int index)
        {
            return GetStartTableAddress(sentence, OKY2TableEnabled ? StepTableType.OKY2 : StepTableType.OKY, index);
        }

        /// <summary>
        /// Emits one sentence's step records. The optional one-wire lead-in and POP virtual mute
        /// come first, then a voice record and/or a mute record per step, padded with 0x1F to a
        /// multiple of 0x10. offset is the number of bytes already in the step area, so each
        /// Address stored here is absolute. A null sentence yields an empty array.
        /// </summary>
        protected byte[] GenerateStep(NY3Sentence sentence, int offset, bool insertMute, bool insertOneWireSteps)
        {
            var data = new List<byte>();
            if (sentence != null)
            {
                // The list is new, so originData is 0 and e becomes the length of the lead-in.
                var originData = data.Count;
                if (insertOneWireSteps)
                {
                    // Fills with zero-mute records up to 0x10 bytes before appending the even
                    // record.
                    for (var j = STEP_LENGTH; j < 0x10; j += STEP_LENGTH)
                    {
                        data.AddRange(GenerateVirtualMuteSection(false, true));
                    }
                    data.AddRange(GenerateVirtualOneWireEvenSection());
                }
                if (insertMute)
                {
                    data.AddRange(GenerateVirtualMuteSection(false));
                }
                var e = data.Count - originData;
                // Steps without a section are skipped entirely and get no Address.
                foreach (var step in sentence.Where(step => step.Section?.Value != null))
                {
                    // The address is taken before the step's records are appended, so it points at
                    // their first byte. A Mute-type section whose Mute is 0 writes nothing and
                    // gets the address of whatever follows.
                    step.Address = ADDRESS_STEP_AND_VOICE_ROM + offset + data.Count;

                    if (step.Section.Value.SectionType != SectionType.Mute)
                    {
                        // All of bytes 0–7 are overwritten below; GenerateVoiceStep only supplies
                        // the array.
                        var stepData = GenerateVoiceStep(step);
                        stepData[0] = 0x1F;
                        stepData[1] = 0x1F;
                        stepData[2] = (byte)(GetStepOutput_QIO(step) + (step.IsEndStep ? 0x10 : 0x00));
                        stepData[3] = (byte)GetStepOutput_IO(step);
                        stepData[4] = PlaySpeedTable[step.PlaySpeed.Value];
                        // The low 7 bits of the offset address are not encoded. Example: a
                        // Section.Address of 0x2080 gives 0x2000, so bytes 5–7 become 0x00, 0x02
                        // and 0x00, and then 0x18 once the flags below are added to byte 7.
                        var address = step.Section.Value.Address - 128;
                        stepData[5] = (byte)((address >> 7) & 0x1F);
                        stepData[6] = (byte)((address >> 12) & 0x1F);
                        stepData[7] = (byte)((address >> 17) & 0x07);
                        stepData[7] += 0x08;
                        if (step.Invert.Value == StepInvertType.None)
                        {
                            stepData[7] += 0x10;
                        }
                        data.AddRange(stepData);
                    }
                    if (step.Section.Value.Mute.Value > 0)
                    {
                        // The mute record reuses the step's QIO and IO bytes; bytes 4–7 come from
                        // GenerateMuteStep. An inverted step has 0x10 subtracted from byte 7, the
                        // counterpart of the 0x10 added to non-inverted voice records.
                        var muteData = GenerateMuteStep(step.Section.Value.Mute.Value, step.PlaySpeed.Value);
                        muteData[0] = 0x1F;
                        muteData[1] = 0x1F;
                        muteData[2] = (byte)(GetStepOutput_QIO(step) + (step.IsEndStep ? 0x10 : 0x00));
                        muteData[3] = (byte)GetStepOutput_IO(step);
                        if (step.Invert.Value == StepInvertType.Invert)
                        {
                            muteData[7] -= 0x10;
                        }
                        data.AddRange(muteData);
                    }
                }

                if (sentence.Count > 0)
                {
                    // Moves the first step's address back by e, so the sentence start includes its
                    // lead-in. Example: a 0x10-byte one-wire lead-in plus an eight-byte POP mute
                    // moves it back 0x18.
                    sentence[0].Address -= e;
                }

                // Each sentence ends on a 0x10 boundary, which the DataAlignment(…, 0x10) per
                // sentence in CaculateStepSize mirrors.
                while (data.Count % 0x10 > 0)
                {
                    data.Add(0x1F);
                }
            }
            return data.ToArray();
        }

        /// <summary>
        /// Returns 0 for a 20 mA sink and 1 for anything else.
        /// </summary>
        protected int GetValue_OPCMB(NY3Pin pin)
        {
            if (pin.OutputOption.SinkCurrent.Value == SinkCurrentType.S20MA)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Returns 0 only for a pin whose output type is neither one-pin mode and whose sink is 10
        /// mA; GetValue_Sink0 returns exactly the opposite bit.
        /// </summary>
        protected int GetValue_LargeSink(NY3Pin pin)
        {
            if (!new[] { PinOutputType.OnePinOneShot, PinOutputType.OnePinPlayPause }.Any(item => item == pin.OutputOption.OutputType.Value)
                && pin.OutputOption.SinkCurrent.Value == SinkCurrentType.S10MA)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Complement of GetValue_LargeSink: 1 for a 10 mA sink on a pin that is not a one-pin
        /// output, otherwise 0.
        /// </summary>
        protected int GetValue_Sink0(NY3Pin pin)
        {
            if (!new[] { PinOutputType.OnePinOneShot, PinOutputType.OnePinPlayPause }.Any(item => item == pin.OutputOption.OutputType.Value)
                && pin.OutputOption.SinkCurrent.Value == SinkCurrentType.S10MA)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns 1 only when the pin's trigger function is Trigger.
        /// </summary>
        protected int GetValue_OPRDM(NY3Pin pin)
        {
            if (pin.InputOption.TriggerFunction.Value != PinTriggerFunciton.Trigger)
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Returns 1 only when the pin's reset switch is Hold.
        /// </summary>
        protected int GetValue_OPRU(NY3Pin pin)
        {
            if (pin.InputOption.Reset.Value != OKYResetSwitch.Hold)
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Returns 1 when no pin uses a 20 mA sink; an empty dictionary also gives 1.
        /// </summary>
        protected int GetValue_OP_CC(Dictionary<PinType, NY3Pin> pins)
        {
            if (!pins.Any(kvp => kvp.Value.OutputOption.SinkCurrent.Value == SinkCurrentType.S20MA))
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Returns 1 when toggle on/off or pause/resume is enabled.
        /// </summary>
        protected int GetValue_OP_TOG(NY3Option option)
        {
            if (!new[] { option.ToggleOnOff.Value, option.PauseResume.Value }.Any(item => item == SwitchType.Enable))
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Returns the special-SC key code (1 for P05, 2 for P03), which lands in bits 0–1 of byte
        /// 0x202. A disabled option or any other key gives 0.
        /// </summary>
        protected int GetValue_OPOK2VC_OPIO3VC(NY3Option option)
        {
            if (option.SpecialSC.Value != SwitchType.Enable || !SPECIAL_SC_KEY_COLLECTION.ContainsKey(option.SpecialSC.Key.Value))
            {
                return 0;
            }

            return SPECIAL_SC_KEY_COLLECTION[option.SpecialSC.Key.Value];
        }

        /// <summary>
        /// Returns 1 only when motor recover is enabled and pin is its input pin.
        /// </summary>
        protected int GetValue_OPRCV(NY3Option option, PinType pin)
        {
            if (option.MotorRecover.Value != SwitchType.Enable || option.MotorRecover.InputPin.Value != pin)
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Returns the toggle key code (1–4) that GenerateOption shifts into bits 5–7 of byte
        /// 0x201. It is nonzero only when the toggle/pause pair is not all Disable, the key is not
        /// P00, pause/resume is not Enable, and the key is in TOGGLE_ON_OFF_KEY_COLLECTION.
        /// </summary>
        protected int GetValue_AL(NY3Option option)
        {
            if (!new[] { option.ToggleOnOff.Value, option.PauseResume.Value }.All(
                    item => item == SwitchType.Disable)
                && option.ToggleOnOff.Key.Value != PinType.P00
                && option.PauseResume.Value != SwitchType.Enable)
            {
                if (!TOGGLE_ON_OFF_KEY_COLLECTION.ContainsKey(option.ToggleOnOff.Key.Value))
                {
                    return 0;
                }

                return TOGGLE_ON_OFF_KEY_COLLECTION[option.ToggleOnOff.Key.Value];
            }

            return 0;
        }

        /// <summary>
        /// Predicts the bytes GenerateStep will emit for one table. Per sentence it counts
        /// STEP_LENGTH aligned to 0x10 for the one-wire lead-in, STEP_LENGTH for the POP virtual
        /// mute, and one STEP_LENGTH per Voice section and per nonzero mute, then aligns the
        /// sentence to 0x10. A null collection counts 0. Voice addresses depend on this matching
        /// GenerateStep exactly.
        /// </summary>
        protected int CaculateStepSize(ObservableCollection<NY3Sentence> sentences, bool insertMute, int PoPSentenceNO, bool isOneWire)
        {
            var stepSize = 0;
            if (sentences != null)
            {
                foreach (var sentence in sentences)
                {
                    if (isOneWire)
                    {
                        stepSize += STEP_LENGTH;
                        stepSize = DataAlignment(stepSize, 0x10);
                    }
                    // PoPSentenceNO is compared with sentence.Index, the same test
                    // GenerateStep(project) uses to decide insertMute.
                    if (insertMute && sentence.Index == PoPSentenceNO)
                    {
                        stepSize += STEP_LENGTH;
                    }
                    foreach (var step in sentence.Where(step => step.Section.Value != null))
                    {
                        if (step.Section.Value.SectionType == SectionType.Voice)
                        {
                            stepSize += STEP_LENGTH;
                        }
                        if (step.Section.Value.Mute.Value > 0)
                        {
                            stepSize += STEP_LENGTH;
                        }
                    }

                    stepSize = DataAlignment(stepSize, 0x10);
                }
            }

            return stepSize;
        }

        protected bool IsInsertVirtualMute(QSpeechProject project)
        {
            // The direct cast throws InvalidCastException when the option is not an NY3Option.
            var option = (NY3Option)project.Option;
            return option.MotorRecover.Value == SwitchType.Enable && option.PowerOnPlay.Value == SwitchType.Enable;
        }

        /// <summary>
        /// Returns true as soon as any step in any table of these sentences, enabled or not, drives
        /// P01, P02 or P03 with QIO4, QIO5 or QIO6 respectively.
        /// </summary>
        private bool IsSecondQIO(Option_Sentence sentences)
        {
            foreach (var step in sentences.Items.SelectMany(kvp => kvp.Value))
            {
                var dic = new Dictionary<PinType, StepOutputSignalType>
                {
                    {PinType.P01, StepOutputSignalType.QIO4},
                    {PinType.P02, StepOutputSignalType.QIO5},
                    {PinType.P03, StepOutputSignalType.QIO6}
                };
                foreach (var kvp in dic)
                {
                    if (step.OutputSignal[kvp.Key].Value == kvp.Value)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected virtual bool IsSecondQIO(QSpeechProject project)
        {
            // Checks both pages. The result clears bit 6 of option byte 0x203 and moves the first
            // scale block in GenerateScaleCode.
            return IsSecondQIO(project.Sentences) || IsSecondQIO(project.Sentences_Page2);
        }

        /// <summary>
        /// Mirrors GenerateStep(project): the reserve step aligned to 0x10, then both pages'
        /// enabled tables, then the one-wire odd and end records, each aligned to 0x10. The total
        /// is rounded with VOICE_ALIGNMENT, as the step area's final padding is.
        /// </summary>
        protected override int CaculateStepSize(QSpeechProject project)
        {
            var stepSize = STEP_LENGTH;

            stepSize = DataAlignment(stepSize, 0x10);
            stepSize += project.Sentences.Items.Where(kvp => kvp.Value.Enabled).Sum(kvp =>
                CaculateStepSize(kvp.Value.SentenceCollection, IsInsertVirtualMute(project) && project.Sentences.POPSentence.SentenceType.Value == kvp.Key, project.Sentences.POPSentence.Value, IsOneWire(project, kvp.Key)));
            stepSize += project.Sentences_Page2.Items.Where(kvp => kvp.Value.Enabled).Sum(kvp =>
                CaculateStepSize(kvp.Value.SentenceCollection, IsInsertVirtualMute(project) && project.Sentences_Page2.POPSentence.SentenceType.Value == kvp.Key, project.Sentences_Page2.POPSentence.Value, IsOneWire(project, kvp.Key)));

            if (project.Option is NY3Option option && option.OneWire?.Value == SwitchType.Enable)
            {
                for (var i = 0; i < 2; i++)
                {
                    stepSize += STEP_LENGTH;
                    stepSize = DataAlignment(stepSize, 0x10);
                }
            }

            stepSize = DataAlignment(stepSize, VOICE_ALIGNMENT);

            return stepSize;
        }

        /// <summary>
        /// Writes option bytes 0x200–0x21F. Each byte starts from a fixed base and has single-bit
        /// or small fields added at the shifts shown, so a field change means adjusting its shift
        /// and its neighbours together. The option must be an NY3Option, and the pin dictionary
        /// must hold P00, P01, P02, P03 and P05.
        /// </summary>
        protected override void GenerateOption(byte[] data, QSpeechProject project)
        {
            var option = (NY3Option)project.Option;
            var dict = OptionFactory.GetPins<NY3Pin>(project.Pins);

            data[0x200] = 0x06;
            // Example: PWM Secondary, LVR disabled and mode switch on give 0x06+0x01+0x18+0x20 =
            // 0x3F.
            data[0x200] += (byte)(option.PWM.Value == PWMTypes.Secondary ? 0x01 : 0x00);
            data[0x200] += (byte)((option.LVR.Value == SwitchType.Disable ? 0x03 : 0x00) << 3);
            data[0x200] += (byte)((option.ModeSwitch.Value == SwitchType.Enable ? 0x01 : 0x00) << 5);

            data[0x201] = 0x01;
            // Bits 1–4 encode the mode-switch key: P01 clears bit 1 and sets bit 4, and P03 clears
            // bit 2 and sets bit 3. With the mode switch off, the byte is 0x07 plus the AL code in
            // bits 5–7.
            data[0x201] += (byte)(((option.ModeSwitch.Value == SwitchType.Enable && option.ModeSwitch.Key.Value == PinType.P01) ? 0x00 : 0x01) << 1);
            data[0x201] += (byte)(((option.ModeSwitch.Value == SwitchType.Enable && option.ModeSwitch.Key.Value == PinType.P03) ? 0x00 : 0x01) << 2);
            data[0x201] += (byte)(((option.ModeSwitch.Value == SwitchType.Enable && option.ModeSwitch.Key.Value == PinType.P03) ? 0x01 : 0x00) << 3);
            data[0x201] += (byte)(((option.ModeSwitch.Value == SwitchType.Enable && option.ModeSwitch.Key.Value == PinType.P01) ? 0x01 : 0x00) << 4);
            data[0x201] += (byte)((GetValue_AL(option)) << 5);

            data[0x202] = (byte)GetValue_OPOK2VC_OPIO3VC(option);
            data[0x202] += (byte)(GetValue_OP_TOG(option) << 2);
            data[0x202] += (byte)((option.PowerOnLoop.Value == SwitchType.Enable ? 0x01 : 0x00) << 3);
            // Bit 4 is set by either the mode switch or power-on play.
            data[0x202] += (byte)((option.ModeSwitch.Value == SwitchType.Enable || option.PowerOnPlay.Value == SwitchType.Enable ? 0x01 : 0x00) << 4);
            data[0x202] += (byte)((option.KeyPriority.Value == KeyPriorityType.Lower ? 0x01 : 0x00) << 5);
            data[0x202] += (byte)((option.MotorRecover.Value == SwitchType.Disable ? 0x01 : 0x00) << 6);
            data[0x202] += (byte)((option.PauseResume.Value == SwitchType.Disable ? 0x01 : 0x00) << 7);

            data[0x203] = OptionCode_InputType(dict[PinType.P00], true);
            data[0x203] += (byte)(GetValue_OPCMB(dict[PinType.P00]) << 3);
            data[0x203] += (byte)(((option.InternalFeedback.Value == InternalFeedbackType.S03_04) ? 0x00 : 0x01) << 4);
            data[0x203] += (byte)(((option.InternalFeedback.Value == InternalFeedbackType.L00_01) ? 0x00 : 0x01) << 5);
            data[0x203] += (byte)(((IsSecondQIO(project) ? 0x00 : 0x01) << 6));
            data[0x203] += (byte)(GetValue_LargeSink(dict[PinType.P00]) << 7);

            // The second argument is false only when motor recover is enabled with P05 as its
            // input pin; bit 7 of this byte is always set.
            data[0x204] = OptionCode_InputType(dict[PinType.P05], option.MotorRecover.Value == SwitchType.Disable || option.MotorRecover.InputPin.Value != PinType.P05);
            data[0x204] += (byte)(GetValue_OPCMB(dict[PinType.P05]) << 3);
            data[0x204] += (byte)(((option.InternalFeedback.Value == InternalFeedbackType.S16) ? 0x00 : 0x01) << 4);
            data[0x204] += (byte)(GetValue_OPRCV(option, PinType.P05) << 5);
            data[0x204] += (byte)(GetValue_LargeSink(dict[PinType.P05]) << 6);
            data[0x204] += 0x80;

            data[0x205] = OptionCode_InputType(dict[PinType.P01], true);
            data[0x205] += (byte)(GetValue_OPCMB(dict[PinType.P01]) << 3);
            data[0x205] += (byte)(OptionCode_InputType(dict[PinType.P02], true) << 4);
            data[0x205] += (byte)(GetValue_OPCMB(dict[PinType.P02]) << 7);

            // P03 follows the same motor-recover rule as P05; bits 5–7 carry the large-sink bits
            // of P01, P02 and P03.
            data[0x206] = OptionCode_InputType(dict[PinType.P03], option.MotorRecover.Value == SwitchType.Disable || option.MotorRecover.InputPin.Value != PinType.P03);
            data[0x206] += (byte)(GetValue_OPCMB(dict[PinType.P03]) << 3);
            data[0x206] += (byte)(GetValue_OPRCV(option, PinType.P03) << 4);
            data[0x206] += (byte)(GetValue_LargeSink(dict[PinType.P01]) << 5);
            data[0x206] += (byte)(GetValue_LargeSink(dict[PinType.P02]) << 6);
            data[0x206] += (byte)(GetValue_LargeSink(dict[PinType.P03]) << 7);

            data[0x207] = OptionCode_OutputType(dict[PinType.P00]);
            data[0x207] += 0x60;
            data[0x208] = OptionCode_OutputType(dict[PinType.P05]);
            data[0x208] += (byte)(OptionCode_OutputType2(dict[PinType.P05]) << 5);
            data[0x209] = OptionCode_OutputType(dict[PinType.P03]);
            data[0x209] += (byte)(OptionCode_OutputType2(dict[PinType.P03]) << 5);
            data[0x20A] = OptionCode_OutputType(dict[PinType.P02]);
            data[0x20A] += (byte)(OptionCode_OutputType2(dict[PinType.P02]) << 5);
            data[0x20A] += (byte)(OptionCode_MotorRecoverSignal(option) << 6);

            data[0x20B] = OptionCode_OutputType(dict[PinType.P01]);
            data[0x20B] += (byte)(OptionCode_OutputType2(dict[PinType.P01]) << 5);

            data[0x20C] = (byte)(option.TableRandom.Value == SwitchType.Disable ? 0x01 : 0x00);
            data[0x20C] += (byte)(GetValue_OPRDM(dict[PinType.P00]) << 1);
            data[0x20C] += (byte)(GetValue_OPRDM(dict[PinType.P05]) << 2);
            data[0x20C] += (byte)(GetValue_OPRU(dict[PinType.P00]) << 3);
            data[0x20C] += (byte)(GetValue_OPRU(dict[PinType.P05]) << 4);
            data[0x20C] += (byte)((option.OKY1Sentence.Value == OKYSentenceType.OKY2 ? 0x01 : 0x00) << 5);
            data[0x20C] += (byte)((option.POPInterrupt.Value == SwitchType.Disable ? 0x01 : 0x00) << 6);
            // Bit 7 uses the second POP interrupt setting only while the mode switch is on.
            data[0x20C] += (byte)(((option.ModeSwitch.Value == SwitchType.Enable ? option.POPInterrupt_2nd.Value : option.POPInterrupt.Value) == SwitchType.Disable ? 0x01 : 0x00) << 7);

            data[0x20D] = (byte)OptionCode_TriggerMode(dict[PinType.P00], false, option.ModeSwitch.Value == SwitchType.Enable);
            data[0x20E] = (byte)OptionCode_TriggerMode(dict[PinType.P05], false, option.ModeSwitch.Value == SwitchType.Enable);
            // P01 and P03 are marked as the mode-switch pin when chosen as its key, so their bytes
            // hold only primary trigger fields.
            data[0x20F] = (byte)OptionCode_TriggerMode(dict[PinType.P01], option.ModeSwitch.Value == SwitchType.Enable && option.ModeSwitch.Key.Value == PinType.P01, option.ModeSwitch.Value == SwitchType.Enable);
            data[0x210] = (byte)OptionCode_TriggerMode(dict[PinType.P02], false, option.ModeSwitch.Value == SwitchType.Enable);
            data[0x211] = (byte)OptionCode_TriggerMode(dict[PinType.P03], option.ModeSwitch.Value == SwitchType.Enable && option.ModeSwitch.Key.Value == PinType.P03, option.ModeSwitch.Value == SwitchType.Enable);

            // One-wire doubles the count because each OKY sentence has two start entries. Example:
            // a range Value of 9 with one-wire gives 0x80−20 = 0x6C. A disabled range writes 0x00
            // here, while the other three range bytes fall back to 0x7F.
            data[0x212] = dict[PinType.P00].Range.Enabled ? (byte)(0x80 - (dict[PinType.P00].Range.Value + 1) * (option.OneWire.Value == SwitchType.Enable ? 2 : 1)) : (byte)0x00;
            data[0x213] = dict[PinType.P00].Range_2nd.Enabled ? (byte)(0x80 - (dict[PinType.P00].Range_2nd.Value + 1) * (option.OneWire.Value == SwitchType.Enable ? 2 : 1)) : (byte)0x7F;
            data[0x214] = dict[PinType.P05].Range.Enabled ? (byte)(0x80 - (dict[PinType.P05].Range.Value + 1)) : (byte)0x7F;
            data[0x215] = dict[PinType.P05].Range_2nd.Enabled ? (byte)(0x80 - (dict[PinType.P05].Range_2nd.Value + 1)) : (byte)0x7F;
            data[0x216] = 0x00;
            // Picks between the two fixed values, which differ only in bit 5, according to whether
            // P00 or P05 uses the Trigger function.
            data[0x217] = (byte)(new[] { PinType.P00, PinType.P05 }.Any(item => dict[item].InputOption.TriggerFunction.Value == PinTriggerFunciton.Trigger) ? 0x6C : 0x4C);
            data[0x218] = (byte)GetValue_OP_CC(dict);
            data[0x218] += (byte)((option.VDD.Value == VoltageType.PQ03V6 ? 0x01 : 0x00) << 2);
            data[0x218] += (byte)((option.AntiNoise.Value == SwitchType.Enable ? 0x01 : 0x00) << 7);
            data[0x218] += 0x3A;
            data[0x219] = 0xE0;
            data[0x21A] = 0xC3;
            data[0x21A] += 0x18;
            // The Sink0 bits go into bits 0–4 in the order P00, P01, P02, P03, P05, with bits 5–7
            // always set.
            data[0x21B] = (byte)GetValue_Sink0(dict[PinType.P00]);
            data[0x21B] += (byte)(GetValue_Sink0(dict[PinType.P01]) << 1);
            data[0x21B] += (byte)(GetValue_Sink0(dict[PinType.P02]) << 2);
            data[0x21B] += (byte)(GetValue_Sink0(dict[PinType.P03]) << 3);
            data[0x21B] += (byte)(GetValue_Sink0(dict[PinType.P05]) << 4);
            data[0x21B] += 0xE0;
            data[0x21C] = 0xEF;

            data[0x21D] = (byte)(option.PWM.Value == PWMTypes.Secondary ? 0x05 : 0x0A);
            data[0x21D] += 0xD0;
            data[0x21E] = 0x00;
            data[0x21F] = 0xFE;
        }

        /// <summary>
        /// Lays out the whole step area: a reserve step filled with 0xFF, page 1's enabled tables,
        /// page 2's enabled tables, then the one-wire odd and end records. data.Count is passed as
        /// the offset, so every recorded address is absolute.
        /// </summary>
        protected override byte[] GenerateStep(QSpeechProject project)
        {
            var data = new List<byte>();
            data.AddRange(GenerateReserveStep(0xFF));
            foreach (var kvp in project.Sentences.Items)
            {
                if (kvp.Value.Enabled)
                {
                    foreach (var sentence in kvp.Value.SentenceCollection)
                    {
                        // A virtual mute is inserted only before the sentence whose Index matches
                        // the page's POP sentence, in its table, when motor recover and power-on
                        // play are both enabled.
                        var insertMute = IsInsertVirtualMute(project) && project.Sentences.POPSentence.SentenceType.Value == kvp.Key && sentence.Index == project.Sentences.POPSentence.Value;
                        data.AddRange(GenerateStep(sentence, data.Count, insertMute, IsOneWire(project, kvp.Key)));
                    }
                }
            }

            foreach (var kvp in project.Sentences_Page2.Items)
            {
                if (kvp.Value.Enabled)
                {
                    foreach (var sentence in kvp.Value.SentenceCollection)
                    {
                        var insertMute = IsInsertVirtualMute(project) && project.Sentences_Page2.POPSentence.SentenceType.Value == kvp.Key && sentence.Index == project.Sentences_Page2.POPSentence.Value;
                        data.AddRange(GenerateStep(sentence, data.Count, insertMute, IsOneWire(project, kvp.Key)));
                    }
                }
            }

            // Appended after all sentences so that the odd and end addresses fall after every
            // sentence's steps.
            AppendOneWireStep(project, data);

            // The padding to VOICE_ALIGNMENT matches the final alignment in CaculateStepSize, so
            // voice data begins exactly where GenerateVoiceData assumed.
            while (data.Count % VOICE_ALIGNMENT > 0)
            {
                data.Add(0x1F);
            }
            return data.ToArray();
        }

        protected void AppendOneWireStep(QSpeechProject project, List<byte> buffer)
        {
            if (project.Option is NY3Option option && option.OneWire?.Value == SwitchType.Enable)
            {
                // Records the address before appending, so it points at the odd record's first
                // byte; the 0x1F padding keeps the end record on a 0x10 boundary.
                OneWireOddStepAddress = ADDRESS_STEP_AND_VOICE_ROM + buffer.Count;
                buffer.AddRange(GenerateVirtualOneWireOddSection());
                while (buffer.Count % 0x10 > 0)
                {
                    buffer.Add(0x1F);
                }

                OneWireEndStepAddress = ADDRESS_STEP_AND_VOICE_ROM + buffer.Count;
                buffer.AddRange(GenerateVirtualOneWireEndSection());
                while (buffer.Count % 0x10 > 0)
                {
                    buffer.Add(0x1F);
                }
            }
        }

        protected override void GenerateStartTable(byte[] data, QSpeechProject project)
        {
            // Page 1 is written before page 2.
            GenerateStartTable_Page1(data, project);
            GenerateStartTable_Page2(data, project);
        }

        /// <summary>
        /// Splits a value into its low 5 bits and the remainder shifted down by 5, advancing
        /// address by two. Example: 0x123 is written as 0x03 then 0x09.
        /// </summary>
        protected override void SetScaleCode(byte[] data, ref int address, int value)
        {
            data[address++] = (byte)(value & 0x1F);
            data[address++] = (byte)((value >> 5));
        }

        protected override void GenerateScaleCode(byte[] data, QSpeechProject project)
        {
            var _5bitsCode = GetScale_5Bits(Quaneno.Core.ChipSeries.NY3DBOTP);
            var scaleRow = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(Quaneno.Core.ChipSeries.NY3DBOTP)[ScaleType.Tones_Phoneme].GetLength(1);
            // The tone table is split: its first maxIndex rows go at 768 when second-QIO outputs
            // are used (8 rows), otherwise at 544 (15 rows). With 16 values per row, 15 rows take
            // 480 bytes from 544 and 8 rows take 256 bytes from 768, both ending at 1024.
            var startPoint = IsSecondQIO(project) ? 768 : 544;
            var maxIndex = IsSecondQIO(project) ? 8 : 15;
            for (var i = 0; i < scaleRow * maxIndex; i++)
            {
                SetScaleCode(data, ref startPoint, _5bitsCode[i]);
            }
            // The remaining rows continue from 1024.
            startPoint = 1024;
            for (var i = scaleRow * maxIndex; i < _5bitsCode.Length; i++)
            {
                SetScaleCode(data, ref startPoint, _5bitsCode[i]);
            }
            // The Region1 table goes from 2048, two bytes per value, through the same
            // SetScaleCode.
            _5bitsCode = GetScale_6Bits(Quaneno.Core.ChipSeries.NY3DBOTP);
            startPoint = 2048;
            for (var i = 0; i < _5bitsCode.Length; i++)
            {
                SetScaleCode(data, ref startPoint, _5bitsCode[i]);
            }
        }

        /// <summary>
        /// Places each voice section after the predicted step area, recording its absolute Address
        /// and padding it with 0xFF to VOICE_ALIGNMENT. In one-wire mode the shared mute data is
        /// appended last and its address stored in OneWireVoiceAddress.
        /// </summary>
        protected override byte[] GenerateVoiceData(QSpeechProject project)
        {
            // The start address relies on CaculateStepSize matching the length GenerateStep later
            // produces.
            var address = ADDRESS_STEP_AND_VOICE_ROM + CaculateStepSize(project);
            var data = new List<byte>();
            foreach (var item in project.VoiceSection.Items)
            {
                item.Address = address + data.Count;
                data.AddRange(item.EncodeData_OTP);
                while (data.Count % VOICE_ALIGNMENT > 0)
                {
                    data.Add(0xFF);
                }
            }

            if (project.Option is NY3Option option && option.OneWire?.Value == SwitchType.Enable)
            {
                OneWireVoiceAddress = address + data.Count;
                data.AddRange(Properties.Resources.NY3D_Mute_Section_OtpData);
                while (data.Count % VOICE_ALIGNMENT > 0)
                {
                    data.Add(0xFF);
                }
            }
            return data.ToArray();
        }

        /// <summary>
        /// Flattens the tone table row by row, rotating each row so that column 0 moves to the end.
        /// Example: a row [a, b, c, d] becomes [b, c, d, a].
        /// </summary>
        public static int[] GetScale_5Bits(Quaneno.Core.ChipSeries series)
        {
            var lst = new List<int>();

            var dimensions = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(series)[ScaleType.Tones_Phoneme];

            for (var i = 0; i < dimensions.GetLength(0); i++)
            {
                var temp = new int[dimensions.GetLength(1)];
                for (var j = 0; j < temp.Length - 1; j++)
                {
                    temp[j] = dimensions[i, j + 1];
                }
                temp[temp.Length - 1] = dimensions[i, 0];
                lst.AddRange(temp);
            }

            return lst.ToArray();
        }

        /// <summary>
        /// Splits each Region1 row into its first 16 values and the next 15. All first halves are
        /// grouped at the front in row order, and the second halves follow, each padded with a 0.
        /// Example with two rows: A0(16), A1(16), B0(15), 0, B1(15), 0. Each row needs at least 31
        /// columns.
        /// </summary>
        public static int[] GetScale_6Bits(Quaneno.Core.ChipSeries series)
        {
            var lst = new List<int>();

            var dimensions = VoiceEncodeManager.GetScale<Dictionary<ScaleType, ushort[,]>>(series)[ScaleType.Region1];

            for (var i = 0; i < dimensions.GetLength(0); i++)
            {
                var temp = new int[16];
                for (var j = 0; j < temp.Length; j++)
                {
                    temp[j] = dimensions[i, j];
                }
                // Inserting at i×16 puts this row's first half right after the earlier rows' first
                // halves, ahead of all second halves appended so far.
                lst.InsertRange(i * temp.Length, temp);

                temp = new int[15];
                for (var j = 0; j < temp.Length; j++)
                {
                    temp[j] = dimensions[i, j + 16];
                }
                lst.AddRange(temp);
                lst.Add(0x00);
            }

            return lst.ToArray();
        }

        /// <summary>
        /// A section without OTP data takes no space; otherwise its length is rounded with
        /// VOICE_ALIGNMENT before SizeAlignment.
        /// </summary>
        public override int CaculateVoiceSize(ICBody body, NY3Section section, bool sizeAlignment = true)
        {
            if (section.EncodeData_OTP == null)
            {
                return 0;
            }

            return SizeAlignment(DataAlignment(section.EncodeData_OTP.Length, VOICE_ALIGNMENT), sizeAlignment);
        }

        /// <summary>
        /// Sums the aligned voice data, adds the one-wire mute data when enabled, and counts only
        /// the part of the step area beyond RESERVE_ROM_SIZE. Example: steps 256 bytes larger than
        /// RESERVE_ROM_SIZE add 256 bytes.
        /// </summary>
        public override int CaculateTotalROMSize(QSpeechProject project, bool sizeAlignment = true)
        {
            var option = (NY3Option)project.Option;
            var voiceSize = project.VoiceSection.Items.Sum(section =>
                                section.EncodeData_OTP == null ? 0 :
                                    DataAlignment(section.EncodeData_OTP.Length, VOICE_ALIGNMENT));
            if (option.OneWire.Value == SwitchType.Enable)
            {
                voiceSize += DataAlignment(Properties.Resources.NY3D_Mute_Section_OtpData.Length,
                    VOICE_ALIGNMENT);
            }

            var stepSize = CaculateStepSize(project);
            if (stepSize > RESERVE_ROM_SIZE)
            {
                voiceSize += stepSize - RESERVE_ROM_SIZE;
            }
            return SizeAlignment(voiceSize, sizeAlignment);
        }

        /// <summary>
        /// Converts a byte count to 5-bit units, rounding up, unless sizeAlignment is false.
        /// Example: 3 bytes are 24 bits, rounded to 25, giving 5; 5 bytes are 40 bits, giving 8.
        /// </summary>
        protected int SizeAlignment(int length, bool sizeAlignment)
        {
            if (!sizeAlignment)
            {
                return length;
            }
            var bit_length = length * 8;
            bit_length += (bit_length % 5 != 0 ? 5 - (bit_length % 5) : 0);
            return bit_length / 5;
        }
    }
}
