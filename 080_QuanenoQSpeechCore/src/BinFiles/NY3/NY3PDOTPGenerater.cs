/*
 * Builds the option bytes, the step area and both start-table pages of a binary image for a
 * project by overriding hooks of NY3DBOTPGenerater. The one-wire setting (an NY3Option whose
 * OneWire is Low) runs through most of it. IsOneWire decides it per step table. CaculateStepSize
 * and GenerateStep add two extra steps for it, and the page-one start table gives each sentence
 * two slots, the first holding OneWireOddStepAddress. GenerateOption packs option and pin settings
 * into bytes 512 to 543, and IsSecondQIO scans every step to set one of those bits.
 * CaculateStepSize follows the same order GenerateStep writes: reserve step, enabled tables'
 * sentences, one-wire steps, then padding to VOICE_ALIGNMENT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    internal class NY3PDOTPGenerater : NY3DBOTPGenerater
    {
        /// <summary>
        /// Delegates to the private overload over project.Sentences; GenerateOption clears bit 6 of
        /// byte 515 when it returns true.
        /// </summary>
        protected override bool IsSecondQIO(QSpeechProject project)
        {
            return IsSecondQIO(project.Sentences);
        }

        /// <summary>
        /// True only for an NY3Option whose OneWire is Low; a null OneWire or another option type
        /// gives false. In that mode every table except OKY_2 counts as one-wire, and OKY_2 counts
        /// only when the one-wire key pin is IO3. Example: OneWire Low with key IO1 gives true for
        /// IO1 and false for OKY_2.
        /// </summary>
        protected override bool IsOneWire(QSpeechProject project, StepTableType stepTableType)
        {
            if (project.Option is NY3Option nyOption && nyOption.OneWire?.Value == SwitchType.Low)
            {
                return stepTableType != StepTableType.OKY_2 || nyOption.OneWire.Key.Value == PinType.IO3;
            }

            return false;
        }

        /// <summary>
        /// Starts at 5 and adds a pin's weight when its output signal is none of the listed types:
        /// IO8 adds 2 unless it is QIO2 or QIO5, and IO3 adds 8 unless it is QIO7. Example: IO8 =
        /// QIO5 and IO3 = None give 5 + 8 = 13; with neither matched the result is 15, so only 5,
        /// 7, 13 and 15 occur.
        /// </summary>
        protected override int GetStepOutput_QIO(NY3Step step)
        {
            int v = 5;

            List<Tuple<PinType, StepOutputSignalType[], byte>> check = new List<Tuple<PinType, StepOutputSignalType[], byte>>
            {
                Tuple.Create(PinType.IO8, new []{StepOutputSignalType.QIO2, StepOutputSignalType.QIO5}, (byte)2),
                Tuple.Create(PinType.IO3, new []{StepOutputSignalType.QIO7}, (byte)8)
            };

            foreach (Tuple<PinType, StepOutputSignalType[], byte> item in check)
            {
                if (item.Item2.All(type => type != step.OutputSignal[item.Item1].Value))
                {
                    v += item.Item3;
                }
            }

            return v;
        }

        /// <summary>
        /// Works the opposite way to GetStepOutput_QIO: a pin's weight is added when its signal is
        /// None or is in its list. IO3 and IO1 have empty lists, so they add 8 and 16 only for
        /// None, while IO8 adds 2 for None or QIO5. Example: all three None gives 5 + 2 + 8 + 16 =
        /// 31; IO8 = QIO5, IO3 set to another signal and IO1 None give 23.
        /// </summary>
        protected override int GetStepOutput_IO(NY3Step step)
        {
            int v = 5;

            List<Tuple<PinType, StepOutputSignalType[], byte>> check = new List<Tuple<PinType, StepOutputSignalType[], byte>>
            {
                Tuple.Create(PinType.IO8, new []{StepOutputSignalType.QIO5}, (byte)2),
                Tuple.Create(PinType.IO3, Array.Empty<StepOutputSignalType>(), (byte)8),
                Tuple.Create(PinType.IO1, Array.Empty<StepOutputSignalType>(), (byte)16)
            };

            foreach (Tuple<PinType, StepOutputSignalType[], byte> item in check)
            {
                if (step.OutputSignal[item.Item1].Value == StepOutputSignalType.None || item.Item2.Any(type => type == step.OutputSignal[item.Item1].Value))
                {
                    v += item.Item3;
                }
            }

            return v;
        }

        /// <summary>
        /// Walks the steps of every table, enabled or not, and returns true at the first step whose
        /// IO8 signal is QIO5; with no steps it returns false.
        /// </summary>
        private bool IsSecondQIO(Option_Sentence sentences)
        {
            foreach (NY3Step step in sentences.Items.SelectMany(kvp => kvp.Value))
            {
                Dictionary<PinType, StepOutputSignalType> check = new Dictionary<PinType, StepOutputSignalType>
                {
                    {PinType.IO8, StepOutputSignalType.QIO5}
                };

                foreach (KeyValuePair<PinType, StepOutputSignalType> item in check)
                {
                    if (step.OutputSignal[item.Key].Value == item.Value)
                    {
                        return true;
                    } 
                }
            }

            return false;
        }

        /// <summary>
        /// Writes bytes 512 to 543 of data, so data must hold at least 544 bytes. The cast requires
        /// project.Option to be an NY3Option, and pins must contain IO1, IO3 and IO8, or the
        /// dictionary lookups throw. Each byte starts from a fixed base, and flags are added at
        /// their bit positions, so a value only lands correctly while it fits its field. Example
        /// for byte 512: PWM Const and LVR High give 6 + 1 + (3 &lt;&lt; 3) = 31.
        /// </summary>
        protected override void GenerateOption(byte[] data, QSpeechProject project)
        {
            NY3Option option = (NY3Option)project.Option;
            Dictionary<PinType, NY3Pin> pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            data[512] = 6;
            data[512] += (byte)(option.PWM.Value == PWMTypes.Const ? 1 : 0);
            data[512] += (byte)((option.LVR.Value == SwitchType.High ? 3 : 0) << 3);
            data[513] = 7;
            data[513] += (byte)(GetValue_AL(option) << 5);
            data[514] = 0;
            data[514] += (byte)GetValue_OPOK2VC_OPIO3VC(option);
            data[514] += (byte)(GetValue_OP_TOG(option) << 2);
            data[514] += (byte)((option.PowerOnLoop.Value == SwitchType.Low ? 1 : 0) << 3);
            data[514] += (byte)((option.PowerOnPlay.Value == SwitchType.Low ? 1 : 0) << 4);
            data[514] += (byte)((option.KeyPriority.Value == KeyPriorityType.LongSignal ? 1 : 0) << 5);
            data[514] += (byte)((option.MotorRecover.Value == SwitchType.High ? 1 : 0) << 6);
            data[514] += (byte)((option.PauseResume.Value == SwitchType.High ? 1 : 0) << 7);
            // Byte 515 holds the IO1 input type in its low bits, OPCMB at bit 3, and feedback bits
            // 4 and 5, each cleared when the feedback is P17 or P2. Bit 6 is the inverted
            // second-QIO flag and bit 7 is the large-sink value.
            data[515] = OptionCode_InputType(pins[PinType.IO1], true);
            data[515] += (byte)(GetValue_OPCMB(pins[PinType.IO1]) << 3);
            data[515] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.P17 ? 0 : 1) << 4);
            data[515] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.P2 ? 0 : 1) << 5);
            data[515] += (byte)((IsSecondQIO(project) ? 0 : 1) << 6);
            data[515] += (byte)(GetValue_LargeSink(pins[PinType.IO1]) << 7);
            // The second argument is false only when MotorRecover is not High and its input pin is
            // IO3.
            data[516] = OptionCode_InputType(pins[PinType.IO3], option.MotorRecover.Value == SwitchType.High || option.MotorRecover.InputPin.Value != PinType.IO3);
            data[516] += (byte)(GetValue_OPCMB(pins[PinType.IO3]) << 3);
            data[516] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.P27 ? 0 : 1) << 4);
            data[516] += (byte)(GetValue_OPRCV(option, PinType.IO3) << 5);
            data[516] += (byte)(GetValue_LargeSink(pins[PinType.IO3]) << 6);
            // Bit 7 is cleared in one-wire mode; bytes 517 and 527 also switch their base value on
            // the same setting.
            data[516] += (byte)((option.OneWire.Value == SwitchType.Low ? 0 : 1) << 7);
            data[517] = (byte)(option.OneWire.Value == SwitchType.Low ? 15 : 11);
            // IO8's input type starts at bit 4 here, above the base held in the low four bits.
            data[517] += (byte)(OptionCode_InputType(pins[PinType.IO8], true) << 4);
            data[517] += (byte)(GetValue_OPCMB(pins[PinType.IO8]) << 7);
            data[518] = 11;
            data[518] += (byte)(GetValue_LargeSink(pins[PinType.IO8]) << 6);
            data[519] = OptionCode_OutputType(pins[PinType.IO1]);
            data[519] += (byte)((option.InternalFeedback.Value == InternalFeedbackType.P26 ? 0 : 1) << 5);
            data[519] += 64;
            data[520] = OptionCode_OutputType(pins[PinType.IO3]);
            data[520] += (byte)(OptionCode_OutputType2(pins[PinType.IO3]) << 5);
            data[521] = 4;
            data[522] = OptionCode_OutputType(pins[PinType.IO8]);
            data[522] += (byte)(OptionCode_OutputType2(pins[PinType.IO8]) << 5);
            data[522] += (byte)(OptionCode_MotorRecoverSignal(option) << 6);
            data[523] = 4;
            data[524] = (byte)(option.TableRandom.Value == SwitchType.High ? 1 : 0);
            data[524] += (byte)(GetValue_OPRDM(pins[PinType.IO1]) << 1);
            data[524] += (byte)(GetValue_OPRDM(pins[PinType.IO3]) << 2);
            data[524] += (byte)(GetValue_OPRU(pins[PinType.IO1]) << 3);
            data[524] += (byte)(GetValue_OPRU(pins[PinType.IO3]) << 4);
            data[524] += (byte)((option.OKY1Sentence.Value == OKYSentenceType.Enabled ? 1 : 0) << 5);
            data[524] += (byte)((option.POPInterrupt.Value == SwitchType.High ? 1 : 0) << 6);
            data[524] += (byte)((option.POPInterrupt.Value == SwitchType.High ? 1 : 0) << 7);
            data[525] = (byte)OptionCode_TriggerMode(pins[PinType.IO1], false, false);
            data[526] = (byte)OptionCode_TriggerMode(pins[PinType.IO3], false, false);
            data[527] = (byte)(option.OneWire.Value == SwitchType.Low ? 153 : 17);
            data[528] = (byte)OptionCode_TriggerMode(pins[PinType.IO8], false, false);
            data[529] = 17;
            data[530] = 0;

            // When IO1's range is enabled the byte is 128 minus the range count (Range.Value + 1),
            // doubled in one-wire mode; otherwise it stays 0. Example: Range.Value 9 gives 108 in
            // one-wire mode and 118 otherwise.
            if (pins[PinType.IO1].Range.Enabled)
            {
                data[530] = (byte)(128 - ((pins[PinType.IO1].Range.Value + 1) * (option.OneWire.Value == SwitchType.Low ? 2 : 1)));
            }

            data[531] = 127;
            data[532] = 127;

            // IO3 uses the same formula, but it doubles only when one-wire is on with key IO3;
            // when the range is disabled the byte keeps 127.
            if (pins[PinType.IO3].Range.Enabled)
            {
                data[532] = (byte)(128 - ((pins[PinType.IO3].Range.Value + 1) * (option.OneWire.Value == SwitchType.Low && option.OneWire.Key.Value == PinType.IO3 ? 2 : 1)));
            }

            data[533] = 127;
            data[534] = 0;
            // 108 when either IO1 or IO3 has a Normal trigger function, otherwise 76.
            data[535] = (byte)(new[] { PinType.IO1, PinType.IO3 }.Any(item => pins[item].InputOption.TriggerFunction.Value == PinTriggerFunciton.Normal) ? 108 : 76);
            // Byte 536 holds OP_CC in its low bits, a V6 supply flag at bit 2 and an AntiNoise-Low
            // flag at bit 7, plus the constant 58.
            data[536] = (byte)GetValue_OP_CC(pins);
            data[536] += (byte)((option.VDD.Value == VoltageType.V6 ? 1 : 0) << 2);
            data[536] += (byte)((option.AntiNoise.Value == SwitchType.Low ? 1 : 0) << 7);
            data[536] += 58;
            data[537] = 224;
            data[538] = 195;
            data[538] += 24;
            data[539] = 10;
            data[539] += (byte)GetValue_Sink0(pins[PinType.IO1]);
            data[539] += (byte)(GetValue_Sink0(pins[PinType.IO8]) << 2);
            data[539] += (byte)(GetValue_Sink0(pins[PinType.IO3]) << 4);
            data[539] += 224;
            data[540] = 239;
            data[541] = (byte)(option.PWM.Value == PWMTypes.Const ? 5 : 10);
            data[541] += 208;
            data[542] = 0;
            data[543] = 254;
        }

        /// <summary>
        /// Starts with one STEP_LENGTH aligned to 16 for the reserve step. It then adds each
        /// enabled table's sentence sizes, with virtual mute requested only for the table holding
        /// the POP sentence, and aligns the total to VOICE_ALIGNMENT, matching the padded length
        /// GenerateStep returns.
        /// </summary>
        protected override int CaculateStepSize(QSpeechProject project)
        {
            int shift = STEP_LENGTH;
            shift = DataAlignment(shift, 16);
            shift += project.Sentences.Items
                .Where(kvp => kvp.Value.Enabled)
                .Sum(kvp => CaculateStepSize(kvp.Value.SentenceCollection, IsInsertVirtualMute(project) && project.Sentences.POPSentence.SentenceType.Value == kvp.Key, project.Sentences.POPSentence.Value, IsOneWire(project, kvp.Key)));

            if (project.Option is NY3Option nyOption && nyOption.OneWire?.Value == SwitchType.Low)
            {
                // One-wire mode reserves room for two extra steps, each aligned to 16, to match
                // the steps AppendOneWireStep adds in GenerateStep.
                for (int i = 0; i < 2; i++)
                {
                    shift += STEP_LENGTH;
                    shift = DataAlignment(shift, 16);
                }
            }

            shift = DataAlignment(shift, VOICE_ALIGNMENT);
            return shift;
        }

        /// <summary>
        /// Emits a reserve step and then every sentence of each enabled table in dictionary order.
        /// One-wire steps come next, and the output is padded to VOICE_ALIGNMENT with the value
        /// 0b11111 (31).
        /// </summary>
        protected override byte[] GenerateStep(QSpeechProject project)
        {
            List<byte> result = new List<byte>();
            
            result.AddRange(GenerateReserveStep(0b11111111));

            foreach (KeyValuePair<StepTableType, NY3StepTable> kvp in project.Sentences.Items)
            {
                if (kvp.Value.Enabled)
                {
                    foreach (NY3Sentence sentence in kvp.Value.SentenceCollection)
                    {
                        // Mute insertion applies only to the single sentence whose table and index
                        // match the POP sentence.
                        bool muteCheck = IsInsertVirtualMute(project) && project.Sentences.POPSentence.SentenceType.Value == kvp.Key && sentence.Index == project.Sentences.POPSentence.Value;
                        // result.Count is read before the sentence's bytes are added, so each
                        // sentence receives its own starting offset within the step area.
                        result.AddRange(GenerateStep(sentence, result.Count, muteCheck, IsOneWire(project, kvp.Key)));
                    }
                }
            }

            AppendOneWireStep(project, result);

            while (result.Count % VOICE_ALIGNMENT > 0)
            {
                result.Add(0b11111);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Lays out page one as slots of START_TABLE_LENGTH bytes. IO1 entries come first, OKY2
        /// entries follow from ADDRESS_SENTENCE_TABLE_OKY2, and then single slots at IO1, IO2,
        /// offset 252 and POP. shift and shift_OKY2 track how far the two sentence lists reached.
        /// Each later slot is written only when neither list has run past it.
        /// </summary>
        protected override void GenerateStartTable_Page1(byte[] data, QSpeechProject project)
        {
            Dictionary<PinType, NY3Pin> pins = OptionFactory.GetPins<NY3Pin>(project.Pins);

            bool isOneWire = false;

            if (project.Option is NY3Option nyOption && nyOption.OneWire?.Value == SwitchType.Low)
            {
                isOneWire = true;
            }

            int shift = 0;

            FillStartTable(data, 0, ADDRESS_SENTENCE_TABLE_OKY2, ADDRESS_STEP_AND_VOICE_ROM);

            if (pins[PinType.IO1].Range.Enabled)
            {
                for (int i = 0; i < project.Sentences.Items[StepTableType.IO1].SentenceCollection.Count; i++)
                {
                    // Only sentences 0 to Range.Value inclusive get entries. Example: Range.Value
                    // 2 with five sentences gives three entries, or six slots in one-wire mode.
                    if (i > pins[PinType.IO1].Range.Value)
                    {
                        break;
                    }

                    if (isOneWire)
                    {
                        GenerateStartTable(data, i * 2 * START_TABLE_LENGTH, OneWireOddStepAddress);
                        shift += START_TABLE_LENGTH;
                    }

                    // Without one-wire, sentence i uses slot i; with one-wire it uses slot 2i + 1,
                    // and the preceding slot 2i holds OneWireOddStepAddress. Example: i = 3 writes
                    // slot 7 after slot 6.
                    GenerateStartTable(data, ((i * (isOneWire ? 2 : 1)) + (isOneWire ? 1 : 0)) * START_TABLE_LENGTH, GetStartTableAddress(project.Sentences, StepTableType.IO1, i));
                    shift += START_TABLE_LENGTH;
                }

                // When the IO1 entries spill into the OKY2 area, the rest of that area is filled
                // with ushort.MaxValue. shift then jumps to ADDRESS_SENTENCE_TABLE_IO1, which
                // skips the OKY2 block but still lets the IO1 slot be written.
                if (shift > ADDRESS_SENTENCE_TABLE_OKY2 && shift < ADDRESS_SENTENCE_TABLE_IO1)
                {
                    FillStartTable(data, shift, ADDRESS_SENTENCE_TABLE_IO1, ushort.MaxValue);
                    shift = ADDRESS_SENTENCE_TABLE_IO1;
                }
            }

            // Matches IsOneWire for OKY_2: one-wire is on and its key pin is IO3.
            bool isOneWire_OKY2 =
                project.Option is NY3Option nyOption1 
                && nyOption1.OneWire?.Value == SwitchType.Low
                && (project.Option as NY3Option != null
                && nyOption1.OneWire?.Key?.Value == PinType.IO3);

            int shift_OKY2 = ADDRESS_SENTENCE_TABLE_OKY2;

            // The OKY2 area is written only when the IO1 entries stayed within their area. It is
            // first filled with ushort.MaxValue and, when IO3's range is enabled, refilled with
            // ADDRESS_STEP_AND_VOICE_ROM before IO3's sentences are placed with the same two-slot
            // scheme.
            if (shift <= ADDRESS_SENTENCE_TABLE_OKY2)
            {
                FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2, ADDRESS_SENTENCE_TABLE_IO1, ushort.MaxValue);

                if (pins[PinType.IO3].Range.Enabled)
                {
                    FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2, ADDRESS_SENTENCE_TABLE_IO1, ADDRESS_STEP_AND_VOICE_ROM);

                    for (int i = 0; i < project.Sentences.Items[StepTableType.OKY_2].SentenceCollection.Count; i++)
                    {
                        if (i > pins[PinType.IO3].Range.Value)
                        {
                            break;
                        }

                        if (isOneWire_OKY2)
                        {
                            GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2 + (i * 2 * START_TABLE_LENGTH), OneWireOddStepAddress);
                            shift_OKY2 += START_TABLE_LENGTH;
                        }

                        GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2 + ((i * (isOneWire_OKY2 ? 2 : 1)) + (isOneWire_OKY2 ? 1 : 0)) * START_TABLE_LENGTH, GetStartTableAddress(project.Sentences, StepTableType.OKY_2, i));
                        shift_OKY2 += START_TABLE_LENGTH;
                    }
                }
            }

            // @case selects which sentence fills the remaining slots through
            // GetStartTableUnusedValue. It advances after each such slot and wraps to 0 once it
            // passes maxCase. Example: with maxCase 1 and no IO8 range, the IO1, IO2 and 252 slots
            // use cases 0, 1 and 0.
            int @case = 0;
            int maxCase = pins[PinType.IO3].Range.Enabled ? pins[PinType.IO3].Range.Value : pins[PinType.IO1].Range.Value;

            if (shift <= ADDRESS_SENTENCE_TABLE_IO1 && shift_OKY2 <= ADDRESS_SENTENCE_TABLE_IO1)
            {
                int caseValue = ADDRESS_STEP_AND_VOICE_ROM;

                if (project.Option is NY3Option nyOption2 && nyOption2.OneWire?.Value == SwitchType.Low)
                {
                    // In one-wire mode the IO1 slot takes OneWireEndStepAddress and leaves @case
                    // unchanged.
                    caseValue = OneWireEndStepAddress;
                }
                else
                {
                    caseValue = GetStartTableUnusedValue(project.Sentences, pins[PinType.IO3].Range.Enabled, @case);

                    if (IsOneWire(project, pins[PinType.IO3].Range.Enabled ? StepTableType.OKY_2 : StepTableType.IO1))
                    {
                        // Adding 0b00010000 (16) is applied to every table-derived value whose
                        // table IsOneWire reports as one-wire.
                        caseValue += 0b00010000;
                    }

                    @case++;
                }

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO1, caseValue);
            }

            if (shift <= ADDRESS_SENTENCE_TABLE_IO2 && shift_OKY2 <= ADDRESS_SENTENCE_TABLE_IO2)
            {
                int caseValue = ADDRESS_STEP_AND_VOICE_ROM;

                // An enabled IO8 range points the IO2 slot at a chosen sentence of its selected
                // table; otherwise the slot takes the next case.
                if (pins[PinType.IO8].Range.Enabled)
                {
                    caseValue = GetStartTableAddress(project.Sentences, pins[PinType.IO8].Range.SentenceType.Value, pins[PinType.IO8].Range.Value);

                    if (IsOneWire(project, pins[PinType.IO8].Range.SentenceType.Value))
                    {
                        caseValue += 0b00010000;
                    }
                }
                else
                {
                    if (@case > maxCase)
                    {
                        @case = 0;
                    }

                    caseValue = GetStartTableUnusedValue(project.Sentences, pins[PinType.IO3].Range.Enabled, @case);

                    if (IsOneWire(project, pins[PinType.IO3].Range.Enabled ? StepTableType.OKY_2 : StepTableType.IO1))
                    {
                        caseValue += 0b00010000;
                    }

                    @case++;
                }

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO2, caseValue);
            }

            if (shift <= 252 && shift_OKY2 <= 252)
            {
                int caseValue = ADDRESS_STEP_AND_VOICE_ROM;

                if (@case > maxCase)
                {
                    @case = 0;
                }

                caseValue = GetStartTableUnusedValue(project.Sentences, pins[PinType.IO3].Range.Enabled, @case);

                if (IsOneWire(project, pins[PinType.IO3].Range.Enabled ? StepTableType.OKY_2 : StepTableType.IO1))
                {
                    caseValue += 0b00010000;
                }

                @case++;

                GenerateStartTable(data, 252, caseValue);
            }

            // The POP slot gets the POP sentence's address when it is enabled, else
            // ADDRESS_STEP_AND_VOICE_ROM.
            if (shift <= ADDRESS_SENTENCE_TABLE_POP && shift_OKY2 <= ADDRESS_SENTENCE_TABLE_POP)
            {
                int caseValue = ADDRESS_STEP_AND_VOICE_ROM;

                if (project.Sentences.POPSentence.Enabled)
                {
                    caseValue = caseValue = GetStartTableAddress(project.Sentences, project.Sentences.POPSentence.SentenceType.Value, project.Sentences.POPSentence.Value);

                    if (IsOneWire(project, project.Sentences.POPSentence.SentenceType.Value))
                    {
                        caseValue += 0b00010000;
                    }
                }

                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_POP, caseValue);
            }
        }

        /// <summary>
        /// Fills every page-two area and slot with ushort.MaxValue. shift and shift_OKY2 stay at
        /// their starting addresses, so each guard compares only the address constants themselves.
        /// </summary>
        protected override void GenerateStartTable_Page2(byte[] data, QSpeechProject project)
        {
            int shift = ADDRESS_SENTENCE_TABLE_OKY1_PAGE2;
            FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY1_PAGE2, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, ushort.MaxValue);

            int shift_OKY2 = ADDRESS_SENTENCE_TABLE_OKY2_PAGE2;

            if (shift <= ADDRESS_SENTENCE_TABLE_OKY2_PAGE2)
            {
                FillStartTable(data, ADDRESS_SENTENCE_TABLE_OKY2_PAGE2, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, ushort.MaxValue);
            }

            if (shift <= ADDRESS_SENTENCE_TABLE_IO1_PAGE2 && shift_OKY2 <= ADDRESS_SENTENCE_TABLE_IO1_PAGE2)
            {
                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO1_PAGE2, ushort.MaxValue);
            }

            if (shift <= ADDRESS_SENTENCE_TABLE_IO2_PAGE2 && shift_OKY2 <= ADDRESS_SENTENCE_TABLE_IO2_PAGE2)
            {
                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO2_PAGE2, ushort.MaxValue);
            }

            if (shift <= ADDRESS_SENTENCE_TABLE_IO3_PAGE2 && shift_OKY2 <= ADDRESS_SENTENCE_TABLE_IO3_PAGE2)
            {
                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_IO3_PAGE2, ushort.MaxValue);
            }

            if (shift <= ADDRESS_SENTENCE_TABLE_POP_PAGE2 && shift_OKY2 <= ADDRESS_SENTENCE_TABLE_POP_PAGE2)
            {
                GenerateStartTable(data, ADDRESS_SENTENCE_TABLE_POP_PAGE2, ushort.MaxValue);
            }
        }
    }
}
