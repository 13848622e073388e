/*
 * Turns the option bytes and 16-bit step table of a binary image for the NY2CA series into
 * sentence numbers, pin ranges and view options. SpecialOptionSetting drives the work. It derives
 * each step table's range from EvData and sets to -1 any range ruled out by the mode switch or an
 * output OKY2 pin. It then calls AnalysisStep, which reads the 128 step slots at 0x2200 through
 * BinaryReader, sorts the step values of each table into a list and numbers them as sentences.
 * AnalysisStep also records which sentence each jump, pin, POP and matrix slot points to.
 * SpecialOptionSetting then computes ROM use from OtpData and copies the ranges and table choices
 * held in QToneBinFile into BaseViewBinFile options and pins, so it needs AnalysisStep to have
 * filled that shared state first. The IsNeed properties read the current option values to decide
 * which special slots take their own slot position as a sentence index.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Map;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Overrides the NY2 reader's option setting, step analysis, step factory and option register
    /// maps for the NY2CA chip series.
    /// </summary>
    internal sealed class NY2CAPastBinFileReader : absNY2PastBinFileReader
    {
        /// <summary>
        /// File.OpenRead runs while the arguments of the chained constructor are evaluated, so a
        /// missing or unreadable file throws before the stream constructor or the base does any
        /// work.
        /// </summary>
        public NY2CAPastBinFileReader(string fileName)
            : this(File.OpenRead(fileName))
        { }
        /// <summary>
        /// Used when the caller already holds an open stream; the optional tuple, null by default,
        /// goes unchanged to the base as its information argument.
        /// </summary>
        internal NY2CAPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null) : base(inStream, information: information) { }

        /// <summary>
        /// The order of steps matters here. Ranges must be set and adjusted before AnalysisStep,
        /// because its loops are bounded by them. The ROM figures and the option and pin copies
        /// must come after AnalysisStep, because they read the sentences and ranges it fills.
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            // A first-mode range is its option byte shifted right by two, so the low two bits are
            // dropped; for example a byte of 0x7C gives 31, and AnalysisStep then reads positions
            // 0 to 31 of that table.
            QToneBinFile.Range[StepTableType.OKY1] = EvData[0x210d] >> 2;
            QToneBinFile.Range[StepTableType.OKY2] = EvData[0x210e] >> 2;
            // Second-mode ranges are masked to five bits, so they lie in 0 to 31. OKY1 takes bits
            // 2 to 6 of its byte, while OKY2 takes bits 0 to 4 of its own byte with no shift; for
            // example 0x7C gives 31 for OKY1 but 28 for OKY2.
            QToneBinFile.Range_2nd[StepTableType.OKY1] = (EvData[0x211a] >> 2) & 0x001F;
            QToneBinFile.Range_2nd[StepTableType.OKY2] = (EvData[0x211b] >> 0) & 0x001F;

            // With the mode switch off, both second-mode ranges become -1. AnalysisStep then takes
            // its single-mode path, which never reads Range_2nd, and -1 is the value later handed
            // to SetRange for the second mode.
            if (BinFile.GetOption<SwitchType>(OptionItem.ModeSwitch).Value == SwitchType.Disabled)
            {
                QToneBinFile.Range_2nd[StepTableType.OKY1] = -1;
                QToneBinFile.Range_2nd[StepTableType.OKY2] = -1;
            }

            // When the OKY2 pin is an output, both OKY2 ranges become -1. Each OKY2 range loop
            // tests 'i < range + 1', so it runs zero times, and each '(byte)(range + 1)' start of
            // a later lookup loop becomes 0, so every OKY2 position is handled by the step search
            // instead.
            if (this.BaseViewBinFile.Pins[PinType.OKY2].GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.Output)
            {
                QToneBinFile.Range[StepTableType.OKY2] = -1;
                QToneBinFile.Range_2nd[StepTableType.OKY2] = -1;
            }

            // Fills the QToneBinFile sentence tables through SetSentence and sets the jump, pin,
            // POP and matrix sentence ranges that the code below publishes.
            AnalysisStep();

            // With no OTP data, or an empty array, the ROM figure is zero.
            if (OtpData != null && OtpData.Length > 0)
            {
                // Counts sentences over both tables and both modes. When the mode switch is off,
                // AnalysisStep does not fill Sentences_2nd, so that sum adds whatever
                // Sentences_2nd already holds.
                int sentenceCount = Sentences.Sum(sentence => sentence.Value.Count) + Sentences_2nd.Sum(sentence => sentence.Value.Count);
                // The payload starts at 0x500 plus 16 per sentence, rounded up to a multiple of 32
                // by adding one more 16-byte entry when the count is odd. For example 4 sentences
                // give 64 % 32 = 0, so 0x500 + 64 = 0x540; 5 sentences give 80 % 32 = 16, so 0x500
                // + 6 * 16 = 0x560.
                int usedOtpDataStartPos = (sentenceCount * 16) % 32 == 0 ? 0x500 + (sentenceCount * 16) : 0x500 + ((sentenceCount + 1) * 16);
                // ROM use is the number of OtpData elements past that start, doubled; for example
                // a length of 0x1000 with a start of 0x540 gives (0x1000 - 0x540) * 2 = 0x1580.
                long usedOtpDataByteSize = (OtpData.Length - usedOtpDataStartPos) * 2L;
                // A mask chip stores the figure as its recommended ROM use and any other chip
                // stores it as used ROM; this method leaves the other field as it was.
                if (this.BaseViewBinFile.Chip.IsMaskChip)
                    QToneBinFile.QToneBinFileInfo.RecommendedUsedRom = usedOtpDataByteSize;
                else
                    QToneBinFile.QToneBinFileInfo.UsedRom = usedOtpDataByteSize;
            }
            else
            {
                // Zero goes to the same field that the chip kind selects in the branch above.
                if (this.BaseViewBinFile.Chip.IsMaskChip)
                    QToneBinFile.QToneBinFileInfo.RecommendedUsedRom = 0;
                else
                    QToneBinFile.QToneBinFileInfo.UsedRom = 0;
            }

            // Both ROM figures are published as options formatted in hexadecimal, each passing the
            // same value twice. On a mask chip UsedRom is whatever QToneBinFileInfo already held,
            // and on other chips the same holds for RecommendedUsedRom.
            this.BaseViewBinFile.Option.Add<long>(OptionItem.UsedRom, QToneBinFile.QToneBinFileInfo.UsedRom, QToneBinFile.QToneBinFileInfo.UsedRom, "{0:X}");
            this.BaseViewBinFile.Option.Add<long>(OptionItem.RecommendedUsedRom, QToneBinFile.QToneBinFileInfo.RecommendedUsedRom, QToneBinFile.QToneBinFileInfo.RecommendedUsedRom, "{0:X}");

            // Copies each first-mode pin sentence range to the pin of the same type, skipping pin
            // types the view does not contain. The cast to Pin throws if the stored pin is another
            // type.
            foreach (var pin_Sentence in from pin_Sentence in QToneBinFile.Pin_Sentence where this.BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key) select pin_Sentence)
            {
                ((Pin)this.BaseViewBinFile.Pins[pin_Sentence.Key]).SetRange(pin_Sentence.Value, SentencesModeType.First);
            }
            // The same copy for the second mode, passed as SentencesModeType.Second; ranges that
            // AnalysisStep never set are passed on as they are.
            foreach (var pin_Sentence in from pin_Sentence in QToneBinFile.Pin_Sentence_2nd where this.BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key) select pin_Sentence)
            {
                ((Pin)this.BaseViewBinFile.Pins[pin_Sentence.Key]).SetRange(pin_Sentence.Value, SentencesModeType.Second);
            }
            // Links each step table to the pin of the same name so that the table's range can be
            // set on that pin.
            Dictionary<StepTableType, PinType> pinTypeMatchs = new Dictionary<StepTableType, PinType> {
                { StepTableType.OKY1, PinType.OKY1 },
                { StepTableType.OKY2, PinType.OKY2 }
            };
            // Sets each OKY pin's step range for the first mode, including any -1 set above.
            // Tables with no mapped pin, or whose pin is missing from the view, are skipped.
            foreach (var range in from range in QToneBinFile.Range where pinTypeMatchs.ContainsKey(range.Key) where this.BaseViewBinFile.Pins.ContainsKey(pinTypeMatchs[range.Key]) select range)
                ((Pin)this.BaseViewBinFile.Pins[pinTypeMatchs[range.Key]]).SetRange(range.Value, range.Key, SentencesModeType.First);
            // The second-mode counterpart; with the mode switch off, both values passed here are
            // -1.
            foreach (var range in from range in QToneBinFile.Range_2nd where pinTypeMatchs.ContainsKey(range.Key) where this.BaseViewBinFile.Pins.ContainsKey(pinTypeMatchs[range.Key]) select range)
                ((Pin)this.BaseViewBinFile.Pins[pinTypeMatchs[range.Key]]).SetRange(range.Value, range.Key, SentencesModeType.Second);

            // Pairs every first- and second-mode matrix, POP and jump option with its NYRange.
            // Each cast requires the stored range to be an NYRange.
            Dictionary<OptionItem, NYRange> sentenceItem = new Dictionary<OptionItem, NYRange> {
                { OptionItem.Matrix_VDD_IO1_Sentence, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_VDD_IO1] }, { OptionItem.Matrix_VDD_IO2_Sentence, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_VDD_IO2] },
                { OptionItem.Matrix_IO3_OKY1_Sentence, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO3_OKY1] }, { OptionItem.Matrix_IO3_OKY2_Sentence, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO3_OKY2] }, { OptionItem.Matrix_IO3_IO1_Sentence, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO3_IO1] }, { OptionItem.Matrix_IO3_IO2_Sentence, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO3_IO2] },
                { OptionItem.Matrix_IO4_OKY1_Sentence, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO4_OKY1] }, { OptionItem.Matrix_IO4_OKY2_Sentence, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO4_OKY2] }, { OptionItem.Matrix_IO4_IO1_Sentence, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO4_IO1] }, { OptionItem.Matrix_IO4_IO2_Sentence, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO4_IO2] },
                { OptionItem.POP_Sentence, (NYRange)QToneBinFile.POP_Sentence }, { OptionItem.Jump_Sentence, (NYRange)QToneBinFile.Jump_Sentence },
                { OptionItem.Matrix_VDD_IO1_Sentence_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_VDD_IO1] }, { OptionItem.Matrix_VDD_IO2_Sentence_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_VDD_IO2] },
                { OptionItem.Matrix_IO3_OKY1_Sentence_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO3_OKY1] }, { OptionItem.Matrix_IO3_OKY2_Sentence_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO3_OKY2] }, { OptionItem.Matrix_IO3_IO1_Sentence_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO3_IO1] }, { OptionItem.Matrix_IO3_IO2_Sentence_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO3_IO2] },
                { OptionItem.Matrix_IO4_OKY1_Sentence_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO4_OKY1] }, { OptionItem.Matrix_IO4_OKY2_Sentence_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO4_OKY2] }, { OptionItem.Matrix_IO4_IO1_Sentence_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO4_IO1] }, { OptionItem.Matrix_IO4_IO2_Sentence_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO4_IO2] },
                { OptionItem.POP_Sentence_2nd, (NYRange)QToneBinFile.POP_Sentence_2nd }, { OptionItem.Jump_Sentence_2nd, (NYRange)QToneBinFile.Jump_Sentence_2nd }
            };

            // Each option gets the sentence index AnalysisStep stored, passed as both value
            // arguments.
            foreach (var add in sentenceItem)
                this.BaseViewBinFile.Option.Add(add.Key, add.Value.Range, add.Value.Range);

            // A second pass over the same ranges publishes which step table each sentence lies in;
            // the third argument is 1 when that table is OKY1 and 0 otherwise.
            foreach (var add in new Dictionary<OptionItem, NYRange> {
                { OptionItem.Matrix_VDD_IO1_Sentence_StepTableType, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_VDD_IO1] }, { OptionItem.Matrix_VDD_IO2_Sentence_StepTableType, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_VDD_IO2] },
                { OptionItem.Matrix_IO3_OKY1_Sentence_StepTableType, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO3_OKY1] }, { OptionItem.Matrix_IO3_OKY2_Sentence_StepTableType, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO3_OKY2] }, { OptionItem.Matrix_IO3_IO1_Sentence_StepTableType, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO3_IO1] }, { OptionItem.Matrix_IO3_IO2_Sentence_StepTableType, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO3_IO2] },
                { OptionItem.Matrix_IO4_OKY1_Sentence_StepTableType, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO4_OKY1] }, { OptionItem.Matrix_IO4_OKY2_Sentence_StepTableType, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO4_OKY2] }, { OptionItem.Matrix_IO4_IO1_Sentence_StepTableType, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO4_IO1] }, { OptionItem.Matrix_IO4_IO2_Sentence_StepTableType, (NYRange)QToneBinFile.Matrix_Sentence[MatrixSentenceType.Matrix_IO4_IO2] },
                { OptionItem.POP_Sentence_StepTableType, (NYRange)QToneBinFile.POP_Sentence }, { OptionItem.Jump_Sentence_StepTableType, (NYRange)QToneBinFile.Jump_Sentence },
                { OptionItem.Matrix_VDD_IO1_Sentence_StepTableType_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_VDD_IO1] }, { OptionItem.Matrix_VDD_IO2_Sentence_StepTableType_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_VDD_IO2] },
                { OptionItem.Matrix_IO3_OKY1_Sentence_StepTableType_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO3_OKY1] }, { OptionItem.Matrix_IO3_OKY2_Sentence_StepTableType_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO3_OKY2] }, { OptionItem.Matrix_IO3_IO1_Sentence_StepTableType_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO3_IO1] }, { OptionItem.Matrix_IO3_IO2_Sentence_StepTableType_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO3_IO2] },
                { OptionItem.Matrix_IO4_OKY1_Sentence_StepTableType_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO4_OKY1] }, { OptionItem.Matrix_IO4_OKY2_Sentence_StepTableType_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO4_OKY2] }, { OptionItem.Matrix_IO4_IO1_Sentence_StepTableType_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO4_IO1] }, { OptionItem.Matrix_IO4_IO2_Sentence_StepTableType_2nd, (NYRange)QToneBinFile.Matrix_Sentence_2nd[MatrixSentenceType.Matrix_IO4_IO2] },
                { OptionItem.POP_Sentence_StepTableType_2nd, (NYRange)QToneBinFile.POP_Sentence_2nd }, { OptionItem.Jump_Sentence_StepTableType_2nd, (NYRange)QToneBinFile.Jump_Sentence_2nd }
            })
                this.BaseViewBinFile.Option.Add(add.Key, add.Value.StepTableType, add.Value.StepTableType == StepTableType.OKY1 ? 1 : 0);

            // Publishes this series' sentence limit of 64 as an option.
            this.BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, this.MaxSentenceCount, this.MaxSentenceCount);
        }
        /// <summary>
        /// Reads 128 big-endian step slots at 0x2200, slot n at byte offset 0x2200 + 2n. With the
        /// mode switch on there are four tables of 32 slots: OKY1 first mode 0x00-0x1F, OKY1 second
        /// mode 0x20-0x3F, OKY2 first mode 0x40-0x5F, OKY2 second mode 0x60-0x7F. With it off, OKY1
        /// uses 0x00-0x3F and OKY2 uses 0x40-0x7F. Each table's steps are sorted and numbered as
        /// sentences, and special slots past a table's range are matched to those numbers.
        /// </summary>
        protected override void AnalysisStep()
        {
            // Two-mode path; it ends with a return, so the single-mode block below runs only when
            // the switch is not Enabled.
            if (BinFile.GetOption<SwitchType>(OptionItem.ModeSwitch).Value == SwitchType.Enabled)
            {
                // Per-mode lists of step values for each table. A step's position in its sorted
                // list is the order handed to SetSentence, and the later lookups search these same
                // lists to turn a step back into that number.
                Dictionary<StepTableType, List<ushort>> dic_1st = new Dictionary<StepTableType, List<ushort>> {
                    { StepTableType.OKY1, new List<ushort>() }, { StepTableType.OKY2, new List<ushort>() }
                }, dic_2nd = new Dictionary<StepTableType, List<ushort>> {
                    { StepTableType.OKY1, new List<ushort>() }, { StepTableType.OKY2, new List<ushort>() }
                };

                // OKY1 1st
                for (byte i = 0; i < QToneBinFile.Range[StepTableType.OKY1] + 1; i++)
                {
                    // Position i of the OKY1 first-mode table, read for i from 0 up to the range
                    // inclusive.
                    BinaryReader.BaseStream.Position = 0x2200 + i * 2;
                    // BinaryReader.ReadUInt16 reads little-endian, so the swap gives the
                    // big-endian value of the two bytes; for example bytes 0x01 0x20 read as
                    // 0x2001 and become 0x0120.
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    // 0xFFFF marks an empty slot, which adds no step and sets no range.
                    if (step != 0xFFFF)
                    {
                        // This range loop adds without checking for a value already listed; only
                        // the full scans below test IndexOf first.
                        dic_1st[StepTableType.OKY1].Add(step);
                        // Positions 26 to 31 are special slots. When such a slot is in range and
                        // its IsNeed property holds, its sentence index is the position itself,
                        // with OKY1 as its table. Each 'continue' just moves on to the next slot,
                        // because nothing follows the switch.
                        switch (i)
                        {
                            case 26:
                                // Position 26 feeds Jump_Sentence and needs Alarm_Snooze enabled.
                                // Positions 27 to 30 feed the IO1 to IO4 pin sentences and
                                // position 31 feeds POP, each gated by its own IsNeed property.
                                if (!IsNeed_Jump_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Jump_Sentence).Range = i;
                                ((NYRange)QToneBinFile.Jump_Sentence).StepTableType = StepTableType.OKY1;
                                break;
                            case 27:
                                if (!IsNeed_IO1_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO1]).Range = i;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO1]).StepTableType = StepTableType.OKY1;
                                break;
                            case 28:
                                if (!IsNeed_IO2_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO2]).Range = i;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO2]).StepTableType = StepTableType.OKY1;
                                break;
                            case 29:
                                if (!IsNeed_IO3_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO3]).Range = i;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO3]).StepTableType = StepTableType.OKY1;
                                break;
                            case 30:
                                if (!IsNeed_IO4_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO4]).Range = i;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO4]).StepTableType = StepTableType.OKY1;
                                break;
                            case 31:
                                if (!IsNeed_POP_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.POP_Sentence).Range = i;
                                ((NYRange)QToneBinFile.POP_Sentence).StepTableType = StepTableType.OKY1;
                                break;
                        }
                    }
                }

                // Slot 0x40 (offset 0x2280) holds the first OKY2 first-mode step; leftover steps
                // below it still count as OKY1.
                BinaryReader.BaseStream.Position = 0x2280;
                ushort step_otp_start = SwapValue(BinaryReader.ReadUInt16());
                // Slot 0x20 (offset 0x2240) holds the first OKY1 second-mode step, which bounds
                // all first-mode steps from above.
                BinaryReader.BaseStream.Position = 0x2240;
                ushort step_total_max = SwapValue(BinaryReader.ReadUInt16());
                // If the OKY2 first-mode table starts empty, OKY1 steps extend up to the start of
                // the second mode instead.
                if (step_otp_start == 0xFFFF)
                    step_otp_start = step_total_max;
                // Scans all 128 slots, so a step that appears in slots outside the range loop, or
                // in other tables, still joins the OKY1 list when it is below step_otp_start. For
                // example, with step_otp_start 0x30, an unlisted 0x12 is added, while 0x30 and
                // 0x45 are not.
                for (byte i = 0; i < 128; i++)
                {
                    BinaryReader.BaseStream.Position = 0x2200 + i * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    // IndexOf stops a value that is already listed from being added again by this
                    // scan.
                    if (step != 0xFFFF && step < step_otp_start && dic_1st[StepTableType.OKY1].IndexOf(step) == -1)
                        dic_1st[StepTableType.OKY1].Add(step);
                }

                // Sorting before numbering makes sentence numbers follow step order; for example
                // steps 0x20, 0x05, 0x11 become sentences 0, 1 and 2 for 0x05, 0x11 and 0x20.
                dic_1st[StepTableType.OKY1].Sort();
                byte order = 0;
                foreach (var add in dic_1st[StepTableType.OKY1])
                {
                    // order counts from 0 in sorted order and is the sentence number that the
                    // special-slot lookups later recover with SearchSentenceIndex.
                    SetSentence(order, add, QToneBinFile.Sentences[StepTableType.OKY1]);
                    ++order;
                }
                // First-mode matrix slots are 0x52-0x5B, that is positions 0x12-0x1B of the OKY2
                // first-mode table. This map records whether each matrix sentence is needed, with
                // the IsNeed values read once, when the map is built.
                Dictionary<byte, bool> isNeedMatrixSentenceCache = new Dictionary<byte, bool> {
                    { 0x52, IsNeedMatrix_VDD_IO1_Sentence }, { 0x53, IsNeedMatrix_VDD_IO2_Sentence },
                    { 0x54, IsNeedMatrix_IO3_OKY1_Sentence }, { 0x55, IsNeedMatrix_IO3_OKY2_Sentence }, { 0x56, IsNeedMatrix_IO3_IO1_Sentence }, { 0x57, IsNeedMatrix_IO3_IO2_Sentence },
                    { 0x58, IsNeedMatrix_IO4_OKY1_Sentence }, { 0x59, IsNeedMatrix_IO4_OKY2_Sentence }, { 0x5A, IsNeedMatrix_IO4_IO1_Sentence }, { 0x5B, IsNeedMatrix_IO4_IO2_Sentence }
                };
                // Maps the same slot numbers to the matrix sentence kind each one fills.
                Dictionary<byte, MatrixSentenceType> matrixSentenceCache = new Dictionary<byte, MatrixSentenceType> {
                    { 0x52, MatrixSentenceType.Matrix_VDD_IO1 }, { 0x53, MatrixSentenceType.Matrix_VDD_IO2 },
                    { 0x54, MatrixSentenceType.Matrix_IO3_OKY1 }, { 0x55, MatrixSentenceType.Matrix_IO3_OKY2 }, { 0x56, MatrixSentenceType.Matrix_IO3_IO1 }, { 0x57, MatrixSentenceType.Matrix_IO3_IO2 },
                    { 0x58, MatrixSentenceType.Matrix_IO4_OKY1 }, { 0x59, MatrixSentenceType.Matrix_IO4_OKY2 }, { 0x5A, MatrixSentenceType.Matrix_IO4_IO1 }, { 0x5B, MatrixSentenceType.Matrix_IO4_IO2 }
                };

                // OKY2 1st
                for (byte i = 0; i < QToneBinFile.Range[StepTableType.OKY2] + 1; i++)
                {
                    // Slot i + 0x40 is position i of the OKY2 first-mode table.
                    BinaryReader.BaseStream.Position = 0x2200 + (i + 0x40) * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    if (step != 0xFFFF)
                    {
                        dic_1st[StepTableType.OKY2].Add(step);
                        // A non-empty, in-range matrix slot whose sentence is needed records its
                        // position i as the sentence index, with OKY2 as its table. For example
                        // slot 0x54 at i = 0x14 sets Matrix_IO3_OKY1 to 20 when the matrix
                        // combination is anything but No.
                        if (isNeedMatrixSentenceCache.ContainsKey((byte)(i + 0x40)) && matrixSentenceCache.ContainsKey((byte)(i + 0x40)) && isNeedMatrixSentenceCache[(byte)(i + 0x40)])
                        {
                            ((NYRange)QToneBinFile.Matrix_Sentence[matrixSentenceCache[(byte)(i + 0x40)]]).Range = i;
                            ((NYRange)QToneBinFile.Matrix_Sentence[matrixSentenceCache[(byte)(i + 0x40)]]).StepTableType = StepTableType.OKY2;
                        }
                    }
                }

                // Leftover steps above the largest OKY1 first-mode step and below step_total_max
                // become OKY2 first-mode sentences, so OKY2 takes the steps between the two.
                for (byte i = 0; i < 128; i++)
                {
                    BinaryReader.BaseStream.Position = 0x2200 + i * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    // The OKY1 list is sorted, so its last element is its largest. Reading that
                    // element requires the list to hold at least one step.
                    if (step != 0xFFFF && dic_1st[StepTableType.OKY1][dic_1st[StepTableType.OKY1].Count - 1] < step && step < step_total_max && dic_1st[StepTableType.OKY2].IndexOf(step) == -1)
                        dic_1st[StepTableType.OKY2].Add(step);
                }
                dic_1st[StepTableType.OKY2].Sort();

                // OKY2 numbering starts again at 0, apart from OKY1, so a sentence is identified
                // by both its number and its table.
                order = 0;
                foreach (var add in dic_1st[StepTableType.OKY2])
                {
                    SetSentence(order, add, QToneBinFile.Sentences[StepTableType.OKY2]);
                    ++order;
                }

                // OKY1 2nd
                for (byte i = 0; i < QToneBinFile.Range_2nd[StepTableType.OKY1] + 1; i++)
                {
                    // Slot i + 0x20 is position i of the OKY1 second-mode table, read up to
                    // Range_2nd, which its five-bit mask keeps at 31 or less.
                    BinaryReader.BaseStream.Position = 0x2200 + (i + 0x20) * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    if (step != 0xFFFF)
                    {
                        dic_2nd[StepTableType.OKY1].Add(step);
                        // The switch tests the slot number, so cases 58 to 63 (0x3A-0x3F) are
                        // positions 26 to 31 of this table, the same special positions as in the
                        // first mode. The index stored is the position i, not the slot number.
                        switch (i + 0x20)
                        {
                            case 58:
                                if (!IsNeed_Jump_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Jump_Sentence_2nd).Range = i;
                                ((NYRange)QToneBinFile.Jump_Sentence_2nd).StepTableType = StepTableType.OKY1;
                                break;
                            case 59:
                                if (!IsNeed_IO1_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO1]).Range = i;
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO1]).StepTableType = StepTableType.OKY1;
                                break;
                            case 60:
                                if (!IsNeed_IO2_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO2]).Range = i;
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO2]).StepTableType = StepTableType.OKY1;
                                break;
                            case 61:
                                if (!IsNeed_IO3_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO3]).Range = i;
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO3]).StepTableType = StepTableType.OKY1;
                                break;
                            case 62:
                                if (!IsNeed_IO4_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO4]).Range = i;
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO4]).StepTableType = StepTableType.OKY1;
                                break;
                            case 63:
                                if (!IsNeed_POP_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.POP_Sentence_2nd).Range = i;
                                ((NYRange)QToneBinFile.POP_Sentence_2nd).StepTableType = StepTableType.OKY1;
                                break;
                        }
                    }
                }

                // Slot 0x60 (offset 0x22C0) holds the first OKY2 second-mode step and bounds OKY1
                // second-mode steps from above. No fallback is applied here when it is empty, so
                // 0xFFFF then admits every non-empty step at or above step_total_max.
                BinaryReader.BaseStream.Position = 0x22C0;
                ushort step_max = SwapValue(BinaryReader.ReadUInt16());
                for (byte i = 0; i < 128; i++)
                {
                    BinaryReader.BaseStream.Position = 0x2200 + i * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    // OKY1 second-mode sentences take leftover steps from step_total_max up to,
                    // but not including, step_max; for example with bounds 0x40 and 0x60, 0x40
                    // joins and 0x60 does not.
                    if (step != 0xFFFF && step_total_max <= step && step < step_max && dic_2nd[StepTableType.OKY1].IndexOf(step) == -1)
                        dic_2nd[StepTableType.OKY1].Add(step);
                }

                dic_2nd[StepTableType.OKY1].Sort();
                order = 0;
                foreach (var add in dic_2nd[StepTableType.OKY1])
                {
                    SetSentence(order, add, QToneBinFile.Sentences_2nd[StepTableType.OKY1]);
                    ++order;
                }

                // OKY2 2nd
                isNeedMatrixSentenceCache = new Dictionary<byte, bool> {
                    { 0x72, IsNeedMatrix_VDD_IO1_Sentence }, { 0x73, IsNeedMatrix_VDD_IO2_Sentence },
                    { 0x74, IsNeedMatrix_IO3_OKY1_Sentence }, { 0x75, IsNeedMatrix_IO3_OKY2_Sentence }, { 0x76, IsNeedMatrix_IO3_IO1_Sentence }, { 0x77, IsNeedMatrix_IO3_IO2_Sentence },
                    { 0x78, IsNeedMatrix_IO4_OKY1_Sentence }, { 0x79, IsNeedMatrix_IO4_OKY2_Sentence }, { 0x7A, IsNeedMatrix_IO4_IO1_Sentence }, { 0x7B, IsNeedMatrix_IO4_IO2_Sentence }
                };
                // Second-mode matrix slots are 0x72-0x7B, the same positions 0x12-0x1B within the
                // OKY2 second-mode table. They map to the same matrix kinds but are stored in
                // Matrix_Sentence_2nd.
                matrixSentenceCache = new Dictionary<byte, MatrixSentenceType> {
                    { 0x72, MatrixSentenceType.Matrix_VDD_IO1 }, { 0x73, MatrixSentenceType.Matrix_VDD_IO2 },
                    { 0x74, MatrixSentenceType.Matrix_IO3_OKY1 }, { 0x75, MatrixSentenceType.Matrix_IO3_OKY2 }, { 0x76, MatrixSentenceType.Matrix_IO3_IO1 }, { 0x77, MatrixSentenceType.Matrix_IO3_IO2 },
                    { 0x78, MatrixSentenceType.Matrix_IO4_OKY1 }, { 0x79, MatrixSentenceType.Matrix_IO4_OKY2 }, { 0x7A, MatrixSentenceType.Matrix_IO4_IO1 }, { 0x7B, MatrixSentenceType.Matrix_IO4_IO2 }
                };

                // Bounded by the five-bit Range_2nd, so this reads at most positions 0 to 31,
                // which are slots 0x60 to 0x7F.
                for (byte i = 0; i < QToneBinFile.Range_2nd[StepTableType.OKY2] + 1; i++)
                {
                    BinaryReader.BaseStream.Position = 0x2200 + (i + 0x60) * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    if (step != 0xFFFF)
                    {
                        dic_2nd[StepTableType.OKY2].Add(step);
                        if (isNeedMatrixSentenceCache.ContainsKey((byte)(i + 0x60)) && matrixSentenceCache.ContainsKey((byte)(i + 0x60)) && isNeedMatrixSentenceCache[(byte)(i + 0x60)])
                        {
                            ((NYRange)QToneBinFile.Matrix_Sentence_2nd[matrixSentenceCache[(byte)(i + 0x60)]]).Range = i;
                            ((NYRange)QToneBinFile.Matrix_Sentence_2nd[matrixSentenceCache[(byte)(i + 0x60)]]).StepTableType = StepTableType.OKY2;
                        }
                    }
                }
                // OKY2 second-mode sentences take every unlisted leftover step above the largest
                // OKY1 second-mode step, with no upper bound other than the empty marker.
                for (byte i = 0; i < 128; i++)
                {
                    BinaryReader.BaseStream.Position = 0x2200 + i * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    // Like the first-mode OKY2 scan, this reads the last OKY1 second-mode entry,
                    // so it requires that list to be non-empty.
                    if (step != 0xFFFF && dic_2nd[StepTableType.OKY1][dic_2nd[StepTableType.OKY1].Count - 1] < step && dic_2nd[StepTableType.OKY2].IndexOf(step) == -1)
                        dic_2nd[StepTableType.OKY2].Add(step);
                }

                dic_2nd[StepTableType.OKY2].Sort();

                order = 0;
                foreach (var add in dic_2nd[StepTableType.OKY2])
                {
                    SetSentence(order, add, QToneBinFile.Sentences_2nd[StepTableType.OKY2]);
                    ++order;
                }

                // 1st OKY1
                for (byte i = (byte)(QToneBinFile.Range[StepTableType.OKY1] + 1); i < 0x20; i++)
                {
                    // Positions past the OKY1 first-mode range were skipped by the range loop. For
                    // the special positions 26 to 31, the step held here is matched against the
                    // first-mode lists to find which sentence it plays.
                    BinaryReader.BaseStream.Position = 0x2200 + i * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    if (step != 0xFFFF)
                    {
                        // No IsNeed check applies on this pass. A non-empty special slot takes the
                        // index and table that the two searches return; for example a step found
                        // at index 3 of the sorted OKY2 list gives range 3 and table OKY2.
                        switch (i)
                        {
                            case 26:
                                ((NYRange)QToneBinFile.Jump_Sentence).Range = SearchSentenceIndex(step, dic_1st);
                                ((NYRange)QToneBinFile.Jump_Sentence).StepTableType = SearchStepTableType(step, dic_1st);
                                break;
                            case 27:
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO1]).Range = SearchSentenceIndex(step, dic_1st);
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO1]).StepTableType = SearchStepTableType(step, dic_1st);
                                break;
                            case 28:
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO2]).Range = SearchSentenceIndex(step, dic_1st);
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO2]).StepTableType = SearchStepTableType(step, dic_1st);
                                break;
                            case 29:
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO3]).Range = SearchSentenceIndex(step, dic_1st);
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO3]).StepTableType = SearchStepTableType(step, dic_1st);
                                break;
                            case 30:
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO4]).Range = SearchSentenceIndex(step, dic_1st);
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO4]).StepTableType = SearchStepTableType(step, dic_1st);
                                break;
                            case 31:
                                ((NYRange)QToneBinFile.POP_Sentence).Range = SearchSentenceIndex(step, dic_1st);
                                ((NYRange)QToneBinFile.POP_Sentence).StepTableType = SearchStepTableType(step, dic_1st);
                                break;
                        }
                    }
                }
                // 2nd OKY1
                for (byte i = (byte)(QToneBinFile.Range_2nd[StepTableType.OKY1] + 1); i < 0x20; i++)
                {
                    // The same lookup for OKY1 second-mode positions past Range_2nd, slots 0x20 +
                    // i, matched against the second-mode lists.
                    BinaryReader.BaseStream.Position = 0x2200 + (i + 0x20) * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    if (step != 0xFFFF)
                    {
                        // Cases 58 to 63 are again positions 26 to 31 of the second-mode table.
                        switch (i + 0x20)
                        {
                            case 58:
                                ((NYRange)QToneBinFile.Jump_Sentence_2nd).Range = SearchSentenceIndex(step, dic_2nd);
                                ((NYRange)QToneBinFile.Jump_Sentence_2nd).StepTableType = SearchStepTableType(step, dic_2nd);
                                break;
                            case 59:
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO1]).Range = SearchSentenceIndex(step, dic_2nd);
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO1]).StepTableType = SearchStepTableType(step, dic_2nd);
                                break;
                            case 60:
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO2]).Range = SearchSentenceIndex(step, dic_2nd);
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO2]).StepTableType = SearchStepTableType(step, dic_2nd);
                                break;
                            case 61:
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO3]).Range = SearchSentenceIndex(step, dic_2nd);
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO3]).StepTableType = SearchStepTableType(step, dic_2nd);
                                break;
                            case 62:
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO4]).Range = SearchSentenceIndex(step, dic_2nd);
                                ((NYRange)QToneBinFile.Pin_Sentence_2nd[PinType.IO4]).StepTableType = SearchStepTableType(step, dic_2nd);
                                break;
                            case 63:
                                ((NYRange)QToneBinFile.POP_Sentence_2nd).Range = SearchSentenceIndex(step, dic_2nd);
                                ((NYRange)QToneBinFile.POP_Sentence_2nd).StepTableType = SearchStepTableType(step, dic_2nd);
                                break;
                        }
                    }
                }

                // Built again because matrixSentenceCache last held the second-mode slots
                // 0x72-0x7B.
                matrixSentenceCache = new Dictionary<byte, MatrixSentenceType> {
                    { 0x52, MatrixSentenceType.Matrix_VDD_IO1 }, { 0x53, MatrixSentenceType.Matrix_VDD_IO2 },
                    { 0x54, MatrixSentenceType.Matrix_IO3_OKY1 }, { 0x55, MatrixSentenceType.Matrix_IO3_OKY2 }, { 0x56, MatrixSentenceType.Matrix_IO3_IO1 }, { 0x57, MatrixSentenceType.Matrix_IO3_IO2 },
                    { 0x58, MatrixSentenceType.Matrix_IO4_OKY1 }, { 0x59, MatrixSentenceType.Matrix_IO4_OKY2 }, { 0x5A, MatrixSentenceType.Matrix_IO4_IO1 }, { 0x5B, MatrixSentenceType.Matrix_IO4_IO2 }
                };
                // OKY2 first-mode positions past the range. When the range is -1 for an output
                // OKY2 pin, the start is (byte)0, so all 32 positions are looked up here.
                for (byte i = (byte)(QToneBinFile.Range[StepTableType.OKY2] + 1); i < 0x20; i++)
                {
                    BinaryReader.BaseStream.Position = 0x2200 + (i + 0x40) * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    // Only membership in the slot map is tested here, not whether the matrix
                    // sentence is needed. The search covers both first-mode lists and throws if
                    // the step is in neither.
                    if (step != 0xFFFF && matrixSentenceCache.ContainsKey((byte)(i + 0x40)))
                    {
                        ((NYRange)QToneBinFile.Matrix_Sentence[matrixSentenceCache[(byte)(i + 0x40)]]).Range = SearchSentenceIndex(step, dic_1st);
                        ((NYRange)QToneBinFile.Matrix_Sentence[matrixSentenceCache[(byte)(i + 0x40)]]).StepTableType = SearchStepTableType(step, dic_1st);
                    }
                }
                // 2nd OKY2
                matrixSentenceCache = new Dictionary<byte, MatrixSentenceType> {
                    { 0x72, MatrixSentenceType.Matrix_VDD_IO1 }, { 0x73, MatrixSentenceType.Matrix_VDD_IO2 },
                    { 0x74, MatrixSentenceType.Matrix_IO3_OKY1 }, { 0x75, MatrixSentenceType.Matrix_IO3_OKY2 }, { 0x76, MatrixSentenceType.Matrix_IO3_IO1 }, { 0x77, MatrixSentenceType.Matrix_IO3_IO2 },
                    { 0x78, MatrixSentenceType.Matrix_IO4_OKY1 }, { 0x79, MatrixSentenceType.Matrix_IO4_OKY2 }, { 0x7A, MatrixSentenceType.Matrix_IO4_IO1 }, { 0x7B, MatrixSentenceType.Matrix_IO4_IO2 }
                };
                // OKY2 second-mode positions past Range_2nd; a range of -1 again starts the loop
                // at 0.
                for (byte i = (byte)(QToneBinFile.Range_2nd[StepTableType.OKY2] + 1); i < 0x20; i++)
                {
                    BinaryReader.BaseStream.Position = 0x2200 + (i + 0x60) * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    // Slots 0x72-0x7B are resolved against the second-mode lists and stored in
                    // Matrix_Sentence_2nd.
                    if (step != 0xFFFF && matrixSentenceCache.ContainsKey((byte)(i + 0x60)))
                    {
                        ((NYRange)QToneBinFile.Matrix_Sentence_2nd[matrixSentenceCache[(byte)(i + 0x60)]]).Range = SearchSentenceIndex(step, dic_2nd);
                        ((NYRange)QToneBinFile.Matrix_Sentence_2nd[matrixSentenceCache[(byte)(i + 0x60)]]).StepTableType = SearchStepTableType(step, dic_2nd);
                    }
                }
                // Ends the two-mode path so that the single-mode block is skipped.
                return;
            }

            {
                // Single-mode path: one 64-slot table per key, OKY1 at 0x00-0x3F and OKY2 at
                // 0x40-0x7F. Only first-mode lists and sentences are built; Range_2nd and
                // Sentences_2nd are not touched.
                Dictionary<StepTableType, List<ushort>> dic_1st = new Dictionary<StepTableType, List<ushort>> {
                    { StepTableType.OKY1, new List<ushort>() }, { StepTableType.OKY2, new List<ushort>() }
                };
                // Reads OKY1 positions 0 to Range. The special positions here are 58 to 63, the
                // last six of the 64-slot table, instead of 26 to 31.
                for (byte i = 0; i < QToneBinFile.Range[StepTableType.OKY1] + 1; i++)
                {
                    BinaryReader.BaseStream.Position = 0x2200 + i * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    if (step != 0xFFFF)
                    {
                        dic_1st[StepTableType.OKY1].Add(step);
                        // The IsNeed gates and the effect of 'continue' match the two-mode path;
                        // the index stored is the slot position i.
                        switch (i)
                        {
                            case 58:
                                if (!IsNeed_Jump_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Jump_Sentence).Range = i;
                                ((NYRange)QToneBinFile.Jump_Sentence).StepTableType = StepTableType.OKY1;
                                break;
                            case 59:
                                if (!IsNeed_IO1_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO1]).Range = i;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO1]).StepTableType = StepTableType.OKY1;
                                break;
                            case 60:
                                if (!IsNeed_IO2_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO2]).Range = i;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO2]).StepTableType = StepTableType.OKY1;
                                break;
                            case 61:
                                if (!IsNeed_IO3_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO3]).Range = i;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO3]).StepTableType = StepTableType.OKY1;
                                break;
                            case 62:
                                if (!IsNeed_IO4_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO4]).Range = i;
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO4]).StepTableType = StepTableType.OKY1;
                                break;
                            case 63:
                                if (!IsNeed_POP_Sentence)
                                    continue;
                                ((NYRange)QToneBinFile.POP_Sentence).Range = i;
                                ((NYRange)QToneBinFile.POP_Sentence).StepTableType = StepTableType.OKY1;
                                break;
                        }
                    }
                }

                // Slot 0x40 (offset 0x2280), the first OKY2 step, splits the leftover steps: those
                // below it go to OKY1 and those at or above it go to OKY2. If it is empty, 0xFFFF
                // puts every non-empty step in OKY1 and none in OKY2.
                BinaryReader.BaseStream.Position = 0x2280;
                ushort step_max = SwapValue(BinaryReader.ReadUInt16());
                for (byte i = 0; i < 128; i++)
                {
                    BinaryReader.BaseStream.Position = 0x2200 + i * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    // As in the two-mode scan, IndexOf stops a value already listed from being
                    // added again.
                    if (step != 0xFFFF && step < step_max && dic_1st[StepTableType.OKY1].IndexOf(step) == -1)
                        dic_1st[StepTableType.OKY1].Add(step);
                }

                dic_1st[StepTableType.OKY1].Sort();
                byte order = 0;
                foreach (var add in dic_1st[StepTableType.OKY1])
                {
                    SetSentence(order, add, QToneBinFile.Sentences[StepTableType.OKY1]);
                    ++order;
                }
                // Single-mode matrix slots are 0x72-0x7B, that is positions 0x32-0x3B near the end
                // of OKY2's 64-slot table.
                Dictionary<byte, bool> isNeedMatrixSentenceCache = new Dictionary<byte, bool> {
                    { 0x72, IsNeedMatrix_VDD_IO1_Sentence }, { 0x73, IsNeedMatrix_VDD_IO2_Sentence },
                    { 0x74, IsNeedMatrix_IO3_OKY1_Sentence }, { 0x75, IsNeedMatrix_IO3_OKY2_Sentence }, { 0x76, IsNeedMatrix_IO3_IO1_Sentence }, { 0x77, IsNeedMatrix_IO3_IO2_Sentence },
                    { 0x78, IsNeedMatrix_IO4_OKY1_Sentence }, { 0x79, IsNeedMatrix_IO4_OKY2_Sentence }, { 0x7A, IsNeedMatrix_IO4_IO1_Sentence }, { 0x7B, IsNeedMatrix_IO4_IO2_Sentence }
                };
                Dictionary<byte, MatrixSentenceType> matrixSentenceCache = new Dictionary<byte, MatrixSentenceType> {
                    { 0x72, MatrixSentenceType.Matrix_VDD_IO1 }, { 0x73, MatrixSentenceType.Matrix_VDD_IO2 },
                    { 0x74, MatrixSentenceType.Matrix_IO3_OKY1 }, { 0x75, MatrixSentenceType.Matrix_IO3_OKY2 }, { 0x76, MatrixSentenceType.Matrix_IO3_IO1 }, { 0x77, MatrixSentenceType.Matrix_IO3_IO2 },
                    { 0x78, MatrixSentenceType.Matrix_IO4_OKY1 }, { 0x79, MatrixSentenceType.Matrix_IO4_OKY2 }, { 0x7A, MatrixSentenceType.Matrix_IO4_IO1 }, { 0x7B, MatrixSentenceType.Matrix_IO4_IO2 }
                };

                // Slot i + 0x40 is position i of the OKY2 table, read up to its range inclusive.
                for (byte i = 0; i < QToneBinFile.Range[StepTableType.OKY2] + 1; i++)
                {
                    BinaryReader.BaseStream.Position = 0x2200 + (i + 0x40) * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    if (step != 0xFFFF)
                    {
                        dic_1st[StepTableType.OKY2].Add(step);
                        // For example, position i = 0x34 is slot 0x74 and, when the matrix
                        // combination is not No, sets Matrix_IO3_OKY1 to 52 with table OKY2.
                        if (isNeedMatrixSentenceCache.ContainsKey((byte)(i + 0x40)) && matrixSentenceCache.ContainsKey((byte)(i + 0x40)) && isNeedMatrixSentenceCache[(byte)(i + 0x40)])
                        {
                            ((NYRange)QToneBinFile.Matrix_Sentence[matrixSentenceCache[(byte)(i + 0x40)]]).Range = i;
                            ((NYRange)QToneBinFile.Matrix_Sentence[matrixSentenceCache[(byte)(i + 0x40)]]).StepTableType = StepTableType.OKY2;
                        }
                    }
                }

                for (byte i = 0; i < 128; i++)
                {
                    BinaryReader.BaseStream.Position = 0x2200 + i * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    // This bound is step_max, not the largest OKY1 step, so this scan does not
                    // require the OKY1 list to be non-empty.
                    if (step != 0xFFFF && step_max <= step && dic_1st[StepTableType.OKY2].IndexOf(step) == -1)
                        dic_1st[StepTableType.OKY2].Add(step);
                }
                dic_1st[StepTableType.OKY2].Sort();

                order = 0;
                foreach (var add in dic_1st[StepTableType.OKY2])
                {
                    SetSentence(order, add, QToneBinFile.Sentences[StepTableType.OKY2]);
                    ++order;
                }
                // Positions past the OKY1 range up to 63. The special slots 58 to 63 take the
                // index and table of their step from the first-mode lists, with no IsNeed check.
                for (byte i = (byte)(QToneBinFile.Range[StepTableType.OKY1] + 1); i < 64; i++)
                {
                    BinaryReader.BaseStream.Position = 0x2200 + i * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    if (step != 0xFFFF)
                    {
                        switch (i)
                        {
                            case 58:
                                ((NYRange)QToneBinFile.Jump_Sentence).Range = SearchSentenceIndex(step, dic_1st);
                                ((NYRange)QToneBinFile.Jump_Sentence).StepTableType = SearchStepTableType(step, dic_1st);
                                break;
                            case 59:
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO1]).Range = SearchSentenceIndex(step, dic_1st);
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO1]).StepTableType = SearchStepTableType(step, dic_1st);
                                break;
                            case 60:
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO2]).Range = SearchSentenceIndex(step, dic_1st);
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO2]).StepTableType = SearchStepTableType(step, dic_1st);
                                break;
                            case 61:
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO3]).Range = SearchSentenceIndex(step, dic_1st);
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO3]).StepTableType = SearchStepTableType(step, dic_1st);
                                break;
                            case 62:
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO4]).Range = SearchSentenceIndex(step, dic_1st);
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO4]).StepTableType = SearchStepTableType(step, dic_1st);
                                break;
                            case 63:
                                ((NYRange)QToneBinFile.POP_Sentence).Range = SearchSentenceIndex(step, dic_1st);
                                ((NYRange)QToneBinFile.POP_Sentence).StepTableType = SearchStepTableType(step, dic_1st);
                                break;
                        }
                    }
                }
                // OKY2 positions past the range up to 63, which are slots up to 0x7F. Only the
                // matrix slots 0x72-0x7B are resolved, and a step found in neither list throws.
                for (byte i = (byte)(QToneBinFile.Range[StepTableType.OKY2] + 1); i < 64; i++)
                {
                    BinaryReader.BaseStream.Position = 0x2200 + (i + 0x40) * 2;
                    ushort step = SwapValue(BinaryReader.ReadUInt16());
                    if (step != 0xFFFF && matrixSentenceCache.ContainsKey((byte)(i + 0x40)))
                    {
                        ((NYRange)QToneBinFile.Matrix_Sentence[matrixSentenceCache[(byte)(i + 0x40)]]).Range = SearchSentenceIndex(step, dic_1st);
                        ((NYRange)QToneBinFile.Matrix_Sentence[matrixSentenceCache[(byte)(i + 0x40)]]).StepTableType = SearchStepTableType(step, dic_1st);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the index of the first match in the OKY1 list, or failing that in the OKY2 list,
        /// so a step in both resolves through OKY1. For example, with OKY1 [0x05, 0x11] and OKY2
        /// [0x30, 0x42], step 0x42 gives 1. A step found in neither list throws an Exception.
        /// </summary>
        private byte SearchSentenceIndex(ushort stepIndex, Dictionary<StepTableType, List<ushort>> sentence)
        {
            for (byte i = 0; i < sentence[StepTableType.OKY1].Count; i++)
                if (sentence[StepTableType.OKY1][i] == stepIndex) return i;
            for (byte i = 0; i < sentence[StepTableType.OKY2].Count; i++)
                if (sentence[StepTableType.OKY2][i] == stepIndex) return i;
            throw new Exception("錯誤");
        }
        /// <summary>
        /// Uses the same search order as SearchSentenceIndex but returns which list matched, so the
        /// two calls on one step agree on both the index and the table.
        /// </summary>
        private StepTableType SearchStepTableType(ushort stepIndex, Dictionary<StepTableType, List<ushort>> sentence)
        {
            for (byte i = 0; i < sentence[StepTableType.OKY1].Count; i++)
                if (sentence[StepTableType.OKY1][i] == stepIndex) return StepTableType.OKY1;
            for (byte i = 0; i < sentence[StepTableType.OKY2].Count; i++)
                if (sentence[StepTableType.OKY2][i] == stepIndex) return StepTableType.OKY2;
            throw new Exception("錯誤");
        }
        /// <summary>
        /// Each read creates a new NY2CAStep.
        /// </summary>
        protected override NY2BaseStep GetStep => new NY2CAStep();

        #region Property

        /// <summary>
        /// Swaps the two bytes of a 16-bit value; for example 0x1234 becomes 0x3412, and swapping
        /// twice gives back the input.
        /// </summary>
        private ushort SwapValue(ushort value) => (ushort)(((value & 0x00FF) << 8) | ((value & 0xFF00) >> 8));
        /// <summary>
        /// The jump sentence slot counts only while Alarm_Snooze is enabled.
        /// </summary>
        private bool IsNeed_Jump_Sentence => BinFile.GetOption<SwitchType>(OptionItem.Alarm_Snooze).Value == SwitchType.Enabled;
        /// <summary>
        /// IO1
        /// </summary>
        private bool IsNeed_IO1_Sentence
        {
            get
            {
                // With internal feedback 1 on IO1, the other rules are bypassed: IO1 needs a
                // sentence only when voice select 2 is off and the matrix combination is No, x22
                // or x23.
                if (BinFile.GetOption<SwitchType>(OptionItem.InternalFeedback1).Value == SwitchType.Enabled && BinFile.GetOption<PinType>(OptionItem.InternalFeedbackKey).Value == PinType.IO1)
                    return BinFile.GetOption<SwitchType>(OptionItem.VoiceSelect2).Value == SwitchType.Disabled
                        && new MatrixCombinationType[] {
                            MatrixCombinationType.No, MatrixCombinationType.x22, MatrixCombinationType.x23
                        }.Any(type => type == BinFile.GetOption<MatrixCombinationType>(OptionItem.MatrixCombination).Value);
                // When IO1's own MatrixCombination switch is not Disabled, no sentence is needed.
                if (this.BaseViewBinFile.Pins[PinType.IO1].GetOption<SwitchType>(OptionItem.MatrixCombination).Value != SwitchType.Disabled)
                    return false;
                // When the alarm input is IO1 and voice select 2 is on, the sentence is excluded.
                if (BinFile.GetOption<SwitchType>(OptionItem.Alarm_Snooze).Value != SwitchType.Disabled && BinFile.GetOption<PinType>(OptionItem.AlarmInput).Value == PinType.IO1 && BinFile.GetOption<SwitchType>(OptionItem.VoiceSelect2).Value != SwitchType.Disabled)
                    return false;
                // Given the check above, reaching this with snooze enabled on IO1 means voice
                // select 2 is off, so the second operand makes the result true.
                if (BinFile.GetOption<SwitchType>(OptionItem.Alarm_Snooze).Value == SwitchType.Enabled && BinFile.GetOption<PinType>(OptionItem.AlarmInput).Value == PinType.IO1)
                    return BinFile.GetOption<SwitchType>(OptionItem.AlarmLoop).Value == SwitchType.Disabled || BinFile.GetOption<SwitchType>(OptionItem.VoiceSelect2).Value == SwitchType.Disabled;
                // Otherwise IO1 needs voice select 2 off and the pin set as an input.
                return BinFile.GetOption<SwitchType>(OptionItem.VoiceSelect2).Value == SwitchType.Disabled && this.BaseViewBinFile.Pins[PinType.IO1].GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.Input;
            }
        }
        /// <summary>
        /// IO2
        /// </summary>
        private bool IsNeed_IO2_Sentence
        {
            get
            {
                // An IO2 feedback key needs a sentence only when the matrix is not 4x2 or 4x3 and
                // voice select 1 is off.
                if (BinFile.GetOption<SwitchType>(OptionItem.InternalFeedback1).Value == SwitchType.Enabled && BinFile.GetOption<PinType>(OptionItem.InternalFeedbackKey).Value == PinType.IO2)
                    return (BinFile.GetOption<MatrixCombinationType>(OptionItem.MatrixCombination).Value != MatrixCombinationType.x42 && BinFile.GetOption<MatrixCombinationType>(OptionItem.MatrixCombination).Value != MatrixCombinationType.x43)
                        && BinFile.GetOption<SwitchType>(OptionItem.VoiceSelect1).Value == SwitchType.Disabled;
                // When the mode switch is on and its key is IO2, no sentence is needed.
                if (BinFile.GetOption<SwitchType>(OptionItem.ModeSwitch).Value != SwitchType.Disabled && BinFile.GetOption<PinType>(OptionItem.ModeSwitchKey).Value == PinType.IO2)
                    return false;
                // As with IO1, an alarm input on IO2 excludes the sentence while voice select 1 is
                // on.
                if (BinFile.GetOption<SwitchType>(OptionItem.Alarm_Snooze).Value != SwitchType.Disabled && BinFile.GetOption<PinType>(OptionItem.AlarmInput).Value == PinType.IO2 && BinFile.GetOption<SwitchType>(OptionItem.VoiceSelect1).Value != SwitchType.Disabled)
                    return false;
                // Snooze enabled on IO2 is enough here, since passing the check above means voice
                // select 1 is off. Otherwise IO2 needs voice select 1 off, its matrix switch
                // Disabled and input mode.
                return (BinFile.GetOption<SwitchType>(OptionItem.Alarm_Snooze).Value == SwitchType.Enabled && BinFile.GetOption<PinType>(OptionItem.AlarmInput).Value == PinType.IO2)
                    || (BinFile.GetOption<SwitchType>(OptionItem.VoiceSelect1).Value == SwitchType.Disabled
                    && this.BaseViewBinFile.Pins[PinType.IO2].GetOption<SwitchType>(OptionItem.MatrixCombination).Value == SwitchType.Disabled
                    && this.BaseViewBinFile.Pins[PinType.IO2].GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.Input);
            }
        }
        /// <summary>
        /// IO3
        /// </summary>
        private bool IsNeed_IO3_Sentence
        {
            get
            {
                // Internal feedback 2 on IO3 needs a sentence whatever the pin's other settings
                // are.
                if (BinFile.GetOption<SwitchType>(OptionItem.InternalFeedback2).Value == SwitchType.Enabled && BinFile.GetOption<PinType>(OptionItem.InternalFeedback2Key).Value == PinType.IO3)
                    return true;
                // Otherwise IO3 is excluded when its matrix switch is not Disabled or when motor
                // recover 1 is on and uses IO3 as its input key; the remaining case needs input
                // mode.
                if (this.BaseViewBinFile.Pins[PinType.IO3].GetOption<SwitchType>(OptionItem.MatrixCombination).Value != SwitchType.Disabled)
                    return false;
                if (BinFile.GetOption<SwitchType>(OptionItem.MotorRecover1).Value != SwitchType.Disabled && BinFile.GetOption<PinType>(OptionItem.MotorRecover1InputKey).Value == PinType.IO3)
                    return false;
                return this.BaseViewBinFile.Pins[PinType.IO3].GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.Input;
            }
        }
        /// <summary>
        /// IO4
        /// </summary>
        private bool IsNeed_IO4_Sentence
        {
            get
            {
                // Feedback 2 on IO4 is checked first, then a mode-switch key on IO4 excludes the
                // sentence.
                if (BinFile.GetOption<SwitchType>(OptionItem.InternalFeedback2).Value == SwitchType.Enabled && BinFile.GetOption<PinType>(OptionItem.InternalFeedback2Key).Value == PinType.IO4)
                    return true;
                if (BinFile.GetOption<SwitchType>(OptionItem.ModeSwitch).Value != SwitchType.Disabled && BinFile.GetOption<PinType>(OptionItem.ModeSwitchKey).Value == PinType.IO4)
                    return false;
                // The last rule needs IO4's matrix switch Disabled, MotorRecover2 Disabled and
                // input mode; only the MotorRecover2 switch is tested, not a key.
                return this.BaseViewBinFile.Pins[PinType.IO4].GetOption<SwitchType>(OptionItem.MatrixCombination).Value == SwitchType.Disabled
                    && BinFile.GetOption<SwitchType>(OptionItem.MotorRecover2).Value == SwitchType.Disabled
                    && this.BaseViewBinFile.Pins[PinType.IO4].GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.Input;
            }
        }
        /// <summary>
        /// POP
        /// </summary>
        private bool IsNeed_POP_Sentence => BinFile.GetOption<SwitchType>(OptionItem.PowerOnPlay).Value == SwitchType.Enabled ||
                (BinFile.GetOption<SwitchType>(OptionItem.Alarm_Snooze).Value == SwitchType.Enabled
                && (BinFile.GetOption<PinType>(OptionItem.AlarmInput).Value != PinType.IO1
                || BinFile.GetOption<SwitchType>(OptionItem.AlarmLoop).Value == SwitchType.Disabled));
        /// <summary>
        /// VDD/IO1
        /// </summary>
        private bool IsNeedMatrix_VDD_IO1_Sentence => new MatrixCombinationType[] {
                MatrixCombinationType.x32,MatrixCombinationType.x33,
                MatrixCombinationType.x42,MatrixCombinationType.x43
            }.Any(type => type == BinFile.GetOption<MatrixCombinationType>(OptionItem.MatrixCombination).Value);
        /// <summary>
        /// VDD/IO2
        /// </summary>
        private bool IsNeedMatrix_VDD_IO2_Sentence => new MatrixCombinationType[] {
                MatrixCombinationType.x42,MatrixCombinationType.x43
            }
                .Any(type => type == BinFile.GetOption<MatrixCombinationType>(OptionItem.MatrixCombination).Value);
        /// <summary>
        /// IO3/OKY1
        /// </summary>
        private bool IsNeedMatrix_IO3_OKY1_Sentence => BinFile.GetOption<MatrixCombinationType>(OptionItem.MatrixCombination).Value != MatrixCombinationType.No;
        /// <summary>
        /// IO3/OKY2
        /// </summary>
        private bool IsNeedMatrix_IO3_OKY2_Sentence => IsNeedMatrix_IO3_OKY1_Sentence;
        /// <summary>
        /// IO3/IO1
        /// </summary>
        private bool IsNeedMatrix_IO3_IO1_Sentence => IsNeedMatrix_VDD_IO1_Sentence;
        /// <summary>
        /// IO3/IO2
        /// </summary>
        private bool IsNeedMatrix_IO3_IO2_Sentence => IsNeedMatrix_VDD_IO2_Sentence;
        /// <summary>
        /// IO4/OKY1
        /// </summary>
        private bool IsNeedMatrix_IO4_OKY1_Sentence => new MatrixCombinationType[] {
                MatrixCombinationType.x23,MatrixCombinationType.x33,MatrixCombinationType.x43
            }
                .Any(type => type == BinFile.GetOption<MatrixCombinationType>(OptionItem.MatrixCombination).Value);
        /// <summary>
        /// IO4/OKY2
        /// </summary>
        private bool IsNeedMatrix_IO4_OKY2_Sentence => IsNeedMatrix_IO4_OKY1_Sentence;
        /// <summary>
        /// IO4/IO1
        /// </summary>
        private bool IsNeedMatrix_IO4_IO1_Sentence => new MatrixCombinationType[] {
                MatrixCombinationType.x33,MatrixCombinationType.x43
            }
                .Any(type => type == BinFile.GetOption<MatrixCombinationType>(OptionItem.MatrixCombination).Value);
        /// <summary>
        /// IO4/IO2
        /// </summary>
        private bool IsNeedMatrix_IO4_IO2_Sentence => BinFile.GetOption<MatrixCombinationType>(OptionItem.MatrixCombination).Value == MatrixCombinationType.x43;
        /// <summary>
        /// The sentence limit for this series, also published as the MaxSentenceCount option.
        /// </summary>
        protected override int MaxSentenceCount => 64;
        /// <summary>
        /// Each read builds a new NY2CA option register map.
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map_NY2CA_OptionRegister();
        /// <summary>
        /// Each read builds a new NY2CA pin register map, keyed by pin type.
        /// </summary>
        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY2CA_PinsOptionRegister();
        /// <summary>
        /// The matrix sentence kinds come from the chip-series factory for NY2CA.
        /// </summary>
        protected override MatrixSentenceType[] MatrixSentenceTypes => ChipSeriesFactory.MatrixSentenceTypes(Quaneno.Core.ChipSeries.NY2CA);
        #endregion
    }
}
