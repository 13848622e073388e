/*
 * Lays out a binary image for a project: a block of 16-byte step records, two-byte sentence start
 * entries in tables between 0x200 and 0x2FF, and packed option bytes from 0x100 up.
 * GenerateStep(QToneProject) walks the enabled sentence tables of both pages in order, numbering
 * each step with BinIndex and Address and encoding it through GenerateStep(NY2Step).
 * GenerateStartTable then writes each chosen sentence as its first step's BinIndex plus 80, so it
 * reads the numbering left by step generation and has to run after it for the entries to match
 * this layout. The mode switch option decides whether page-2 tables and fixed slots are written,
 * and the matrix combination option selects which matrix slots are filled. GenerateOption turns
 * option, pin, tone patch and envelope settings into bit fields, many of them inverted flags that
 * are set when a feature is off or keyed to another pin.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Supplies this layout through four overrides of NY2AAOTPGenerater members, and uses
    /// ADDRESS_VOICE_AND_STEP, GetSectionType and the GetStep helpers that it inherits.
    /// </summary>
    internal class NY2CAOTPGenerater : NY2AAOTPGenerater
    {
        /// <summary>
        /// Page-1 OKY1 start table. Entries are two bytes, so the 0x40 bytes up to 0x240 hold slots
        /// 0 to 31; without mode switch this table runs on into 0x240 to 0x27F, and its fixed slots
        /// 58 to 63 sit there.
        /// </summary>
        private const int ADDRESS_SENTENCE_OKY1_TABLE = 0x0200;
        /// <summary>
        /// Page-1 OKY2 start table, 0x80 bytes after OKY1. Matrix entries are written into it at
        /// slots 0x12 to 0x1B with mode switch, or at 0x32 to 0x3B without.
        /// </summary>
        private const int ADDRESS_SENTENCE_OKY2_TABLE = 0x0280;
        /// <summary>
        /// Page-2 OKY1 table, used only with mode switch. It begins at slot 32 of the page-1 table,
        /// so 0x240 plus 26 times 2 equals 0x200 plus 58 times 2, which is how the page-2 fixed
        /// slots are addressed below.
        /// </summary>
        private const int ADDRESS_SENTENCE_OKY1_TABLE_2ND = 0x0240;
        /// <summary>
        /// Page-2 OKY2 table, 0x40 bytes after page-1 OKY2. Page-2 matrix slots 0x12 to 0x1B here
        /// land on the same bytes, 0x2E4 to 0x2F7, as page-1 matrix slots 0x32 to 0x3B do without
        /// mode switch.
        /// </summary>
        private const int ADDRESS_SENTENCE_OKY2_TABLE_2ND = 0x02C0;

        /// <summary>
        /// Builds the step block. Each record is 16 bytes, so the step with BinIndex n gets Address
        /// ADDRESS_VOICE_AND_STEP plus 16n, and the block ends padded to a multiple of 32 bytes.
        /// </summary>
        protected override byte[] GenerateStep(QToneProject project)
        {
            List<byte> stepList = new List<byte>();
            int index = 0;
            // Flattens the page-1 then page-2 table entries, keeps the tables whose Enabled is
            // true, and yields every step of every sentence in the order the dictionaries and
            // collections enumerate them. Steps of disabled tables are not visited, so their
            // BinIndex and Address keep whatever they held before.
            foreach (NY2Step step in new[] { project.Sentences.Items, project.Sentences_Page2.Items }.SelectMany(sentences => sentences).Where(e => e.Value.Enabled).SelectMany(e => { return e.Value.SentenceCollection; }).SelectMany(steps => steps))
            {
                // The numbering runs across both pages without restarting, so the first page-2
                // step continues from the last page-1 number; the start tables write these
                // numbers.
                step.BinIndex = index;
                // Address is taken before this record is appended, so it is the offset of the
                // step's own record.
                step.Address = ADDRESS_VOICE_AND_STEP + stepList.Count;
                stepList.AddRange(this.GenerateStep(step));
                index++;
            }
            // Pads with 0xFF to a 32-byte boundary. Three steps give 48 bytes, so 16 bytes of 0xFF
            // are added to reach 64; an even count needs none, and no steps at all give an empty
            // array.
            while (stepList.Count % 32 > 0)
            {
                stepList.Add(0xFF);
            }
            return stepList.ToArray();
        }

        /// <summary>
        /// The order of writes matters: each table loop runs first, and the fixed jump, pin and POP
        /// slots are written after it, so they replace whatever the loop put in the same slot;
        /// matrix entries go last. Sentences that cannot be found are skipped, leaving the bytes
        /// already in data.
        /// </summary>
        protected override void GenerateStartTable(byte[] data, QToneProject project)
        {
            NY2Option option = project.Option as NY2Option;
            // This is false when the option is not an NY2Option or mode switch is not On; then
            // only the page-1 tables and their fixed slots are written, and with a non-NY2Option
            // option the matrix step is skipped too.
            bool isModeSwitch = option != null && option.ModeSwitch.Value == SwitchType.On;

            // page 1 sentence tables.
            GenerateSentenceTable(data, ADDRESS_SENTENCE_OKY1_TABLE, project.Sentences.Items[StepTableType.OKY1], project.Pins[PinType.A].Range.Value);
            // The last slot index comes from pin A's range for OKY1 and pin F's range for OKY2: a
            // range of 2 writes slots 0 to 2 only, and -1 writes none.
            GenerateSentenceTable(data, ADDRESS_SENTENCE_OKY2_TABLE, project.Sentences.Items[StepTableType.OKY2], project.Pins[PinType.F].Range.Value);

            if (project.Sentences.JumpSentence.Enabled)
            {
                // The jump sentence goes in slot 26 (byte 0x234) with mode switch, or slot 58
                // (byte 0x274) without; both are six slots before the end of the half that page
                // uses.
                WriteSentenceAddress(data, ADDRESS_SENTENCE_OKY1_TABLE + (isModeSwitch ? 26 : 58) * 2, GetSentence(project.Sentences.Items, project.Sentences.JumpSentence.SentenceType.Value, project.Sentences.JumpSentence.Value));
            }

            // B, C, D and E take four consecutive slots, 27..30 or 59..62, in that
            // fixed order.
            int address = ADDRESS_SENTENCE_OKY1_TABLE + (isModeSwitch ? 27 : 59) * 2;
            foreach (PinType pinType in new PinType[] { PinType.B, PinType.C, PinType.D, PinType.E })
            {
                // A pin that is missing or whose range is disabled leaves its slot untouched, but
                // address still moves on, so each pin keeps its own slot: B at 0x236 or 0x276
                // through E at 0x23C or 0x27C.
                if (project.Pins.ContainsKey(pinType) && project.Pins[pinType].Range.Enabled)
                {
                    WriteSentenceAddress(data, address, GetSentence(project.Sentences.Items, project.Pins[pinType].Range.SentenceType.Value, project.Pins[pinType].Range.Value));
                }
                address += 2;
            }

            if (project.Sentences.POPSentence.Enabled)
            {
                // The POP sentence takes slot 31 or 63, the last entry of its half, at 0x23E or
                // 0x27E.
                WriteSentenceAddress(data, ADDRESS_SENTENCE_OKY1_TABLE + (isModeSwitch ? 31 : 63) * 2, GetSentence(project.Sentences.Items, project.Sentences.POPSentence.SentenceType.Value, project.Sentences.POPSentence.Value));
            }

            // page 2 sentence tables.
            if (isModeSwitch)
            {
                // Page 2 uses each pin's Range_2nd and the page-2 tables, written to 0x240 and
                // 0x2C0, the second halves of the OKY1 and OKY2 areas.
                GenerateSentenceTable(data, ADDRESS_SENTENCE_OKY1_TABLE_2ND, project.Sentences_Page2.Items[StepTableType.OKY1], project.Pins[PinType.A].Range_2nd.Value);
                GenerateSentenceTable(data, ADDRESS_SENTENCE_OKY2_TABLE_2ND, project.Sentences_Page2.Items[StepTableType.OKY2], project.Pins[PinType.F].Range_2nd.Value);

                if (project.Sentences_Page2.JumpSentence.Enabled)
                {
                    // 0x200 plus 58 times 2 is 0x274, which is slot 26 of the page-2 table at
                    // 0x240, so the page-2 fixed slots mirror page 1's at the same positions
                    // within their half.
                    WriteSentenceAddress(data, ADDRESS_SENTENCE_OKY1_TABLE + 58 * 2, GetSentence(project.Sentences_Page2.Items, project.Sentences_Page2.JumpSentence.SentenceType.Value, project.Sentences_Page2.JumpSentence.Value));
                }

                // Restarts at slot 59 of the page-1 area, which is slot 27 of page 2, so B to E
                // again take four consecutive slots.
                address = ADDRESS_SENTENCE_OKY1_TABLE + 59 * 2;
                foreach (PinType pinType in new PinType[] { PinType.B, PinType.C, PinType.D, PinType.E })
                {
                    if (project.Pins.ContainsKey(pinType) && project.Pins[pinType].Range_2nd.Enabled)
                    {
                        WriteSentenceAddress(data, address, GetSentence(project.Sentences_Page2.Items, project.Pins[pinType].Range_2nd.SentenceType.Value, project.Pins[pinType].Range_2nd.Value));
                    }
                    address += 2;
                }

                if (project.Sentences_Page2.POPSentence.Enabled)
                {
                    WriteSentenceAddress(data, ADDRESS_SENTENCE_OKY1_TABLE + 63 * 2, GetSentence(project.Sentences_Page2.Items, project.Sentences_Page2.POPSentence.SentenceType.Value, project.Sentences_Page2.POPSentence.Value));
                }
            }

            // matrix combination sentences.
            if (option != null && option.MatrixCombination.Value != MatrixCombinationType.Off)
            {
                // A fresh range map is built per call because GenerateMatrixTable removes entries
                // from it. Without mode switch page 1 uses slots 0x32 and up of the OKY2 table,
                // starting at 0x2E4; with mode switch it uses 0x12 and up, starting at 0x2A4.
                GenerateMatrixTable(data, project.Sentences.Items, option, ADDRESS_SENTENCE_OKY2_TABLE, GetMatrixCombinationRanges(project, false), isModeSwitch);
                if (isModeSwitch)
                {
                    // Page-2 matrix entries are read from the page-2 tables and each pin's
                    // MatrixRange_2nd, and are placed from 0x2E4.
                    GenerateMatrixTable(data, project.Sentences_Page2.Items, option, ADDRESS_SENTENCE_OKY2_TABLE_2ND, GetMatrixCombinationRanges(project, true), true);
                }
            }
        }

        /// <summary>
        /// Writes one two-byte entry per sentence into consecutive slots starting at tableAddress.
        /// Nothing is written when the table is disabled.
        /// </summary>
        private static void GenerateSentenceTable(byte[] data, int tableAddress, NY2StepTable table, int lastIndex)
        {
            int address = tableAddress;
            foreach (NY2Sentence sentence in table.SentenceCollection)
            {
                // index is the number of slots written so far, since address only advances after a
                // write. Once a cap is reached address stops moving, so every remaining sentence
                // fails the same test and no more are written.
                int index = (address - tableAddress) / 2;
                // Both caps apply: with MaxSentenceCount 32, lastIndex 4 and ten sentences, slots
                // 0 to 4 are written at tableAddress through tableAddress plus 8. A lastIndex of
                // -1 already fails for slot 0, so nothing is written.
                if (table.Enabled && index < table.MaxSentenceCount && index <= lastIndex)
                {
                    WriteSentenceAddress(data, address, sentence);
                    address += 2;
                }
            }
        }

        /// <summary>
        /// Removes the slots the chosen matrix combination leaves unused, then writes each
        /// remaining slot's sentence at tableAddress plus twice its slot number. ranges is changed
        /// in place.
        /// </summary>
        private void GenerateMatrixTable(byte[] data, Dictionary<StepTableType, NY2StepTable> tables, NY2Option option, int tableAddress, Dictionary<MatrixSentenceType, RuleOption_PinSentenceRange<int>> ranges, bool isModeSwitch)
        {
            foreach (MatrixSentenceType type in GetMatrixCombinationDeleteRanges(option))
            {
                ranges.Remove(type);
            }
            // Both address maps hold the same ten keys as the range map, so the lookup below finds
            // every key left after removal.
            Dictionary<MatrixSentenceType, int> addresses = GetMatrixCombinationSentencesAddress(isModeSwitch);
            foreach (KeyValuePair<MatrixSentenceType, RuleOption_PinSentenceRange<int>> range in ranges)
            {
                // A range whose index is -1 or past the end of its table gives null, and
                // WriteSentenceAddress then leaves that slot as it was.
                WriteSentenceAddress(data, tableAddress + addresses[range.Key] * 2, GetSentence(tables, range.Value.SentenceType.Value, range.Value.Value));
            }
        }

        /// <summary>
        /// Looks up the index-th sentence of the named table. The dictionary indexer throws
        /// KeyNotFoundException if the table type is absent.
        /// </summary>
        private static NY2Sentence GetSentence(Dictionary<StepTableType, NY2StepTable> tables, StepTableType tableType, int index)
        {
            // -1 marks no sentence, and an index equal to or above the count also gives null. With
            // three sentences, index 2 returns the last one and index 3 returns null.
            if (index == -1 || tables[tableType].SentenceCollection.Count < index + 1)
            {
                return null;
            }
            return tables[tableType].SentenceCollection[index];
        }

        /// <summary>
        /// Stores a sentence's entry as a two-byte big-endian value. A null sentence writes
        /// nothing, so the target bytes keep their prior content.
        /// </summary>
        private static void WriteSentenceAddress(byte[] data, int address, NY2Sentence sentence)
        {
            if (sentence == null)
            {
                return;
            }
            // The entry is the BinIndex of the sentence's first step plus 80. BinIndex 5 gives 85,
            // written as 0x00 then 0x55; BinIndex 300 gives 380, written as 0x01 then 0x7C.
            long value = sentence[0].BinIndex + 80L;
            data[address] = (byte)((value >> 8) & 0xFF);
            data[address + 1] = (byte)(value & 0xFF);
        }

        /// <summary>
        /// Packs option, pin, tone patch and envelope settings into bytes 0x100 to 0x11C and clears
        /// bits in 0x11E and 0x11F. Each byte is first set to a base value, so bits not touched
        /// below stay at that base.
        /// </summary>
        protected override void GenerateOption(byte[] data, QToneProject project)
        {
            NY2Option option = project.Option as NY2Option;
            // Casting with as yields null for any pin that is not an NY2Pin, which the check below
            // catches.
            Dictionary<PinType, NY2Pin> pins = project.Pins.ToDictionary(pin => pin.Key, pin => pin.Value as NY2Pin);

            // Returns before writing any byte if the option or any pin has the wrong type. The
            // lookups that follow read pins A to F directly and throw KeyNotFoundException for a
            // missing one.
            if (option == null || pins.Any(pin => pin.Value == null))
            {
                return;
            }

            // 0x100 input mode/noise trigger
            data[0x100] = 0x00;
            // Each pin's input type is a 2-bit field: PWM 3, Analog 2, Edge 1, None 0. Here it
            // takes bits 0-1; F uses bits 5-6 and the others shift the same codes.
            switch (pins[PinType.A].InputOption.InputType.Value)
            {
                case PinInputType.PWM: data[0x100] |= 0x03; break;
                case PinInputType.Analog: data[0x100] |= 0x02; break;
                case PinInputType.Edge: data[0x100] |= 0x01; break;
                case PinInputType.None: data[0x100] |= 0x00; break;
            }
            if (option.NoiseTrigger.Value == SwitchType.On)
            {
                data[0x100] |= 0x04;
            }
            // This bit is cleared only when internal feedback is on and keyed to A; every other
            // combination sets it. Many bits below follow this inverted pattern for their own
            // feature and pin.
            if (option.InternalFeedback.Value == SwitchType.Off || option.InternalFeedback.Key.Value != PinType.A)
            {
                data[0x100] |= 0x08;
            }
            // Bit 4 is set when F is an output.
            if (pins[PinType.F].IO.Value == PinIoModeType.Output)
            {
                data[0x100] |= 0x10;
            }
            switch (pins[PinType.F].InputOption.InputType.Value)
            {
                case PinInputType.PWM: data[0x100] |= 0x60; break;
                case PinInputType.Analog: data[0x100] |= 0x40; break;
                case PinInputType.Edge: data[0x100] |= 0x20; break;
                case PinInputType.None: data[0x100] |= 0x00; break;
            }
            // Bit 7 is the inverted internal feedback 2nd flag for F. Example: A Analog, noise
            // trigger on, feedback off, F an input with Edge, and feedback 2nd off give 0x02,
            // 0x04, 0x08, 0x20 and 0x80, so 0xAE.
            if (option.InternalFeedback_2nd.Value == SwitchType.Off || option.InternalFeedback_2nd.Key.Value != PinType.F)
            {
                data[0x100] |= 0x80;
            }

            // 0x101 motor recover/ input mode.
            data[0x101] = 0x00;
            // Motor recover 1 is checked against F here and against D in 0x102. Motor
            // recover 2 is checked against E in 0x103.
            if (option.MotorRecover1.Value == SwitchType.Off || option.MotorRecover1.InputPin.Value != PinType.F)
            {
                // Bit 0 clears only when motor recover 1 is on with input pin F.
                data[0x101] |= 0x01;
            }
            if (pins[PinType.B].IO.Value == PinIoModeType.Output)
            {
                data[0x101] |= 0x02;
            }
            switch (pins[PinType.B].InputOption.InputType.Value)
            {
                case PinInputType.PWM: data[0x101] |= 0x0C; break;
                case PinInputType.Analog: data[0x101] |= 0x08; break;
                case PinInputType.Edge: data[0x101] |= 0x04; break;
                case PinInputType.None: data[0x101] |= 0x00; break;
            }
            // B's group fills bits 1 to 4 (output, input type, inverted feedback flag) and C's
            // output and input type take bits 5 to 7; C's feedback flag goes to bit 0 of 0x102.
            if (option.InternalFeedback.Value == SwitchType.Off || option.InternalFeedback.Key.Value != PinType.B)
            {
                data[0x101] |= 0x10;
            }
            if (pins[PinType.C].IO.Value == PinIoModeType.Output)
            {
                data[0x101] |= 0x20;
            }
            switch (pins[PinType.C].InputOption.InputType.Value)
            {
                case PinInputType.PWM: data[0x101] |= 0xC0; break;
                case PinInputType.Analog: data[0x101] |= 0x80; break;
                case PinInputType.Edge: data[0x101] |= 0x40; break;
                case PinInputType.None: data[0x101] |= 0x00; break;
            }

            // 0x102 feedback/mode switch/input mode.
            data[0x102] = 0x00;
            if (option.InternalFeedback.Value == SwitchType.Off || option.InternalFeedback.Key.Value != PinType.C)
            {
                data[0x102] |= 0x01;
            }
            // Bit 1 clears only when mode switch is on and keyed to C.
            if (option.ModeSwitch.Value == SwitchType.Off || option.ModeSwitch.Key.Value != PinType.C)
            {
                data[0x102] |= 0x02;
            }
            if (pins[PinType.D].IO.Value == PinIoModeType.Output)
            {
                data[0x102] |= 0x04;
            }
            switch (pins[PinType.D].InputOption.InputType.Value)
            {
                case PinInputType.PWM: data[0x102] |= 0x18; break;
                case PinInputType.Analog: data[0x102] |= 0x10; break;
                case PinInputType.Edge: data[0x102] |= 0x08; break;
                case PinInputType.None: data[0x102] |= 0x00; break;
            }
            if (option.InternalFeedback_2nd.Value == SwitchType.Off || option.InternalFeedback_2nd.Key.Value != PinType.D)
            {
                data[0x102] |= 0x20;
            }
            if (option.MotorRecover1.Value == SwitchType.Off || option.MotorRecover1.InputPin.Value != PinType.D)
            {
                data[0x102] |= 0x40;
            }
            // Bit 7 is set only when matrix combination is Off, as are bits 6-7 of 0x10A; 0x10C
            // bits 2-3, 0x10E bit 0 and 0x10F bit 3 are set in the opposite case.
            if (option.MatrixCombination.Value == MatrixCombinationType.Off)
            {
                data[0x102] |= 0x80;
            }

            // 0x103 input mode
            data[0x103] = 0x01;
            // 0x103 starts at 0x01, so bit 0 is always set; E's output and input type bits follow
            // from bit 1.
            if (pins[PinType.E].IO.Value == PinIoModeType.Output)
            {
                data[0x103] |= 0x02;
            }
            switch (pins[PinType.E].InputOption.InputType.Value)
            {
                case PinInputType.PWM: data[0x103] |= 0x0C; break;
                case PinInputType.Analog: data[0x103] |= 0x08; break;
                case PinInputType.Edge: data[0x103] |= 0x04; break;
                case PinInputType.None: data[0x103] |= 0x00; break;
            }
            if (option.InternalFeedback_2nd.Value == SwitchType.Off || option.InternalFeedback_2nd.Key.Value != PinType.E)
            {
                data[0x103] |= 0x10;
            }
            // Bit 5 clears only when mode switch is on and keyed to E.
            if (option.ModeSwitch.Value == SwitchType.Off || option.ModeSwitch.Key.Value != PinType.E)
            {
                data[0x103] |= 0x20;
            }
            if (option.MotorRecover2.Value == SwitchType.Off || option.MotorRecover2.InputPin.Value != PinType.E)
            {
                data[0x103] |= 0x40;
            }
            // Bit 7 is cleared for M2, M6 and Modex3 and set for Off and every other combination.
            if (!(option.MatrixCombination.Value == MatrixCombinationType.M2 || option.MatrixCombination.Value == MatrixCombinationType.M6 || option.MatrixCombination.Value == MatrixCombinationType.Modex3))
            {
                data[0x103] |= 0x80;
            }

            // 0x104 input trigger mode.
            data[0x104] = 0x02;
            // 0x104 starts at 0x02, so bit 1 is always set; bit 0 is power-on play.
            if (option.PowerOnPlay.Value == SwitchType.On)
            {
                data[0x104] |= 0x01;
            }
            // From bit 2 of 0x104 to bit 1 of 0x107, each pin has four flags in the order EL low,
            // UH high, RI rise, debounce off, for pins A, F, B, C, D and E: 24 bits in all, so the
            // pin groups straddle byte boundaries at different places.
            if (pins[PinType.A].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Low)
            {
                data[0x104] |= 0x04;
            }
            if (pins[PinType.A].InputOption.TriggerMode.UH.Value == PinTriggerMode2.High)
            {
                data[0x104] |= 0x08;
            }
            if (pins[PinType.A].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Rise)
            {
                data[0x104] |= 0x10;
            }
            if (pins[PinType.A].InputOption.Debounce.Value == DebounceType.Off)
            {
                data[0x104] |= 0x20;
            }
            if (pins[PinType.F].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Low)
            {
                data[0x104] |= 0x40;
            }
            if (pins[PinType.F].InputOption.TriggerMode.UH.Value == PinTriggerMode2.High)
            {
                data[0x104] |= 0x80;
            }

            // 0x105 input trigger mode.
            data[0x105] = 0x00;
            if (pins[PinType.F].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Rise)
            {
                data[0x105] |= 0x01;
            }
            if (pins[PinType.F].InputOption.Debounce.Value == DebounceType.Off)
            {
                data[0x105] |= 0x02;
            }
            if (pins[PinType.B].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Low)
            {
                data[0x105] |= 0x04;
            }
            if (pins[PinType.B].InputOption.TriggerMode.UH.Value == PinTriggerMode2.High)
            {
                data[0x105] |= 0x08;
            }
            if (pins[PinType.B].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Rise)
            {
                data[0x105] |= 0x10;
            }
            if (pins[PinType.B].InputOption.Debounce.Value == DebounceType.Off)
            {
                data[0x105] |= 0x20;
            }
            if (pins[PinType.C].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Low)
            {
                data[0x105] |= 0x40;
            }
            if (pins[PinType.C].InputOption.TriggerMode.UH.Value == PinTriggerMode2.High)
            {
                data[0x105] |= 0x80;
            }

            // 0x106 input trigger mode.
            data[0x106] = 0x00;
            if (pins[PinType.C].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Rise)
            {
                data[0x106] |= 0x01;
            }
            if (pins[PinType.C].InputOption.Debounce.Value == DebounceType.Off)
            {
                data[0x106] |= 0x02;
            }
            if (pins[PinType.D].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Low)
            {
                data[0x106] |= 0x04;
            }
            if (pins[PinType.D].InputOption.TriggerMode.UH.Value == PinTriggerMode2.High)
            {
                data[0x106] |= 0x08;
            }
            if (pins[PinType.D].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Rise)
            {
                data[0x106] |= 0x10;
            }
            if (pins[PinType.D].InputOption.Debounce.Value == DebounceType.Off)
            {
                data[0x106] |= 0x20;
            }
            if (pins[PinType.E].InputOption.TriggerMode.EL.Value == PinTriggerMode1.Low)
            {
                data[0x106] |= 0x40;
            }
            if (pins[PinType.E].InputOption.TriggerMode.UH.Value == PinTriggerMode2.High)
            {
                data[0x106] |= 0x80;
            }

            // 0x107 input trigger mode.
            data[0x107] = 0x00;
            if (pins[PinType.E].InputOption.TriggerMode.RI.Value == PinTriggerMode3.Rise)
            {
                data[0x107] |= 0x01;
            }
            if (pins[PinType.E].InputOption.Debounce.Value == DebounceType.Off)
            {
                data[0x107] |= 0x02;
            }
            // The InputOption_2nd flags start here, repeating the same flag and pin order and
            // ending at bit 1 of 0x10A; A's four page-2 flags take bits 2-5 of 0x107.
            if (pins[PinType.A].InputOption_2nd.TriggerMode.EL.Value == PinTriggerMode1.Low)
            {
                data[0x107] |= 0x04;
            }
            if (pins[PinType.A].InputOption_2nd.TriggerMode.UH.Value == PinTriggerMode2.High)
            {
                data[0x107] |= 0x08;
            }
            if (pins[PinType.A].InputOption_2nd.TriggerMode.RI.Value == PinTriggerMode3.Rise)
            {
                data[0x107] |= 0x10;
            }
            if (pins[PinType.A].InputOption_2nd.Debounce.Value == DebounceType.Off)
            {
                data[0x107] |= 0x20;
            }
            if (pins[PinType.F].InputOption_2nd.TriggerMode.EL.Value == PinTriggerMode1.Low)
            {
                data[0x107] |= 0x40;
            }
            if (pins[PinType.F].InputOption_2nd.TriggerMode.UH.Value == PinTriggerMode2.High)
            {
                data[0x107] |= 0x80;
            }

            // 0x108 input trigger mode.
            data[0x108] = 0x00;
            if (pins[PinType.F].InputOption_2nd.TriggerMode.RI.Value == PinTriggerMode3.Rise)
            {
                data[0x108] |= 0x01;
            }
            if (pins[PinType.F].InputOption_2nd.Debounce.Value == DebounceType.Off)
            {
                data[0x108] |= 0x02;
            }
            if (pins[PinType.B].InputOption_2nd.TriggerMode.EL.Value == PinTriggerMode1.Low)
            {
                data[0x108] |= 0x04;
            }
            if (pins[PinType.B].InputOption_2nd.TriggerMode.UH.Value == PinTriggerMode2.High)
            {
                data[0x108] |= 0x08;
            }
            if (pins[PinType.B].InputOption_2nd.TriggerMode.RI.Value == PinTriggerMode3.Rise)
            {
                data[0x108] |= 0x10;
            }
            if (pins[PinType.B].InputOption_2nd.Debounce.Value == DebounceType.Off)
            {
                data[0x108] |= 0x20;
            }
            if (pins[PinType.C].InputOption_2nd.TriggerMode.EL.Value == PinTriggerMode1.Low)
            {
                data[0x108] |= 0x40;
            }
            if (pins[PinType.C].InputOption_2nd.TriggerMode.UH.Value == PinTriggerMode2.High)
            {
                data[0x108] |= 0x80;
            }

            // 0x109 input trigger mode.
            data[0x109] = 0x00;
            if (pins[PinType.C].InputOption_2nd.TriggerMode.RI.Value == PinTriggerMode3.Rise)
            {
                data[0x109] |= 0x01;
            }
            if (pins[PinType.C].InputOption_2nd.Debounce.Value == DebounceType.Off)
            {
                data[0x109] |= 0x02;
            }
            if (pins[PinType.D].InputOption_2nd.TriggerMode.EL.Value == PinTriggerMode1.Low)
            {
                data[0x109] |= 0x04;
            }
            if (pins[PinType.D].InputOption_2nd.TriggerMode.UH.Value == PinTriggerMode2.High)
            {
                data[0x109] |= 0x08;
            }
            if (pins[PinType.D].InputOption_2nd.TriggerMode.RI.Value == PinTriggerMode3.Rise)
            {
                data[0x109] |= 0x10;
            }
            if (pins[PinType.D].InputOption_2nd.Debounce.Value == DebounceType.Off)
            {
                data[0x109] |= 0x20;
            }
            if (pins[PinType.E].InputOption_2nd.TriggerMode.EL.Value == PinTriggerMode1.Low)
            {
                data[0x109] |= 0x40;
            }
            if (pins[PinType.E].InputOption_2nd.TriggerMode.UH.Value == PinTriggerMode2.High)
            {
                data[0x109] |= 0x80;
            }

            // 0x10A input trigger mode.
            data[0x10A] = 0x00;
            if (pins[PinType.E].InputOption_2nd.TriggerMode.RI.Value == PinTriggerMode3.Rise)
            {
                data[0x10A] |= 0x01;
            }
            if (pins[PinType.E].InputOption_2nd.Debounce.Value == DebounceType.Off)
            {
                data[0x10A] |= 0x02;
            }
            // The toggle key is a 2-bit field at bits 2-3: A 0, B 1, C 2, D 3. A key
            // not listed leaves the field 0, the same code as A.
            if (option.ToggleOnOff.Value == SwitchType.On || option.EdgeLoop.Value == SwitchType.On)
            {
                // The key field is written when either toggle or edge loop is on, reading
                // ToggleOnOff's key in both cases; with both off it stays 0.
                switch (option.ToggleOnOff.Key.Value)
                {
                    case PinType.A: data[0x10A] |= 0x00; break;
                    case PinType.B: data[0x10A] |= 0x04; break;
                    case PinType.C: data[0x10A] |= 0x08; break;
                    case PinType.D: data[0x10A] |= 0x0C; break;
                }
            }
            // The second toggle key sits at bits 4-5: F 0, E 1, C 2, D 3.
            if (option.ToggleOnOff_2nd.Value == SwitchType.On || option.EdgeLoop_2nd.Value == SwitchType.On)
            {
                // The same holds here: the key of ToggleOnOff_2nd is read even when only edge loop
                // 2nd is on.
                switch (option.ToggleOnOff_2nd.Key.Value)
                {
                    case PinType.F: data[0x10A] |= 0x00; break;
                    case PinType.E: data[0x10A] |= 0x10; break;
                    case PinType.C: data[0x10A] |= 0x20; break;
                    case PinType.D: data[0x10A] |= 0x30; break;
                }
            }
            // Bits 6 and 7 are set together when matrix combination is Off.
            if (option.MatrixCombination.Value == MatrixCombinationType.Off)
            {
                data[0x10A] |= 0xC0;
            }

            // 0x10B single switch start PlayRule
            data[0x10B] = 0x00;
            // Bit 0 is set except for M5, M6, Modex2 and Modex3, and bit 1 except for Modex2 and
            // Modex3, so Modex2 and Modex3 clear both while M5 and M6 clear only bit 0.
            if (!(option.MatrixCombination.Value == MatrixCombinationType.M5 || option.MatrixCombination.Value == MatrixCombinationType.M6 || option.MatrixCombination.Value == MatrixCombinationType.Modex2 || option.MatrixCombination.Value == MatrixCombinationType.Modex3))
            {
                data[0x10B] |= 0x01;
            }
            if (!(option.MatrixCombination.Value == MatrixCombinationType.Modex2 || option.MatrixCombination.Value == MatrixCombinationType.Modex3))
            {
                data[0x10B] |= 0x02;
            }
            if (option.PowerOnPlay.Value == SwitchType.On && option.PowerOnLoop.Value == SwitchType.On)
            {
                // Bits 2 and 3 are set together, and only when power-on play and power-on loop are
                // both on.
                data[0x10B] |= 0x04 | 0x08;
            }
            if (option.ToggleOnOff.Value == SwitchType.On)
            {
                data[0x10B] |= 0x10;
            }
            // Bit 5 needs edge loop and loop on/off both on while bit 6 needs only edge loop, so
            // bit 5 never appears without bit 6.
            if (option.EdgeLoop.Value == SwitchType.On && option.LoopOnOff.Value == SwitchType.On)
            {
                data[0x10B] |= 0x20;
            }
            if (option.EdgeLoop.Value == SwitchType.On)
            {
                data[0x10B] |= 0x40;
            }
            if (option.ToggleOnOff_2nd.Value == SwitchType.On)
            {
                data[0x10B] |= 0x80;
            }

            // 0x10C single switch start PlayRule
            data[0x10C] = 0x00;
            // Bits 0 and 1 mirror bits 5 and 6 of 0x10B for the second edge loop, so bit 0 never
            // appears without bit 1.
            if (option.EdgeLoop_2nd.Value == SwitchType.On && option.LoopOnOff_2nd.Value == SwitchType.On)
            {
                data[0x10C] |= 0x01;
            }
            if (option.EdgeLoop_2nd.Value == SwitchType.On)
            {
                data[0x10C] |= 0x02;
            }
            if (option.MatrixCombination.Value != MatrixCombinationType.Off)
            {
                data[0x10C] |= 0x04 | 0x08;
            }
            // Bit 4 needs alarm snooze and alarm loop, bit 5 alarm snooze alone, so bit 4 implies
            // bit 5.
            if (option.AlarmSnooze.Value == SwitchType.On && option.AlarmLoop.Value == SwitchType.On)
            {
                data[0x10C] |= 0x10;
            }
            if (option.AlarmSnooze.Value == SwitchType.On)
            {
                data[0x10C] |= 0x20;
            }
            // This bit is also set when alarm snooze is on with B as its key.
            if (option.AlarmSnooze.Value == SwitchType.Off || option.AlarmSnooze.Key.Value == PinType.B)
            {
                data[0x10C] |= 0x40;
            }
            if (option.VoiceSelect.Value == SwitchType.On)
            {
                data[0x10C] |= 0x80;
            }

            //0x10D 
            data[0x10D] = 0x00;
            // Bit 0 is set when A's trigger function is Skip and bit 1 by level sequential, and
            // A's range fills bits 2 and up below. A range of 5 adds 0x14; -1 shifts to -4, whose
            // low byte 0xFC sets bits 2-7.
            if (pins[PinType.A].InputOption.TriggerFunction.Value == PinTriggerFunciton.Skip)
            {
                data[0x10D] |= 0x01;
            }
            if (option.LevelSequential.Value == SwitchType.On)
            {
                data[0x10D] |= 0x02;
            }
            // A's range value is shifted into bits 2 and up, and the cast keeps only the low
            // byte.
            data[0x10D] |= (byte)(pins[PinType.A].Range.Value << 2);

            // 0x10E Input Trigger Function.
            data[0x10E] = 0x00;
            if (option.MatrixCombination.Value != MatrixCombinationType.Off)
            {
                data[0x10E] |= 0x01;
            }
            // Bit 1 is set when A's reset is off. F's range then fills bits 2 and up: 3 adds 0x0C,
            // -1 becomes 0xFF and adds 0xFC after the shift and cast, and a disabled range adds
            // nothing.
            if (pins[PinType.A].InputOption.Reset.Value == OKYResetSwitch.Off)
            {
                data[0x10E] |= 0x02;
            }
            // A disabled F range gives 0 and a range of -1 gives 0xFF before the shift. The
            // byte cast keeps only the low 8 bits.
            data[0x10E] |= (byte)((!pins[PinType.F].Range.Enabled ? 0 : (pins[PinType.F].Range.Value == -1 ? 0xFF : pins[PinType.F].Range.Value)) << 2);

            // 0x10F
            data[0x10F] = 0xA0;
            // 0x10F starts at 0xA0, so bits 5 and 7 are always set. Bit 0 is voice select 2nd, bit
            // 1 F's Skip trigger function, bit 2 level sequential 2nd.
            if (option.VoiceSelect_2nd.Value == SwitchType.On)
            {
                data[0x10F] |= 0x01;
            }
            if (pins[PinType.F].InputOption.TriggerFunction.Value == PinTriggerFunciton.Skip)
            {
                data[0x10F] |= 0x02;
            }
            if (option.LevelSequential_2nd.Value == SwitchType.On)
            {
                data[0x10F] |= 0x04;
            }
            if (option.MatrixCombination.Value != MatrixCombinationType.Off)
            {
                data[0x10F] |= 0x08;
            }
            if (pins[PinType.F].InputOption.Reset.Value == OKYResetSwitch.Off)
            {
                data[0x10F] |= 0x10;
            }
            // Bit 6 is set unless LVR is On.
            if (option.LVR.Value != SwitchType.On)
            {
                data[0x10F] |= 0x40;
            }


            // 0x110
            data[0x110] = 0x00;
            // Bit 2 reflects tone 1's filter setting; bits 0, 1 and 6 of 0x110 stay clear.
            if (project.Tone1Patch.PatchSetting.Value == PatchSettingType.DisableFilter)
            {
                data[0x110] |= 0x04;
            }
            // When Tone2PatchAsTone1 is on, bit 3 follows tone 1's filter setting instead of tone
            // 2's, so bits 2 and 3 then agree.
            if (option.Tone2PatchAsTone1.Value == SwitchType.On ? project.Tone1Patch.PatchSetting.Value == PatchSettingType.DisableFilter : project.Tone2Patch.PatchSetting.Value == PatchSettingType.DisableFilter)
            {
                data[0x110] |= 0x08;
            }
            // Bits 4 and 5 are set when the matching motor recover is not on.
            if (option.MotorRecover1.Value != SwitchType.On)
            {
                data[0x110] |= 0x10;
            }
            if (option.MotorRecover2.Value != SwitchType.On)
            {
                data[0x110] |= 0x20;
            }
            // Bit 7 is set for any PWM choice other than Pin10.
            if (option.PWM.Value != PWMTypes.Pin10)
            {
                data[0x110] |= 0x80;
            }

            // 0x111 io connect.
            data[0x111] = 0x00;
            // Bit 0 is set only when none of B to F connects as Output; any single Output pin
            // clears it. Bits 1 to 5 of 0x118 record the same test per pin.
            if (pins[PinType.F].OutputOption.ConnectType.Value != ConnectType.Output && pins[PinType.B].OutputOption.ConnectType.Value != ConnectType.Output && pins[PinType.D].OutputOption.ConnectType.Value != ConnectType.Output && pins[PinType.C].OutputOption.ConnectType.Value != ConnectType.Output && pins[PinType.E].OutputOption.ConnectType.Value != ConnectType.Output)
            {
                data[0x111] |= 0x01;
            }
            // Bits 1 and 2 are set for a four-second envelope on tone 1 and tone 2.
            if (project.Tone1Envelope.EnvelopeLength.Value == EnvelopeLengthType.FourSeconds)
            {
                data[0x111] |= 0x02;
            }
            if (project.Tone2Envelope.EnvelopeLength.Value == EnvelopeLengthType.FourSeconds)
            {
                data[0x111] |= 0x04;
            }
            if (pins[PinType.B].OutputOption.ConnectType.Value == ConnectType.OutputInverted)
            {
                data[0x111] |= 0x08;
            }
            // B's output type sets a bit group in 0x111, and the M3TMX variants add a one-hot
            // bit in 0x112. C follows with bits in 0x112 and 0x113, D in 0x114 and 0x115,
            // E in 0x115 and 0x116, and F in 0x116 and 0x117.
            switch (pins[PinType.B].OutputOption.OutputType.Value)
            {
                // For B, bit 4 marks every listed type except the timers, which set bit 5 alone;
                // Loop adds bit 6 (0x50) and M3Loop bit 7 (0x90). An output type not listed leaves
                // bits 4-7 clear.
                case PinOutputType.HighSpeed:
                case PinOutputType.LowSpeed:
                    data[0x111] |= 0x10;
                    break;
                case PinOutputType.Timer:
                case PinOutputType.TriggerTimer:
                    data[0x111] |= 0x20;
                    break;
                case PinOutputType.Loop:
                    data[0x111] |= 0x50;
                    break;
                case PinOutputType.M3Loop:
                    data[0x111] |= 0x90;
                    break;
                case PinOutputType.M3TMX1:
                case PinOutputType.M3TMX2:
                case PinOutputType.M3TMX9:
                case PinOutputType.M3TMX10:
                    data[0x111] |= 0x10;
                    break;
            }

            // 0x112 io connect, PWM
            data[0x112] = 0x00;
            // One-hot bits 0-3 tell the four M3TMX variants apart, since each of them sets only
            // 0x10 in 0x111.
            switch (pins[PinType.B].OutputOption.OutputType.Value)
            {
                case PinOutputType.M3TMX1: data[0x112] |= 0x01; break;
                case PinOutputType.M3TMX2: data[0x112] |= 0x02; break;
                case PinOutputType.M3TMX9: data[0x112] |= 0x04; break;
                case PinOutputType.M3TMX10: data[0x112] |= 0x08; break;
            }
            // Motor recover 1's signal is a 2-bit code at bits 4-5: Stop 0,
            // NormalOpenLowLevelTrigger 1, LowLevelMaintain 2. With motor recover 1 off the field
            // stays 0, the same code as Stop.
            if (option.MotorRecover1.Value == SwitchType.On)
            {
                switch (option.MotorRecover1.Signal.Value)
                {
                    case RecoverSignalType.Stop: data[0x112] |= 0x00; break;
                    case RecoverSignalType.NormalOpenLowLevelTrigger: data[0x112] |= 0x10; break;
                    case RecoverSignalType.LowLevelMaintain: data[0x112] |= 0x20; break;
                }
            }
            if (pins[PinType.C].OutputOption.ConnectType.Value == ConnectType.OutputInverted)
            {
                data[0x112] |= 0x40;
            }
            // Bit 7 marks every listed C type except the timers; the types themselves are told
            // apart by one-hot bits in 0x113.
            switch (pins[PinType.C].OutputOption.OutputType.Value)
            {
                case PinOutputType.HighSpeed:
                case PinOutputType.LowSpeed:
                case PinOutputType.Loop:
                case PinOutputType.M3Loop:
                case PinOutputType.M3TMX1:
                case PinOutputType.M3TMX2:
                case PinOutputType.M3TMX9:
                case PinOutputType.M3TMX10:
                    data[0x112] |= 0x80;
                    break;
            }

            // 0x113 PWM
            data[0x113] = 0x00;
            // One-hot bits 0-6 name C's type: timers bit 0, Loop bit 1, M3Loop bit 2, then M3TMX1,
            // 2, 9 and 10 in bits 3-6. HighSpeed and LowSpeed set none, leaving only bit 7 of
            // 0x112.
            switch (pins[PinType.C].OutputOption.OutputType.Value)
            {
                case PinOutputType.Timer:
                case PinOutputType.TriggerTimer: data[0x113] |= 0x01; break;
                case PinOutputType.Loop: data[0x113] |= 0x02; break;
                case PinOutputType.M3Loop: data[0x113] |= 0x04; break;
                case PinOutputType.M3TMX1: data[0x113] |= 0x08; break;
                case PinOutputType.M3TMX2: data[0x113] |= 0x10; break;
                case PinOutputType.M3TMX9: data[0x113] |= 0x20; break;
                case PinOutputType.M3TMX10: data[0x113] |= 0x40; break;
            }
            // Motor recover 2 uses the same 2-bit signal code split across bytes: its low bit is
            // bit 7 here, set for NormalOpenLowLevelTrigger, and its high bit is bit 0 of 0x114,
            // set for LowLevelMaintain.
            if (option.MotorRecover2.Value == SwitchType.On)
            {
                switch (option.MotorRecover2.Signal.Value)
                {
                    case RecoverSignalType.Stop: data[0x113] |= 0x00; break;
                    case RecoverSignalType.NormalOpenLowLevelTrigger: data[0x113] |= 0x80; break;
                    case RecoverSignalType.LowLevelMaintain: data[0x113] |= 0x00; break;
                }
            }

            // 0x114 
            data[0x114] = 0x00;
            if (option.MotorRecover2.Value == SwitchType.On)
            {
                switch (option.MotorRecover2.Signal.Value)
                {
                    case RecoverSignalType.Stop: data[0x114] |= 0x00; break;
                    case RecoverSignalType.NormalOpenLowLevelTrigger: data[0x114] |= 0x00; break;
                    case RecoverSignalType.LowLevelMaintain: data[0x114] |= 0x01; break;
                }
            }
            if (pins[PinType.D].OutputOption.ConnectType.Value == ConnectType.OutputInverted)
            {
                data[0x114] |= 0x02;
            }
            // D's bit 2 marks the non-timer types and the timers set bit 3. Loop, M3Loop, M3TMX1
            // and M3TMX2 add one of bits 4-7; M3TMX9 and M3TMX10 have no room left here and add
            // bit 0 or 1 of 0x115.
            switch (pins[PinType.D].OutputOption.OutputType.Value)
            {
                case PinOutputType.HighSpeed:
                case PinOutputType.LowSpeed:
                case PinOutputType.M3TMX9:
                case PinOutputType.M3TMX10:
                    data[0x114] |= 0x04;
                    break;
                case PinOutputType.Timer:
                case PinOutputType.TriggerTimer:
                    data[0x114] |= 0x08;
                    break;
                case PinOutputType.Loop:
                    data[0x114] |= 0x14;
                    break;
                case PinOutputType.M3Loop:
                    data[0x114] |= 0x24;
                    break;
                case PinOutputType.M3TMX1:
                    data[0x114] |= 0x44;
                    break;
                case PinOutputType.M3TMX2:
                    data[0x114] |= 0x84;
                    break;
            }

            // 0x115
            data[0x115] = 0x00;
            switch (pins[PinType.D].OutputOption.OutputType.Value)
            {
                case PinOutputType.M3TMX9: data[0x115] |= 0x01; break;
                case PinOutputType.M3TMX10: data[0x115] |= 0x02; break;
            }
            if (pins[PinType.E].OutputOption.ConnectType.Value == ConnectType.OutputInverted)
            {
                data[0x115] |= 0x04;
            }
            // E starts one bit higher: bit 3 marks the non-timer types, the timers set bit 4, and
            // Loop, M3Loop and M3TMX1 add bits 5, 6 and 7. M3TMX2, 9 and 10 add bits 0-2 of 0x116.
            switch (pins[PinType.E].OutputOption.OutputType.Value)
            {
                case PinOutputType.HighSpeed:
                case PinOutputType.LowSpeed:
                case PinOutputType.M3TMX2:
                case PinOutputType.M3TMX9:
                case PinOutputType.M3TMX10:
                    data[0x115] |= 0x08;
                    break;
                case PinOutputType.Timer:
                case PinOutputType.TriggerTimer:
                    data[0x115] |= 0x10;
                    break;
                case PinOutputType.Loop:
                    data[0x115] |= 0x28;
                    break;
                case PinOutputType.M3Loop:
                    data[0x115] |= 0x48;
                    break;
                case PinOutputType.M3TMX1:
                    data[0x115] |= 0x88;
                    break;
            }

            // 0x116
            data[0x116] = 0x00;
            switch (pins[PinType.E].OutputOption.OutputType.Value)
            {
                case PinOutputType.M3TMX2: data[0x116] |= 0x01; break;
                case PinOutputType.M3TMX9: data[0x116] |= 0x02; break;
                case PinOutputType.M3TMX10: data[0x116] |= 0x04; break;
            }
            if (pins[PinType.F].OutputOption.ConnectType.Value == ConnectType.OutputInverted)
            {
                data[0x116] |= 0x08;
            }
            // F repeats B's pattern at the same bit positions: bit 4 non-timer, bit 5 timers, bit
            // 6 Loop, bit 7 M3Loop, with all four M3TMX variants in bits 0-3 of 0x117.
            switch (pins[PinType.F].OutputOption.OutputType.Value)
            {
                case PinOutputType.HighSpeed:
                case PinOutputType.LowSpeed:
                case PinOutputType.M3TMX1:
                case PinOutputType.M3TMX2:
                case PinOutputType.M3TMX9:
                case PinOutputType.M3TMX10:
                    data[0x116] |= 0x10;
                    break;
                case PinOutputType.Timer:
                case PinOutputType.TriggerTimer:
                    data[0x116] |= 0x20;
                    break;
                case PinOutputType.Loop:
                    data[0x116] |= 0x50;
                    break;
                case PinOutputType.M3Loop:
                    data[0x116] |= 0x90;
                    break;
            }

            // 0x117
            data[0x117] = 0xB0;
            // 0x117 starts at 0xB0, so bits 4, 5 and 7 are always set.
            switch (pins[PinType.F].OutputOption.OutputType.Value)
            {
                case PinOutputType.M3TMX1: data[0x117] |= 0x01; break;
                case PinOutputType.M3TMX2: data[0x117] |= 0x02; break;
                case PinOutputType.M3TMX9: data[0x117] |= 0x04; break;
                case PinOutputType.M3TMX10: data[0x117] |= 0x08; break;
            }

            // 0x118 io connect.
            data[0x118] = 0xC0;
            // 0x118 starts at 0xC0, leaving bit 0 clear; bits 1 to 5 are set for B, C, D, E and F
            // in turn when that pin does not connect as Output.
            if (pins[PinType.B].OutputOption.ConnectType.Value != ConnectType.Output)
            {
                data[0x118] |= 0x02;
            }
            if (pins[PinType.C].OutputOption.ConnectType.Value != ConnectType.Output)
            {
                data[0x118] |= 0x04;
            }
            if (pins[PinType.D].OutputOption.ConnectType.Value != ConnectType.Output)
            {
                data[0x118] |= 0x08;
            }
            if (pins[PinType.E].OutputOption.ConnectType.Value != ConnectType.Output)
            {
                data[0x118] |= 0x10;
            }
            if (pins[PinType.F].OutputOption.ConnectType.Value != ConnectType.Output)
            {
                data[0x118] |= 0x20;
            }

            // 0x119
            data[0x119] = 0xF8;
            // 0x119 starts at 0xF8, so bits 3-7 are always set. Bit 0 needs edge loop and loop
            // end, bit 1 the same pair for the second page, and bit 2 mode switch, power-on play
            // and POP mode switch together.
            if (option.EdgeLoop.Value == SwitchType.On && option.LoopEnd.Value == SwitchType.On)
            {
                data[0x119] |= 0x01;
            }
            if (option.EdgeLoop_2nd.Value == SwitchType.On && option.LoopEnd_2nd.Value == SwitchType.On)
            {
                data[0x119] |= 0x02;
            }
            if (option.ModeSwitch.Value == SwitchType.On && option.PowerOnPlay.Value == SwitchType.On && option.POPModeSwitch.Value == SwitchType.On)
            {
                data[0x119] |= 0x04;
            }

            // 0x11A 
            data[0x11A] = 0x80;
            // With either motor recover on, bits 0-1 take the recover time, Hundred400 to
            // Hundred700 giving 0 to 3; any other value leaves them 0.
            if (option.MotorRecover1.Value == SwitchType.On || option.MotorRecover2.Value == SwitchType.On)
            {
                switch (option.MotorRecoverTime.Value)
                {
                    case TimeType.Hundred400: data[0x11A] |= 0x00; break;
                    case TimeType.Hundred500: data[0x11A] |= 0x01; break;
                    case TimeType.Hundred600: data[0x11A] |= 0x02; break;
                    case TimeType.Hundred700: data[0x11A] |= 0x03; break;
                    default: break;
                }
            }
            else
            {
                // With both recovers off the field is 2, the same code as Hundred600. A page-2
                // range of 5 on A then adds 0x14 below, giving 0x80 | 0x02 | 0x14 = 0x96.
                data[0x11A] |= 0x02;
            }
            // A's page-2 range goes in bits 2 and up. A range of -1 becomes 0x1F and a disabled
            // range becomes 0. The cast keeps only the low byte.
            data[0x11A] |= (byte)((!pins[PinType.A].Range_2nd.Enabled ? 0 : pins[PinType.A].Range_2nd.Value == -1 ? 0x1F : pins[PinType.A].Range_2nd.Value) << 2);

            // 0x11B 
            data[0x11B] = 0xE0;
            // F's page-2 range goes in the low 5 bits, with 0x1F for -1. Bits 5..7 are always
            // set.
            data[0x11B] |= (byte)(!pins[PinType.F].Range_2nd.Enabled ? 0 : pins[PinType.F].Range_2nd.Value == -1 ? 0x1F : pins[PinType.F].Range_2nd.Value);
            
            // 0x11C 
            data[0x11C] = 0x7C;
            // 0x11C starts at 0x7C. Bits 0 and 1 clear only when mode switch is on and keyed to C
            // or to E, the same tests as bit 1 of 0x102 and bit 5 of 0x103 but written with != On
            // instead of == Off.
            if (option.ModeSwitch.Value != SwitchType.On || option.ModeSwitch.Key.Value != PinType.C)
            {
                data[0x11C] |= 0x01;
            }
            if (option.ModeSwitch.Value != SwitchType.On || option.ModeSwitch.Key.Value != PinType.E)
            {
                data[0x11C] |= 0x02;
            }

            // 0x11E and 0x11F are not assigned in this method; these lines only clear bits in
            // whatever the buffer already holds. Per pin, HighSpeed clears one bit and Timer the
            // next higher one: B uses bits 6-7 of 0x11E, then C, D, E and F use bit pairs 0-1,
            // 2-3, 4-5 and 6-7 of 0x11F. Other types, including LowSpeed and TriggerTimer, clear
            // nothing.
            if (pins[PinType.B].OutputOption.OutputType.Value == PinOutputType.HighSpeed)
            {
                data[0x11E] &= 0xBF;
            }
            else if (pins[PinType.B].OutputOption.OutputType.Value == PinOutputType.Timer)
            {
                data[0x11E] &= 0x7F;
            }

            if (pins[PinType.C].OutputOption.OutputType.Value == PinOutputType.HighSpeed)
            {
                data[0x11F] &= 0xFE;
            }
            else if (pins[PinType.C].OutputOption.OutputType.Value == PinOutputType.Timer)
            {
                data[0x11F] &= 0xFD;
            }

            if (pins[PinType.D].OutputOption.OutputType.Value == PinOutputType.HighSpeed)
            {
                data[0x11F] &= 0xFB;
            }
            else if (pins[PinType.D].OutputOption.OutputType.Value == PinOutputType.Timer)
            {
                data[0x11F] &= 0xF7;
            }

            if (pins[PinType.E].OutputOption.OutputType.Value == PinOutputType.HighSpeed)
            {
                data[0x11F] &= 0xEF;
            }
            else if (pins[PinType.E].OutputOption.OutputType.Value == PinOutputType.Timer)
            {
                data[0x11F] &= 0xDF;
            }

            if (pins[PinType.F].OutputOption.OutputType.Value == PinOutputType.HighSpeed)
            {
                data[0x11F] &= 0xBF;
            }
            else if (pins[PinType.F].OutputOption.OutputType.Value == PinOutputType.Timer)
            {
                data[0x11F] &= 0x7F;
            }
        }

        /// <summary>
        /// Encodes one step as 16 bytes: play length, section address and encoded length as packed
        /// fields, then flags, id, tempo and pin output codes, with the last six bytes set to 0xFF.
        /// </summary>
        protected override byte[] GenerateStep(NY2Step step)
        {
            byte[] stepData = new byte[16];

            // Lengths are bytes of the section's encoded data rounded up to a multiple of 32: 100
            // becomes 128, and 64 stays 64.
            Int32 length = step.Section.Value.EncodeData_OTP.Length;
            if (length % 32 != 0)
            {
                length += 32 - length % 32;
            }
            int encodeLength = length;
            // For a voice section, Mute / 2 (integer division, so 5 adds 2) is added to the
            // encoded length in every case, but to the play length only when the voice has no
            // path.
            if (step.Section.Value.SectionType == SectionType.Voice)
            {
                NY2VoiceSection voice = step.Section.Value as NY2VoiceSection;
                if (voice != null)
                {
                    encodeLength += voice.Mute.Value / 2;
                }
                if (voice != null && string.IsNullOrEmpty(voice.Path.Value))
                {
                    length += voice.Mute.Value / 2;
                }
            }

            // Bytes 0-1 hold length in 16-byte units: bits 4-11 in byte 0 and bits 12-16 in the
            // low five bits of byte 1, whose top three bits are always set. A length of 128 gives
            // 0x08 and 0xE0; bits from 17 up are not stored.
            stepData[0] = (byte)((length >> 4) & 0xFF);
            stepData[1] = (byte)(((length >> 12) & 0x1F) | 0xE0);
            // Bytes 2-3 hold the section address in 32-byte units, 8 bits then 4 with the top
            // nibble set, so its low 5 bits are dropped. Address 0x12340 gives 0x1A and 0xF9.
            stepData[2] = (byte)((step.Section.Value.Address >> 5) & 0xFF);
            stepData[3] = (byte)(((step.Section.Value.Address >> 13) & 0x0F) | 0xF0);
            // Bytes 4-5 pack encodeLength the same way as bytes 0-1; the two fields differ only by
            // the mute padding.
            stepData[4] = (byte)((encodeLength >> 4) & 0xFF);
            stepData[5] = (byte)(((encodeLength >> 12) & 0x1F) | 0xE0);

            if (step.Section.Value.SectionType == SectionType.Voice)
            {
                // Bit 3 is the end-step flag and the play speed starts at bit 4; the section type
                // is ORed in unshifted, so a type value of 8 or more would overlap the end flag.
                stepData[6] = (byte)(((step.IsEndStep ? 1 : 0) << 3) | (GetStepPlaySpeed(step) << 4) | GetSectionType(step));
            }
            else
            {
                // Non-voice sections put the envelope length at bit 4 and again at bit 6; a length
                // of 1 adds 0x50.
                stepData[6] = (byte)(((step.IsEndStep ? 1 : 0) << 3) | (GetStepEnvelopeLength(step) << 4) | (GetStepEnvelopeLength(step) << 6) | GetSectionType(step));
            }

            // Only the low 7 bits of BinId are kept, and bit 7 is always set.
            stepData[7] = (byte)((step.Section.Value.BinId & 0x7F) | 0x80);
            // The tempo keeps its low 5 bits, bit 5 is always set, and B's output code fills bits
            // 6-7.
            stepData[8] = (byte)((GetStepPlayTempo(step) & 0x1F) | 0x20 | (GetStepIOOutput(step, PinType.B) << 6));
            // Each pin's output code takes 2 bits: F bits 6-7, E 4-5, D 2-3, C 0-1.
            // B's code is in bits 6-7 of byte 8.
            stepData[9] = (byte)((GetStepIOOutput(step, PinType.F) << 6 | GetStepIOOutput(step, PinType.E) << 4) | (GetStepIOOutput(step, PinType.D) << 2) | GetStepIOOutput(step, PinType.C));
            // The remaining six bytes are filled with 0xFF.
            for (byte i = 10; i < 16; i++)
            {
                stepData[i] = 0xFF;
            }
            return stepData;
        }

        /// <summary>
        /// Lists the matrix slots a combination leaves unused. M1 keeps only Pin8_Pin6 and
        /// Pin10_Pin6; M2 adds Pin6_Pin8 and Pin10_Pin8; M5 keeps ModeSwitch_Pin6And8, Pin8_Pin6,
        /// Pin10_Pin6 and Pin2_Pin6; M6 drops only ModeSwitch_Pin8And6, Pin1_Pin6 and Pin1_Pin8;
        /// Modex2 keeps the first six slots, through Pin1_Pin6. Any other value removes nothing, so
        /// all ten slots are written.
        /// </summary>
        private MatrixSentenceType[] GetMatrixCombinationDeleteRanges(NY2Option option)
        {
            switch (option.MatrixCombination.Value)
            {
                case MatrixCombinationType.M1: return new MatrixSentenceType[] { MatrixSentenceType.ModeSwitch_Pin6And8, MatrixSentenceType.ModeSwitch_Pin8And6, MatrixSentenceType.Pin2_Pin6, MatrixSentenceType.Pin1_Pin6, MatrixSentenceType.Pin6_Pin8, MatrixSentenceType.Pin10_Pin8, MatrixSentenceType.Pin2_Pin8, MatrixSentenceType.Pin1_Pin8 };
                case MatrixCombinationType.M2: return new MatrixSentenceType[] { MatrixSentenceType.ModeSwitch_Pin6And8, MatrixSentenceType.ModeSwitch_Pin8And6, MatrixSentenceType.Pin2_Pin6, MatrixSentenceType.Pin1_Pin6, MatrixSentenceType.Pin2_Pin8, MatrixSentenceType.Pin1_Pin8 };
                case MatrixCombinationType.M5: return new MatrixSentenceType[] { MatrixSentenceType.ModeSwitch_Pin8And6, MatrixSentenceType.Pin1_Pin6, MatrixSentenceType.Pin6_Pin8, MatrixSentenceType.Pin10_Pin8, MatrixSentenceType.Pin2_Pin8, MatrixSentenceType.Pin1_Pin8 };
                case MatrixCombinationType.M6: return new MatrixSentenceType[] { MatrixSentenceType.ModeSwitch_Pin8And6, MatrixSentenceType.Pin1_Pin6, MatrixSentenceType.Pin1_Pin8 };
                case MatrixCombinationType.Modex2: return new MatrixSentenceType[] { MatrixSentenceType.Pin6_Pin8, MatrixSentenceType.Pin10_Pin8, MatrixSentenceType.Pin2_Pin8, MatrixSentenceType.Pin1_Pin8 };
                default: return new MatrixSentenceType[] { };
            }
        }

        /// <summary>
        /// Maps each of the ten matrix slots to a pin's range keyed by a second pin: B and C
        /// against VDD, A, F, B and C against D, then the same four against E. The range gives both
        /// the table type and the sentence index. true selects MatrixRange_2nd, and the caller
        /// passes true only for page 2; each call returns a new dictionary.
        /// </summary>
        private Dictionary<MatrixSentenceType, RuleOption_PinSentenceRange<int>> GetMatrixCombinationRanges(QToneProject project, bool isModeSwitch)
        {
            return isModeSwitch ? new Dictionary<MatrixSentenceType, RuleOption_PinSentenceRange<int>>()
            {
                {MatrixSentenceType.ModeSwitch_Pin6And8, project.Pins[PinType.B].MatrixRange_2nd[PinType.VDD]},
                {MatrixSentenceType.ModeSwitch_Pin8And6, project.Pins[PinType.C].MatrixRange_2nd[PinType.VDD]},
                {MatrixSentenceType.Pin8_Pin6, project.Pins[PinType.A].MatrixRange_2nd[PinType.D]},
                {MatrixSentenceType.Pin10_Pin6, project.Pins[PinType.F].MatrixRange_2nd[PinType.D]},
                {MatrixSentenceType.Pin2_Pin6, project.Pins[PinType.B].MatrixRange_2nd[PinType.D]},
                {MatrixSentenceType.Pin1_Pin6, project.Pins[PinType.C].MatrixRange_2nd[PinType.D]},
                {MatrixSentenceType.Pin6_Pin8, project.Pins[PinType.A].MatrixRange_2nd[PinType.E]},
                {MatrixSentenceType.Pin10_Pin8, project.Pins[PinType.F].MatrixRange_2nd[PinType.E]},
                {MatrixSentenceType.Pin2_Pin8, project.Pins[PinType.B].MatrixRange_2nd[PinType.E]},
                {MatrixSentenceType.Pin1_Pin8, project.Pins[PinType.C].MatrixRange_2nd[PinType.E]}
            } : new Dictionary<MatrixSentenceType, RuleOption_PinSentenceRange<int>>()
            {
                {MatrixSentenceType.ModeSwitch_Pin6And8, project.Pins[PinType.B].MatrixRange[PinType.VDD]},
                {MatrixSentenceType.ModeSwitch_Pin8And6, project.Pins[PinType.C].MatrixRange[PinType.VDD]},
                {MatrixSentenceType.Pin8_Pin6, project.Pins[PinType.A].MatrixRange[PinType.D]},
                {MatrixSentenceType.Pin10_Pin6, project.Pins[PinType.F].MatrixRange[PinType.D]},
                {MatrixSentenceType.Pin2_Pin6, project.Pins[PinType.B].MatrixRange[PinType.D]},
                {MatrixSentenceType.Pin1_Pin6, project.Pins[PinType.C].MatrixRange[PinType.D]},
                {MatrixSentenceType.Pin6_Pin8, project.Pins[PinType.A].MatrixRange[PinType.E]},
                {MatrixSentenceType.Pin10_Pin8, project.Pins[PinType.F].MatrixRange[PinType.E]},
                {MatrixSentenceType.Pin2_Pin8, project.Pins[PinType.B].MatrixRange[PinType.E]},
                {MatrixSentenceType.Pin1_Pin8, project.Pins[PinType.C].MatrixRange[PinType.E]}
            };
        }

        /// <summary>
        /// Gives each matrix slot's entry number inside an OKY2 table. The values without mode
        /// switch are the mode-switch ones plus 0x20, that is 32 entries later: Pin8_Pin6 is 0x14
        /// (byte 0x28) or 0x34 (byte 0x68) from the table start.
        /// </summary>
        private Dictionary<MatrixSentenceType, int> GetMatrixCombinationSentencesAddress(bool isModeSwitch)
        {
            return isModeSwitch ? new Dictionary<MatrixSentenceType, int>()
            {
                {MatrixSentenceType.ModeSwitch_Pin6And8, 0x12},
                {MatrixSentenceType.ModeSwitch_Pin8And6, 0x13},
                {MatrixSentenceType.Pin8_Pin6, 0x14},
                {MatrixSentenceType.Pin10_Pin6, 0x15},
                {MatrixSentenceType.Pin2_Pin6, 0x16},
                {MatrixSentenceType.Pin1_Pin6, 0x17},
                {MatrixSentenceType.Pin6_Pin8, 0x18},
                {MatrixSentenceType.Pin10_Pin8, 0x19},
                {MatrixSentenceType.Pin2_Pin8, 0x1A},
                {MatrixSentenceType.Pin1_Pin8, 0x1B}
            } : new Dictionary<MatrixSentenceType, int>()
            {
                {MatrixSentenceType.ModeSwitch_Pin6And8, 0x32},
                {MatrixSentenceType.ModeSwitch_Pin8And6, 0x33},
                {MatrixSentenceType.Pin8_Pin6, 0x34},
                {MatrixSentenceType.Pin10_Pin6, 0x35},
                {MatrixSentenceType.Pin2_Pin6, 0x36},
                {MatrixSentenceType.Pin1_Pin6, 0x37},
                {MatrixSentenceType.Pin6_Pin8, 0x38},
                {MatrixSentenceType.Pin10_Pin8, 0x39},
                {MatrixSentenceType.Pin2_Pin8, 0x3A},
                {MatrixSentenceType.Pin1_Pin8, 0x3B}
            };
        }
    }
}
