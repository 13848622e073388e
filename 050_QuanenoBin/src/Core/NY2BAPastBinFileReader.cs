/*
 * Reads a past-format NY2BA bin image and turns its header bytes and 32-slot step table at 0x2200
 * into sentence ranges, MIDI section sizes and ROM-usage options. The overridden hook
 * SpecialOptionSetting derives the OKY1 range and then calls AnalysisStep, which builds the sorted
 * sentence list and sets the jump, IO1, IO2 and power-on-play sentence ranges.
 * SpecialOptionSetting then copies those ranges onto the pins and into BaseViewBinFile.Option. The
 * properties supply the chip-specific step, option registers and matrix sentence types.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Map;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    sealed class NY2BAPastBinFileReader : absNY2PastBinFileReader
    {
        #region 建构函式 (2) 

        /// <summary>
        /// Opens the file for reading and passes the stream to the stream constructor with no limit
        /// information.
        /// </summary>
        public NY2BAPastBinFileReader(string fileName) : this(File.OpenRead(fileName)) { }
        
        /// <summary>
        /// information defaults to null and is handed unchanged to the base reader.
        /// </summary>
        internal NY2BAPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null):base(inStream,information) { }

        #endregion

        #region 公用方法 (1) 

        protected override void SpecialOptionSetting()
        {
            // The OKY1 range is the byte at 0x2104 shifted right by three; for example 0xF8 gives
            // 31, so every table slot falls inside the range.
            QToneBinFile.Range[StepTableType.OKY1] = this.EvData[0x2104] >> 3;
            // Must follow the range assignment, because the first pass of AnalysisStep reads slots
            // 0 through that range.
            AnalysisStep();
            // Only pins present on this view get a range; sentences keyed to absent pins are
            // skipped.
            foreach (var pin_Sentence in QToneBinFile.Pin_Sentence.Where(pin_Sentence => BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)))
            {
                ((Pin)BaseViewBinFile.Pins[pin_Sentence.Key]).SetRange(pin_Sentence.Value, SentencesModeType.First);
            }
            // Applies the OKY1 range to the OKY1 pin only when that pin exists.
            foreach (var range in QToneBinFile.Range.Where(range => range.Key == StepTableType.OKY1).Where(range => BaseViewBinFile.Pins.ContainsKey(PinType.OKY1)))
            {
                ((Pin)BaseViewBinFile.Pins[PinType.OKY1]).SetRange(range.Value, SentencesModeType.First);
            }

            foreach (var section in QToneBinFile.MidiSections)
            {
                // Rounds each section end up to a 16-byte boundary: start 0x100 and size 0x23 give
                // end 0x123, remainder 3, plus 13 gives 0x130, so JumpRomSize is 0x30. Sizes
                // already a multiple of 16 stay unchanged.
                long endAddr = section.StartAddress + section.RomSize;
                if (section.RomSize % 0x10 > 0)
                {
                    endAddr += 0x10 - section.RomSize % 0x10;
                }
                section.JumpRomSize = endAddr - section.StartAddress;
                section.TestJumpRomSize = section.JumpRomSize;
            }

            if (OtpData != null && OtpData.Length > 0)
            {
                // Counts both sentence lists, so it must run before Sentences_2nd is cleared at
                // the end of this method.
                var sentence_steps_count = Sentences.Sum(sentence => sentence.Value.Count) + Sentences_2nd.Sum(sentence => sentence.Value.Count);
                // Steps take 16 bytes each after 0x500, rounded up to 32 bytes: 3 steps give 48,
                // 48 % 32 = 16, so 0x500 + 64 = 0x540, the same as for 4 steps.
                var used_Address = (sentence_steps_count * 16 % 32 == 0) ? 0x500 + (sentence_steps_count * 16) : 0x500 + ((sentence_steps_count + 1) * 16);

                var userdRom = ((OtpData.Length - used_Address) * 2);
                // Mask chips store the figure as recommended usage, other chips as used ROM; the
                // other field is not touched.
                if (BaseViewBinFile.Chip.IsMaskChip) { QToneBinFile.QToneBinFileInfo.RecommendedUsedRom = userdRom; } else { QToneBinFile.QToneBinFileInfo.UsedRom = userdRom; }
            }
            else
            {
                if (BaseViewBinFile.Chip.IsMaskChip) { QToneBinFile.QToneBinFileInfo.RecommendedUsedRom = 0; } else { QToneBinFile.QToneBinFileInfo.UsedRom = 0; }
            }

            // Both ROM figures are added with a hex format string.
            BaseViewBinFile.Option.Add(OptionItem.UsedRom, QToneBinFile.QToneBinFileInfo.UsedRom, QToneBinFile.QToneBinFileInfo.UsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QToneBinFile.QToneBinFileInfo.RecommendedUsedRom, QToneBinFile.QToneBinFileInfo.RecommendedUsedRom, "{0:X}");

            #region POP Sentence、Jump Sentence (2)
            // The casts require the POP and jump sentence objects to be NYRange instances.
            Dictionary<OptionItem, NYRange> sentences = new Dictionary<OptionItem, NYRange>()
            {
                {OptionItem.POP_Sentence,(NYRange)QToneBinFile.POP_Sentence},
                {OptionItem.Jump_Sentence,(NYRange)QToneBinFile.Jump_Sentence}
            };
            foreach (var sentence in sentences)
            {
                BaseViewBinFile.Option.Add(sentence.Key, sentence.Value.Range, sentence.Value.Range, null);
            }

            Dictionary<OptionItem, NYRange> steptabletypes = new Dictionary<OptionItem, NYRange>()
            {
                {OptionItem.POP_Sentence_StepTableType,(NYRange)QToneBinFile.POP_Sentence},
                {OptionItem.Jump_Sentence_StepTableType,(NYRange)QToneBinFile.Jump_Sentence}
            };
            foreach (var steptabletype in steptabletypes)
            {
                // The second value is 1 when the sentence uses the OKY1 step table and 0
                // otherwise.
                BaseViewBinFile.Option.Add(steptabletype.Key, steptabletype.Value.StepTableType, steptabletype.Value.StepTableType == StepTableType.OKY1 ? 1 : 0, null);
            }
            #endregion


            BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, MaxSentenceCount, MaxSentenceCount, null);
            // Cleared only after being counted for ROM usage above.
            QToneBinFile.Sentences_2nd.Clear();
        }

        #endregion

        #region 私用方法 (1) 

        /// <summary>
        /// Makes three passes over the 32 table slots, where 0xFF marks an empty slot: in-range
        /// slots fill the list and may claim special ranges, all slots add missing values, and
        /// out-of-range special slots then map to list positions.
        /// </summary>
        protected override void AnalysisStep()
        {
            var sentences_OKY1 = new Dictionary<StepTableType, List<byte>>()
            {
                { StepTableType.OKY1,new List<byte>()},
            };

            // Inclusive of the range, so a range of 27 reads slots 0 through 27; values are added
            // here even when repeated.
            for (byte i = 0; i < (QToneBinFile.Range[StepTableType.OKY1] + 1); i++)
            {
                BinaryReader.BaseStream.Position = 0x2200 + i;
                var sentence = BinaryReader.ReadByte();
                if (sentence != 255)
                {
                    sentences_OKY1[StepTableType.OKY1].Add(sentence);
                    // Slots 28 to 31 belong to jump, IO1, IO2 and power-on play; inside the range
                    // they take the slot number itself as their range when their options allow.
                    switch (i)
                    {
                        case 28:
                            if (BinFile.GetOption<SwitchType>(OptionItem.Alarm_Snooze).Value == SwitchType.Enabled)
                            {
                                ((NYRange)QToneBinFile.Jump_Sentence).Range = i;
                            }
                            break;
                        case 29:
                            // IO1 takes slot 29 when internal feedback is enabled on IO1, or when
                            // IO1 is set as an input.
                            if ((BinFile.GetOption<SwitchType>(OptionItem.InternalFeedback1).Value == SwitchType.Enabled && BinFile.GetOption<PinType>(OptionItem.InternalFeedbackKey).Value == PinType.IO1) || BaseViewBinFile.Pins[PinType.IO1].GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.In)
                            {
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO1]).Range = i;
                            }
                            break;
                        case 30:
                            // IO2 takes slot 30 when internal feedback on IO2 is enabled with
                            // VoiceSelect1 disabled, or when Alarm_Snooze and VoiceSelect1 are not
                            // both enabled and either Alarm_Snooze is enabled or VoiceSelect1 is
                            // disabled with IO2 as input.
                            if ((BinFile.GetOption<SwitchType>(OptionItem.InternalFeedback1).Value == SwitchType.Enabled && BinFile.GetOption<PinType>(OptionItem.InternalFeedbackKey).Value == PinType.IO2 && BinFile.GetOption<SwitchType>(OptionItem.VoiceSelect1).Value == SwitchType.Disabled) || ((BinFile.GetOption<SwitchType>(OptionItem.Alarm_Snooze).Value == SwitchType.Disabled || BinFile.GetOption<SwitchType>(OptionItem.VoiceSelect1).Value == SwitchType.Disabled) && (BinFile.GetOption<SwitchType>(OptionItem.Alarm_Snooze).Value == SwitchType.Enabled || (BinFile.GetOption<SwitchType>(OptionItem.VoiceSelect1).Value == SwitchType.Disabled && BaseViewBinFile.Pins[PinType.IO2].GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.In))))
                            {
                                ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO2]).Range = i;
                            }
                            break;
                        case 31:
                            if (BinFile.GetOption<SwitchType>(OptionItem.PowerOnPlay).Value == SwitchType.Enabled || BinFile.GetOption<SwitchType>(OptionItem.Alarm_Snooze).Value == SwitchType.Enabled)
                            {
                                ((NYRange)QToneBinFile.POP_Sentence).Range = i;
                            }
                            break;
                    }
                }
            }

            // Adds each value from all 32 slots not already listed, so values beyond the range
            // appear once.
            for (byte i = 0; i < 32; i++)
            {
                BinaryReader.BaseStream.Position = 0x2200 + i;
                var sentence = BinaryReader.ReadByte();
                if (sentence != 255 && sentences_OKY1[StepTableType.OKY1].IndexOf(sentence) == -1)
                {
                    sentences_OKY1[StepTableType.OKY1].Add(sentence);
                }
            }
            // Sorting makes step order follow value: listed values 5 and 2 become 2 and 5, giving
            // 2 step 0 and 5 step 1.
            sentences_OKY1[StepTableType.OKY1].Sort();

            byte step_Index = 0;
            foreach (var sentence in sentences_OKY1[StepTableType.OKY1])
            {
                SetSentence(step_Index, sentence, QToneBinFile.Sentences[StepTableType.OKY1]);
                step_Index++;
            }

            // Covers only slots past the range; here the special range is the value's position in
            // the sorted list, so slot 31 holding 5 in a list of 2 and 5 sets the power-on-play
            // range to 1.
            for (byte i = (byte)(QToneBinFile.Range[StepTableType.OKY1] + 1); i < 32; i++)
            {
                BinaryReader.BaseStream.Position = 0x2200 + i;
                var Sentence = BinaryReader.ReadByte();
                if (Sentence != 255)
                {
                    switch (i)
                    {
                        case 28:
                            ((NYRange)QToneBinFile.Jump_Sentence).Range = sentences_OKY1[StepTableType.OKY1].IndexOf(Sentence);
                            break;
                        case 29:
                            ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO1]).Range = sentences_OKY1[StepTableType.OKY1].IndexOf(Sentence);
                            break;
                        case 30:
                            ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO2]).Range = sentences_OKY1[StepTableType.OKY1].IndexOf(Sentence);
                            break;
                        case 31:
                            ((NYRange)QToneBinFile.POP_Sentence).Range = sentences_OKY1[StepTableType.OKY1].IndexOf(Sentence);
                            break;
                    }
                }
            }
        }

        #endregion

        #region 屬性 (5) 

        /// <summary>
        /// Returns a new step object on every read.
        /// </summary>
        protected override NY2BaseStep GetStep => new NY2BAStep();

        /// <summary>
        /// Matches the 32 slots of the step table.
        /// </summary>
        protected override int MaxSentenceCount => 32;

        /// <summary>
        /// Each read builds a new register instance.
        /// </summary>
        protected override BaseOptionRegister OptionRegister { get { return new Map_NY2AA_OptionRegister(); } }

        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister { get { return new Map_NY2BA_PinsOptionRegister(); } }

        /// <summary>
        /// Looked up from the factory by the NY2BA chip series.
        /// </summary>
        protected override MatrixSentenceType[] MatrixSentenceTypes { get { return Factory.ChipSeriesFactory.MatrixSentenceTypes(Quaneno.Core.ChipSeries.NY2BA); } }

        #endregion
    }
}
