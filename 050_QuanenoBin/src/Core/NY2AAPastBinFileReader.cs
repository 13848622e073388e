/*
 * Reads older NY2AA bin files whose data sits at fixed offsets rather than in RIFF chunks.
 * SpecialOptionSetting takes the OKY1 range from EvData and runs AnalysisStep. AnalysisStep turns
 * the 32-slot pointer table at stream offset 0x2200 into sorted sentences and sets the POP, Jump
 * and IO1 ranges. The results then go into BaseViewBinFile as pin ranges, ROM usage and sentence
 * options. AnalysisStep moves BinaryReader's position and reads the alarm, voice-select, feedback,
 * power-on and IO2 pin options, so those must already be in the view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Map;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 歷史檔案
    /// </summary>
    internal sealed class NY2AAPastBinFileReader : absNY2PastBinFileReader
    {
        /// <summary>
        /// Opens the file for reading and passes no information tuple to the base constructor.
        /// </summary>
        public NY2AAPastBinFileReader(string fileName) : this(File.OpenRead(fileName), null)
        {
        }

        internal NY2AAPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null) : base(inStream, information)
        {
        }

        /// <inheritdoc />
        protected override void SpecialOptionSetting()
        {
            // Must be set before AnalysisStep, which uses it as its loop bound; e.g. a byte of
            // 0x7F shifted right by 3 gives 15, so slots 0 through 15 are scanned first.
            QToneBinFile.Range[StepTableType.OKY1] = EvData[0x2104] >> 0x03;

            AnalysisStep();

            // Pins missing from the view are skipped; present pins are cast to Pin to set their
            // ranges.
            foreach (var pin_Sentence in QToneBinFile.Pin_Sentence.Where(pin_Sentence => BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)))
                ((Pin)BaseViewBinFile.Pins[pin_Sentence.Key]).SetRange(pin_Sentence.Value, SentencesModeType.First);

            // Unlike the current-format reader, no step table type is passed to SetRange here.
            foreach (var range in QToneBinFile.Range.Where(range => range.Key == StepTableType.OKY1).Where(range => BaseViewBinFile.Pins.ContainsKey(PinType.OKY1)))
                ((Pin)BaseViewBinFile.Pins[PinType.OKY1]).SetRange(range.Value, SentencesModeType.First);

            if (OtpData != null && OtpData.Length != 0)
            {
                // The count includes Sentences_2nd, which is why that collection is cleared only
                // at the end of this method.
                var totalCount = Sentences.Sum(sentence => sentence.Value.Count) + Sentences_2nd.Sum(sentence => sentence.Value.Count);
                // Rounds the start so that count×0x10 ends on a 0x20 boundary; e.g. a total of 3
                // gives 0x30, not a multiple of 0x20, so the start is 0x500 + 4×0x10 = 0x540 and
                // usedRom = (OtpData.Length − 0x540) × 2.
                var startSentencePointer = ((totalCount * 0x10) % 0x20 == 0) ? (0x500 + (totalCount * 0x10)) : (0x500 + ((totalCount + 1) * 0x10));
                var usedRom = (OtpData.Length - startSentencePointer) * 0x02;

                // Mask chips record the figure as recommended ROM and other chips as used ROM; the
                // other field is left untouched here.
                if (BaseViewBinFile.Chip.IsMaskChip)
                    QToneBinFile.QToneBinFileInfo.RecommendedUsedRom = usedRom;
                else
                    QToneBinFile.QToneBinFileInfo.UsedRom = usedRom;
            }
            else
            {
                // With no OTP data, the same field is simply zeroed.
                if (BaseViewBinFile.Chip.IsMaskChip)
                    QToneBinFile.QToneBinFileInfo.RecommendedUsedRom = 0;
                else
                    QToneBinFile.QToneBinFileInfo.UsedRom = 0;
            }
            // Both ROM values are shown in hexadecimal through the "{0:X}" format.
            BaseViewBinFile.Option.Add(OptionItem.UsedRom, QToneBinFile.QToneBinFileInfo.UsedRom, QToneBinFile.QToneBinFileInfo.UsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QToneBinFile.QToneBinFileInfo.RecommendedUsedRom, QToneBinFile.QToneBinFileInfo.RecommendedUsedRom, "{0:X}");

            // The casts assume the POP and Jump sentence entries are NYRange instances.
            var ranges = new Dictionary<OptionItem, NYRange>
            {
                [OptionItem.POP_Sentence] = (NYRange)QToneBinFile.POP_Sentence,
                [OptionItem.Jump_Sentence] = (NYRange)QToneBinFile.Jump_Sentence,
            };
            foreach (var range in ranges)
                BaseViewBinFile.Option.Add(range.Key, range.Value.Range, range.Value.Range);

            var styleRanges = new Dictionary<OptionItem, NYRange>
            {
                [OptionItem.POP_Sentence_StepTableType] = (NYRange)QToneBinFile.POP_Sentence,
                [OptionItem.Jump_Sentence_StepTableType] = (NYRange)QToneBinFile.Jump_Sentence,
            };
            // The second value is 1 for OKY1 and 0 for any other step table type.
            foreach (var range in styleRanges)
                BaseViewBinFile.Option.Add(range.Key, range.Value.StepTableType, range.Value.StepTableType == StepTableType.OKY1 ? 1 : 0);

            BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, MaxSentenceCount, MaxSentenceCount);

            QToneBinFile.Sentences_2nd.Clear();
        }

        /// <summary>
        /// Builds the OKY1 sentence list in three passes over the table at 0x2200. The first covers
        /// slots inside the range, the second adds every remaining pointer, and the third resolves
        /// the special slots past the range into sentence indices.
        /// </summary>
        protected override void AnalysisStep()
        {
            var stepPointers = new Dictionary<StepTableType, List<byte>>
            {
                [StepTableType.OKY1] = new List<byte>(),
            };

            // Covers slots 0 through Range inclusive, with 0xFF marking an empty slot. There is no
            // duplicate check here, so a pointer repeated inside the range is listed more than
            // once.
            for (byte i = 0; i < QToneBinFile.Range[StepTableType.OKY1] + 0x01; i++)
            {
                BinaryReader.BaseStream.Position = 0x2200 + i;
                var data = BinaryReader.ReadByte();
                if (data != 0xFF)
                {
                    stepPointers[StepTableType.OKY1].Add(data);
                    // For slots 0x1D to 0x1F inside the range, the recorded range is the slot
                    // number itself, and only when the option combination below matches.
                    switch (i)
                    {
                    case 0x1D:
                        if (BaseViewBinFile.GetOption<SwitchType>(OptionItem.Alarm_Snooze).Value == SwitchType.Enabled)
                            ((NYRange)QToneBinFile.Jump_Sentence).Range = i;
                        break;

                    case 0x1E:
                        // IO1 gets slot 0x1E when voice select 1 is disabled and one of these
                        // holds: internal feedback is on with IO1 as its key, alarm snooze is on,
                        // or IO2 is in speaker mode.
                        if (((BaseViewBinFile.GetOption<SwitchType>(OptionItem.VoiceSelect1).Value == SwitchType.Disabled) && (BaseViewBinFile.GetOption<SwitchType>(OptionItem.InternalFeedback1).Value == SwitchType.Enabled) && (BaseViewBinFile.GetOption<PinType>(OptionItem.InternalFeedbackKey).Value == PinType.IO1))
                            || ((BaseViewBinFile.GetOption<SwitchType>(OptionItem.VoiceSelect1).Value == SwitchType.Disabled) && ((BaseViewBinFile.GetOption<SwitchType>(OptionItem.Alarm_Snooze).Value == SwitchType.Enabled) || (BaseViewBinFile.Pins[PinType.IO2].GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.Speaker))))
                            ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO1]).Range = i;
                        break;

                    case 0x1F:
                        // POP takes slot 0x1F when power-on play is on, when alarm snooze is on
                        // with an alarm input other than IO1, or when power-on loop is off.
                        if ((BaseViewBinFile.GetOption<SwitchType>(OptionItem.PowerOnPlay).Value == SwitchType.Enabled)
                            || ((BaseViewBinFile.GetOption<SwitchType>(OptionItem.Alarm_Snooze).Value == SwitchType.Enabled) && (BaseViewBinFile.GetOption<PinType>(OptionItem.AlarmInput).Value != PinType.IO1))
                            || (BaseViewBinFile.GetOption<SwitchType>(OptionItem.PowerOnLoop).Value == SwitchType.Disabled))
                            ((NYRange)QToneBinFile.POP_Sentence).Range = i;
                        break;
                    }
                }
            }

            // Scans all 32 slots and adds pointers not yet listed, so every non-empty slot's
            // pointer ends up in the list.
            for (byte i = 0x00; i < 0x020; i++)
            {
                BinaryReader.BaseStream.Position = 0x2200 + i;
                var data = BinaryReader.ReadByte();
                if (data != 0xFF && !stepPointers[StepTableType.OKY1].Contains(data))
                    stepPointers[StepTableType.OKY1].Add(data);
            }
            // Sorting by pointer value fixes the sentence order; e.g. slot 0 holding 0x40 and slot
            // 1 holding 0x10 become sentence 0 at 0x10 and sentence 1 at 0x40.
            stepPointers[StepTableType.OKY1].Sort();

            byte sId = 0x00;
            foreach (var stepPointer in stepPointers[StepTableType.OKY1])
            {
                SetSentence(sId, stepPointer, QToneBinFile.Sentences[StepTableType.OKY1]);
                sId++;
            }

            // For slots 0x1D to 0x1F past the range, the range is set without conditions to the
            // sentence index of the slot's pointer. IndexOf returns the first match and is never
            // -1, because the second pass added every non-empty pointer.
            for (var i = (byte)(QToneBinFile.Range[StepTableType.OKY1] + 0x01); i < 0x20; i++)
            {
                BinaryReader.BaseStream.Position = 0x2200 + i;
                var data = BinaryReader.ReadByte();
                if (data != 0xFF)
                {
                    switch (i)
                    {
                        case 0x1D:
                            ((NYRange)QToneBinFile.Jump_Sentence).Range = stepPointers[StepTableType.OKY1].IndexOf(data);
                            break;

                        case 0x1E:
                            ((NYRange)QToneBinFile.Pin_Sentence[PinType.IO1]).Range = stepPointers[StepTableType.OKY1].IndexOf(data);
                            break;

                        case 0x1F:
                            ((NYRange)QToneBinFile.POP_Sentence).Range = stepPointers[StepTableType.OKY1].IndexOf(data);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A new step object is created on every access.
        /// </summary>
        protected override NY2BaseStep GetStep => new NY2AAStep();

        protected override int MaxSentenceCount { get; } = 32;
        /// <summary>
        /// Matrix sentence types come from the factory for the AA series.
        /// </summary>
        protected override MatrixSentenceType[] MatrixSentenceTypes => ChipSeriesFactory.MatrixSentenceTypes(ChipSeries.AA);
        protected override BaseOptionRegister OptionRegister => new Map_NY2AA_OptionRegister();

        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY2AA_PinsOptionRegister();
    }
}
