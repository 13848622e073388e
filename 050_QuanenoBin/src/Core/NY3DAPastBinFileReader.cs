/*
 * Parses the information block of an older NY3DA bin file into voice sections, mute sections and
 * two step tables (OKY1 and OKY2), then turns the result into view options. ReadInformationBlock
 * reads the count fields first and then each attribute column by column across all entries, so its
 * loop order must match the stored layout; afterwards it pads and aligns section sizes against a
 * mask body and works out ROM usage. SpecialOptionSetting uses the Sentences and usage figures
 * from that pass, numbers sentences from end-flag bits in EvData and sets pin ranges. GetCheckSum
 * sums ROM bytes without moving the shared stream position.
 */
using Quaneno.Bin.Factory;
using Quaneno.Bin.Map;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NY3DA (V15 以前的版本)
    /// </summary>
    internal sealed class NY3DAPastBinFileReader : absNY3PastBinFileReader
    {
        /// <summary>
        /// Read from the information block right after the voice-section columns and reported
        /// unchanged as the VoiceDataSize option.
        /// </summary>
        private uint VoiceDataSize { get; set; }

        /// <summary>
        /// The file-name constructor opens a read stream and passes no limit information to the
        /// base.
        /// </summary>
        internal NY3DAPastBinFileReader(string fileName) : this(File.OpenRead(fileName), null) { }
        internal NY3DAPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null) : base(inStream, information) { }

        /// <summary>
        /// Takes the PlaySpeed of the last OKY1 step, falling back to the last OKY2 step when OKY1
        /// has no steps.
        /// </summary>
        protected override double Frequency => Sentences[Options.StepTableType.OKY1].Count > 0 ? ((NY3DAStep)Sentences[Options.StepTableType.OKY1][Sentences[Options.StepTableType.OKY1].Count - 1]).PlaySpeed : ((NY3DAStep)Sentences[Options.StepTableType.OKY2][Sentences[Options.StepTableType.OKY2].Count - 1]).PlaySpeed;

        /// <summary>
        /// 取得實際使用的 Sum
        /// </summary>
        /// <returns></returns>
        protected override String GetCheckSum()
        {
            // The position is saved here and restored after the loop, so computing the sum does
            // not disturb other reads through the same BinaryReader.
            var tempPosition = BinaryReader.BaseStream.Position;
            // The byte count to sum comes from ReadInt32 with the arguments Length - 40 + 8, which
            // is 32 bytes before the stream end, and 4.
            var romSize = ReadInt32(this.BinaryReader.BaseStream.Length - 40 + 8, 4);
            uint sum = 0;

            BinaryReader.BaseStream.Position = 0x00;
            for (int i = 0; i < romSize; i++)
            {
                var readByte = BinaryReader.ReadByte();
                // Bytes at indices 8704 through 8707 are left out; every other byte from offset 0
                // up to romSize is added, and the uint sum wraps on overflow.
                if (i < 8704 || i > 8707) sum += readByte;
            }
            BinaryReader.BaseStream.Position = tempPosition;

            // Only the low 24 bits are kept and printed as six uppercase hex digits, e.g. a sum of
            // 0x12ABCDEF gives "ABCDEF".
            return String.Format("{0:X6}", sum & 0xFFFFFF);
        }

        protected override void ReadInformationBlock()
        {
            // The Normal/Fast flag is decoded from EvData by a Register built with 0x210E, 6 and
            // 1, mapping 0 to Normal and 1 to Fast; it must exist before the columns below, since
            // every play-speed index is translated with it.
            var playSpeedOption = (Option<Options.PlaySpeedFastType>)new Register<Options.PlaySpeedFastType>(Options.PlaySpeedFastType.Normal,
               new Dictionary<int, Options.PlaySpeedFastType>
                {
                    {0, Options.PlaySpeedFastType.Normal},
                    {1, Options.PlaySpeedFastType.Fast}
                }, 0x210E, 6, 1).GetOption(EvData, ChipSeries, OptionItem.PlaySpeedFast);

            // All four dictionaries are recreated, but only Sentences and Range get one entry per
            // step table type of the chip series, each Range starting at -1; the _2nd dictionaries
            // stay empty here.
            Sentences = new Dictionary<Options.StepTableType, List<IStep>>();
            Sentences_2nd = new Dictionary<Options.StepTableType, List<IStep>>();
            Range = new Dictionary<Options.StepTableType, Int32>();
            Range_2nd = new Dictionary<Options.StepTableType, Int32>();
            foreach (var sentenceType in ChipSeriesFactory.StepTableTypes(ChipSeries))
            {
                Sentences.Add(sentenceType, new List<IStep>());
                Range.Add(sentenceType, -1);
            }

            // Each pin type of the series gets an empty NYRange now so the pin bytes near the end
            // of the block can be stored into it.
            Pin_Sentence = new Dictionary<Options.PinType, IRange>();
            Pin_Sentence_2nd = new Dictionary<Options.PinType, IRange>();
            foreach (var pin_Sentence in ChipSeriesFactory.PinTypes(ChipSeries))
            {
                Pin_Sentence.Add(pin_Sentence, new NYRange());
            }

            // The header holds the voice and mute section counts as bytes, then the OKY1 and OKY2
            // step counts as 16-bit values; empty objects are created first so the column reads
            // below can fill them in order.
            var voiceSectionCount = ReadByte(0x00, false);
            VoiceSections = new List<NY3VoiceSection>();
            for (int i = 0; i < voiceSectionCount; i++) VoiceSections.Add(new NY3VoiceSection());
            var muteSectionCount = ReadByte(0x00, false);
            MuteSections = new List<MuteSection>();
            for (int i = 0; i < muteSectionCount; i++) MuteSections.Add(new MuteSection());

            var sentenceCountOKY1 = ReadUInt16();
            for (int i = 0; i < sentenceCountOKY1; i++) Sentences[Options.StepTableType.OKY1].Add(new NY3DAStep());
            var sentenceCountOKY2 = ReadUInt16();
            for (int i = 0; i < sentenceCountOKY2; i++) Sentences[Options.StepTableType.OKY2].Add(new NY3DAStep());

            // Fields are stored as columns: all file names, then all ROM sizes, and so on, so
            // reordering these loops would misassign every value.
            foreach (var section in VoiceSections) section.FileName = ReadString(0x00, false);
            foreach (var section in VoiceSections) section.RomSize = ReadUInt32(3);
            foreach (var section in VoiceSections) section.BaseMute = (byte)ReadUInt32(3);
            foreach (var section in VoiceSections) section.SourceLength = ReadUInt32(3);
            foreach (var section in VoiceSections) section.PlaySpeed = PlaySpeedIndexToPlaySpeed(ReadByte(0x00, false), playSpeedOption.Value);
            foreach (var section in VoiceSections) section.SampleRate = SampleRateStringToSampleRate(ReadString(0x00, false));
            foreach (var section in VoiceSections) section.Factor = FactorIndexToFactorString(ReadByte(0x00, false));
            // This value is read only to advance the reader and is discarded.
            ReadUInt32(3);
            VoiceDataSize = ReadUInt32(3);
            // Mute lengths and then mute play speeds follow the voice-data size, one column each.
            foreach (var section in MuteSections) section.MuteLength = ReadUInt32(3);
            foreach (var section in MuteSections) section.PlaySpeed = PlaySpeedIndexToPlaySpeed(ReadByte(0x00, false), playSpeedOption.Value);

            // For each step table the section references come first, then play speeds, then four
            // trimmed output-signal strings per step in IO1, IO2, IO3, OKY2 order; OKY1 is read
            // fully before OKY2.
            foreach (var step in Sentences[Options.StepTableType.OKY1].Cast<NY3DAStep>()) SetSection(step, ReadString(0x00, false));
            foreach (var step in Sentences[Options.StepTableType.OKY1].Cast<NY3DAStep>()) step.PlaySpeed = PlaySpeedIndexToPlaySpeed(ReadByte(0x00, false), playSpeedOption.Value);
            foreach (var step in Sentences[Options.StepTableType.OKY1].Cast<NY3DAStep>())
            {
                step.OutputSignal[Options.PinType.IO1] = ReadString(0x00, false).Trim();
                step.OutputSignal[Options.PinType.IO2] = ReadString(0x00, false).Trim();
                step.OutputSignal[Options.PinType.IO3] = ReadString(0x00, false).Trim();
                step.OutputSignal[Options.PinType.OKY2] = ReadString(0x00, false).Trim();
            }
            foreach (var step in Sentences[Options.StepTableType.OKY2].Cast<NY3DAStep>()) SetSection(step, ReadString(0x00, false));
            foreach (var step in Sentences[Options.StepTableType.OKY2].Cast<NY3DAStep>()) step.PlaySpeed = PlaySpeedIndexToPlaySpeed(ReadByte(0x00, false), playSpeedOption.Value);
            foreach (var step in Sentences[Options.StepTableType.OKY2].Cast<NY3DAStep>())
            {
                step.OutputSignal[Options.PinType.IO1] = ReadString(0x00, false).Trim();
                step.OutputSignal[Options.PinType.IO2] = ReadString(0x00, false).Trim();
                step.OutputSignal[Options.PinType.IO3] = ReadString(0x00, false).Trim();
                step.OutputSignal[Options.PinType.OKY2] = ReadString(0x00, false).Trim();
            }

            // One byte is read per pin in the dictionary's enumeration order; a stored 0 gives -1
            // and a stored 255 gives 254, which is turned into -1, so only 1 to 254 yield a range
            // of 0 to 253.
            foreach (var pin_Sentence in Pin_Sentence)
            {
                ((NYRange)pin_Sentence.Value).Range = ReadByte(0x00, false) - 1;    //DA 不支援系列，所以 -1 會回復成原來值
                if (((NYRange)pin_Sentence.Value).Range == 254) ((NYRange)pin_Sentence.Value).Range = -1;
            }

            // A mask chip uses its own mask part number; otherwise a recommended mask body is
            // looked up for the chip series, and that body supplies both alignments.
            var maskBody = Chip.IsMaskChip ? Chip.MaskPN : BinFileManager.RecommendedMask(this.ChipSeries, this.GetMaskBodyId);
            var voiceLengthAlignment = ((NY3MaskRom)MaskRomManager.GetBody(maskBody)).VoiceLengthAlignment;
            var voiceAlignment = ((AsicMaskRomBase)MaskRomManager.GetBody(maskBody)).VoiceAlignment;
            long usedMaskRom = 0;
            foreach (var section in VoiceSections)
            {
                // With alignments 4 and 256 and RomSize 1001: BaseMute = 3, RomSize = 1004 =
                // TestJumpRomSize, JumpRomSize = 1004 + MuteLength, then RomSize rounds to 1024
                // and SectionRomCount is 4. When RomSize is already a multiple, the BaseMute read
                // from the file is added unchanged.
                if (section.RomSize % voiceLengthAlignment != 0)
                {
                    section.BaseMute = (byte)(voiceLengthAlignment - section.RomSize % voiceLengthAlignment);
                }
                section.RomSize += section.BaseMute;
                section.TestJumpRomSize = section.RomSize;
                section.JumpRomSize = section.RomSize + section.MuteLength;
                if (section.RomSize % voiceAlignment != 0)
                {
                    section.RomSize += voiceAlignment - section.RomSize % voiceAlignment;
                }
                section.SectionRomCount = section.RomSize / voiceAlignment;
                usedMaskRom += section.RomSize;
            }

            // qspeech starts as the OTP data length, or 0 without OTP data, in which case both
            // adjustments below are skipped.
            long qspeech = OtpData == null || OtpData.Length == 0 ? 0 : OtpData.Length;
            if (qspeech != 0)
            {
                // When NY3P010AOtpData exists and fits the Body0BA3 body, usage is recomputed from
                // it; e.g. length 4612 with 3 OKY1 and 2 OKY2 steps gives (4612 - 0x204) * 8 / 5 -
                // 5 * 16 = 6553 - 80 = 6473.
                if (NY3P010AOtpData != null && NY3P010AOtpData.Length != 0 && OtpManager.GetBody(OtpId.Body0BA3).RomSizeInByte >= NY3P010AOtpData.Length)
                {
                    qspeech = (NY3P010AOtpData.Length - 0x204) * 8 / 5 - (sentenceCountOKY1 + sentenceCountOKY2) * 2 * 8;
                }

                else
                {
                    // Otherwise, if any NY3 OTP body other than Body0BA3 has RomSizeInByte of at
                    // least half the OTP length, qspeech becomes (qspeech - 0x2140) * 8 / 5, e.g.
                    // 16704 gives 8192 * 8 / 5 = 13107; if none qualifies the raw length is kept.
                    var otps = OtpManager.GetBodies(ChipFamily.NY3);
                    //rom 由小到大排序
                    Array.Sort(otps, (opt1, opt2) => opt1.RomSizeInByte - opt2.RomSizeInByte);

                    var totalRomLength = qspeech / 2; //(qspeech 還沒 * 8/5 變成實際使用量)
                    //找出比目前「實際大小 8/5」大的所有 Rom
                    var roms = otps.Where(otp => otp.Id != OtpId.Body0BA3).Where(otp => otp.RomSizeInByte >= totalRomLength);
                    //假如有比此大小還大的 Rom，則把 QSpeech 大小調整至實際使用大小
                    if (roms.Any()) qspeech = (qspeech - 0x2140) * 8 / 5;
                }
            }

            // For a mask chip the aligned section total is the used size and the OTP figure the
            // recommendation; for other chips the two are swapped.
            QSpeechBinFileInfo = new NY3BinFileBaseInfo
            {
                UsedRom = Chip.IsMaskChip ? usedMaskRom : qspeech,
                RecommendedUsedRom = Chip.IsMaskChip ? qspeech : usedMaskRom
            };
        }

        protected override void SpecialOptionSetting()
        {
            SetFrequencyOption();

            // Each step has 8 bytes in EvData, and bit 4 of the byte at i * 8 + 0x83 marks the
            // last step of a sentence, after which the number advances; flags 0,0,1,0,1 give
            // sentences 1,1,1,2,2.
            var sentenceIndex = 0;
            for (int i = 0; i < Sentences[Options.StepTableType.OKY1].Count; i++)
            {
                var item = (NY3DAStep)Sentences[Options.StepTableType.OKY1][i];
                item.Sentence = sentenceIndex + 1;
                if (((EvData[i * 8 + 0x83] >> 4) & 0x01) == 1)
                {
                    sentenceIndex++;
                    item.IsEnd = true;
                }
                else item.IsEnd = false;
            }
            sentenceIndex = 0;
            // The index continues from the OKY1 count, so OKY2 steps read the flag bytes after
            // OKY1's while their numbering restarts at 1; with 5 OKY1 steps the first OKY2 step
            // reads EvData[0xAB].
            for (int i = Sentences[Options.StepTableType.OKY1].Count; i < (Sentences[Options.StepTableType.OKY1].Count + Sentences[Options.StepTableType.OKY2].Count); i++)
            {
                var item = (NY3DAStep)Sentences[Options.StepTableType.OKY2][i - Sentences[Options.StepTableType.OKY1].Count];
                item.Sentence = sentenceIndex + 1;
                if (((EvData[i * 8 + 0x83] >> 4) & 0x01) == 1)
                {
                    sentenceIndex++;
                    item.IsEnd = true;
                }
                else item.IsEnd = false;
            }

            ((Pin)BaseViewBinFile.Pins[Options.PinType.OKY1]).SetRange((EvData[0x2109] >> 3) & 0x1F, Options.SentencesModeType.First);
            // OKY1 takes bits 3 to 7 of byte 0x2109; OKY2 takes bits 0 to 4 of byte 0x210A only
            // when it exists and its PinIOMode value is 0, else -1.
            if (BaseViewBinFile.Pins.ContainsKey(Options.PinType.OKY2) && ((Pin)BaseViewBinFile.Pins[Options.PinType.OKY2]).Option.ContainsKey(OptionItem.PinIOMode) && (Int32)BaseViewBinFile.Pins[Options.PinType.OKY2].GetOption<Options.PinIoModeType>(OptionItem.PinIOMode).Value == 0x00)
            {
                ((Pin)BaseViewBinFile.Pins[Options.PinType.OKY2]).SetRange(EvData[0x210A] & 0x1F, Options.SentencesModeType.First);
            }
            else ((Pin)BaseViewBinFile.Pins[Options.PinType.OKY2]).SetRange(-1, Options.SentencesModeType.First);
            // Ranges read from the file are applied only to pins the view has; as this runs after
            // the OKY1 and OKY2 calls, a matching key here replaces those ranges.
            foreach (var pin_Sentence in QSpeechBinFile.Pin_Sentence.Where(pin_Sentence => BaseViewBinFile.Pins.ContainsKey(pin_Sentence.Key)))
            {
                ((Pin)BaseViewBinFile.Pins[pin_Sentence.Key]).SetRange(pin_Sentence.Value, Options.SentencesModeType.First);
            }
            // The motor-recover output key is fixed to IO2 rather than read from the file.
            BaseViewBinFile.Option.Add(OptionItem.MotorRecoverOutputKey, new Option<Options.PinType>(Options.PinType.IO2));
            BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, digital: QSpeechBinFile.QSpeechBinFileInfo.UsedRom, format: "{0:X}");                                        //ROM 使用量
            BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, digital: QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, format: "{0:X}");                       //建議使用 ROM Size
            BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, MaxSentenceCount, digital: MaxSentenceCount);
            BaseViewBinFile.Option.Add(OptionItem.VoiceDataSize, VoiceDataSize, digital: VoiceDataSize);
            BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, false);     //是否可以讀取 Code Sum
        }

        #region Override Properties

        /// <summary>
        /// 提供建構呼叫的 BinFile
        /// </summary>
        protected override IBinFile GetIBinFile => new NY3DAViewBinFile(this);

        #endregion

        #region Private Methods

        /// <summary>
        /// 設定語音分段 Section 的種類
        /// </summary>
        /// <param name="step">語音指令</param>
        /// <param name="section">分段語音名稱</param>
        private void SetSection(NY3DAStep step, String section)
        {
            // A string containing "V" is a voice section, else one containing "M" is a mute
            // section, and the rest must parse as the index, e.g. "V12" gives Voice index 12;
            // anything else throws.
            if (section.IndexOf("V", StringComparison.OrdinalIgnoreCase) != -1)
            {
                section = section.Replace("V", string.Empty);
                step.SectionType = (Int32)NY3BaseStep.StepVoiceMuteOption.Voice;
            }
            else if (section.IndexOf("M", StringComparison.OrdinalIgnoreCase) != -1)
            {
                section = section.Replace("M", string.Empty);
                step.SectionType = (Int32)NY3BaseStep.StepVoiceMuteOption.Mute;
            }
            else throw new Exception("不明的 Section 形態");
            step.SectionIndex = Convert.ToInt32(section);
        }

        /// <summary>
        /// 將 Factor 的 Index 轉換為文字
        /// </summary>
        /// <param name="factor">Factor 的 Index</param>
        /// <returns>Factor 的文字</returns>
        private String FactorIndexToFactorString(Byte factor)
        {
            // Indices 0 to 12 map in order to the factors x05 through x11; any other index falls
            // back to x085, the same as index 7.
            switch (factor)
            {
                case 0: return Quaneno.Core.VoiceEncodingFactor.x05.GetDescription();
                case 1: return Quaneno.Core.VoiceEncodingFactor.x055.GetDescription();
                case 2: return Quaneno.Core.VoiceEncodingFactor.x06.GetDescription();
                case 3: return Quaneno.Core.VoiceEncodingFactor.x065.GetDescription();
                case 4: return Quaneno.Core.VoiceEncodingFactor.x07.GetDescription();
                case 5: return Quaneno.Core.VoiceEncodingFactor.x075.GetDescription();
                case 6: return Quaneno.Core.VoiceEncodingFactor.x08.GetDescription();
                case 7: return Quaneno.Core.VoiceEncodingFactor.x085.GetDescription();
                case 8: return Quaneno.Core.VoiceEncodingFactor.x09.GetDescription();
                case 9: return Quaneno.Core.VoiceEncodingFactor.x095.GetDescription();
                case 10: return Quaneno.Core.VoiceEncodingFactor.x10.GetDescription();
                case 11: return Quaneno.Core.VoiceEncodingFactor.x105.GetDescription();
                case 12: return Quaneno.Core.VoiceEncodingFactor.x11.GetDescription();
                default: return Quaneno.Core.VoiceEncodingFactor.x085.GetDescription();
            }
        }

        /// <summary>
        /// 將 PlaySpeed 的 Index 轉換為實質值
        /// </summary>
        /// <param name="index">PlaySpeed 的 Index</param>
        /// <param name="option">PlaySpeedFast 的 Option</param>
        /// <returns></returns>
        private Int32 PlaySpeedIndexToPlaySpeed(Int32 index, Options.PlaySpeedFastType option)
        {
            // The fast table applies only for a product version at or above (1, 30) with the Fast
            // flag; fast index 2 equals normal index 0 (15100), and out-of-range indices return
            // each table's last value, 5400 or 4900.
            if (ProductVersion.CompareTo(1, 30) >= 0 && option == Options.PlaySpeedFastType.Fast)
            {
                switch (index)
                {
                    case 0: return 20800;
                    case 1: return 17500;
                    case 2: return 15100;
                    case 3: return 13300;
                    case 4: return 11900;
                    case 5: return 10700;
                    case 6: return 9800;
                    case 7: return 9000;
                    case 8: return 8300;
                    case 9: return 7700;
                    case 10: return 7200;
                    case 11: return 6800;
                    case 12: return 6400;
                    case 13: return 6000;
                    case 14: return 5700;
                    case 15: return 5400;
                    default: return 5400;
                }
            }
            else
            {
                switch (index)
                {
                    case 0: return 15100;
                    case 1: return 13300;
                    case 2: return 11900;
                    case 3: return 10700;
                    case 4: return 9800;
                    case 5: return 9000;
                    case 6: return 8300;
                    case 7: return 7700;
                    case 8: return 7200;
                    case 9: return 6800;
                    case 10: return 6400;
                    case 11: return 6000;
                    case 12: return 5700;
                    case 13: return 5400;
                    case 14: return 5100;
                    case 15: return 4900;
                    default: return 4900;
                }
            }
        }

        #endregion

        #region Abstract Property
        /// <summary>
        /// 取得與設定有幾種類型的 Voice Section
        /// </summary>
        protected override Int32 MaxVoiceSectionCount => int.MaxValue;

        /// <summary>
        /// 取得與設定有幾種類型的 Mute Section
        /// </summary>
        protected override Int32 MaxMuteSectionCount => int.MaxValue;

        /// <summary>
        /// 取得與設定有幾種類型的 Sentence
        /// </summary>
        protected override Int32 MaxSentenceCount => 64;

        /// <summary>
        /// 取得與設定有幾種類型的 Step
        /// </summary>
        protected override Int32 MaxStepCount => int.MaxValue;
        #endregion    

        #region

        /// <summary>
        /// 取得選項轉換表
        /// </summary>
        protected override BaseOptionRegister OptionRegister => new Map_NY3DA_OptionRegister();

        /// <summary>
        /// 取得 IO 選項轉換表
        /// </summary>
        protected override Dictionary<Options.PinType, BaseOptionRegister> PinsOptionRegister => new Map_NY3DA_PinsOptionRegister();

        #endregion
    }
}
