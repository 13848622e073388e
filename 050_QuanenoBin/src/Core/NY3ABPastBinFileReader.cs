/*
 * Reads the older NY3AB binary image. It parses a header of voice-section and step tables stored
 * field by field. When optional trailing tables are missing, it falls back to values decoded from
 * EvData. It then sizes each voice section against the mask ROM's voice alignment and turns the
 * results into view options. ReadInformationBlock runs first and fills VoiceSections, Sentences
 * and the ROM totals in QSpeechBinFileInfo; SpecialOptionSetting later reads those same
 * collections together with EvData to number sentences and publish limits. Each step has an 8-byte
 * record in EvData, and bits of byte 5 of that record are decoded in both methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NY3AB_Past 檔案讀取的類別
    /// </summary>
    sealed class NY3ABPastBinFileReader : absNY3PastBinFileReader
    {
        /// <summary>
        /// Opens the file for reading and hands the stream to the stream constructor with no limit
        /// information.
        /// </summary>
        internal NY3ABPastBinFileReader(string fileName)
            : this(File.OpenRead(fileName))
        { }

        internal NY3ABPastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null)
            : base(inStream, information)
        { }

        /// <summary>
        /// Computed anew from EvData each time the property is read.
        /// </summary>
        protected override double Frequency { get { return new NY3ABBodyConstants().CalculateFrequency(EvData); } }

        protected override string GetCheckSum()
        {
            // The position is saved because the summing loop seeks to 0 and consumes bytes;
            // restoring it before returning leaves the caller's read position unchanged.
            var temp = BinaryReader.BaseStream.Position;
            // The number of bytes to sum is read as a 4-byte value at Length - 32, written as
            // Length - 40 + 8, inside the 40-byte tail of the file.
            var length = ReadInt32(BinaryReader.BaseStream.Length - 40 + 8, 4);
            uint total = 0;

            BinaryReader.BaseStream.Position = 0;

            for (int i = 0; i < length; i++)
            {
                byte number = BinaryReader.ReadByte();

                // The four bytes at offsets 0x2200 to 0x2203 are left out of the sum.
                if (!(i >= 0x2200 && i <= 0x2203))
                {
                    total += number;
                }
            }

            BinaryReader.BaseStream.Position = temp;
            // Only the low 24 bits are kept and printed as six uppercase hex digits, so a total of
            // 0x01ABCDEF gives "ABCDEF"; overflow of the uint sum simply wraps.
            return string.Format("{0:X6}", total & 0xFFFFFF);
        }

        /// <summary>
        /// 讀取BIN檔內圖資訊塊。
        /// </summary>
        protected override void ReadInformationBlock()
        {
            // The _2nd collections are created empty; only the primary ones get an entry for every
            // step table type and pin type of the chip series, with each range starting at -1.
            Sentences = new Dictionary<StepTableType, List<IStep>>();
            Sentences_2nd = new Dictionary<StepTableType, List<IStep>>();
            Range = new Dictionary<StepTableType, int>();
            Range_2nd = new Dictionary<StepTableType, int>();
            foreach (var item in ChipSeriesFactory.StepTableTypes(ChipSeries))
            {
                Sentences.Add(item, new List<IStep>());
                Range.Add(item, -1);
            }
            Pin_Sentence = new Dictionary<PinType, IRange>();
            Pin_Sentence_2nd = new Dictionary<PinType, IRange>();
            foreach (var item in ChipSeriesFactory.PinTypes(ChipSeries))
            {
                Pin_Sentence.Add(item, new NYRange());
            }

            // The first header byte is read and discarded; the second is the voice-section count.
            ReadByte(0x00);
            var voiceSectionCount = ReadByte(0x00);
            VoiceSections = new List<NY3VoiceSection>();

            for (int i = 0; i < voiceSectionCount; i++)
            {
                VoiceSections.Add(new NY3VoiceSection());
            }

            {
                // The stored step count is one less than the real count, so a byte of 0..255 gives
                // 1..256 steps and OKY1 is never empty, which the Last() call in
                // SpecialOptionSetting relies on.
                var stepCount = ReadByte(0x00) + 1;

                for (int i = 0; i < stepCount; i++)
                {
                    Sentences[StepTableType.OKY1].Add(new NY3ABStep());
                }
            }

            // The header is stored column by column: every section's file name, then every
            // section's 3-byte ROM size, mute length, source length and sample rate, then one
            // section string per step; the order of these loops must match that layout.
            foreach (var item in VoiceSections)
            {
                item.FileName = ReadString(0x00);
            }
            foreach (var item in VoiceSections)
            {
                item.RomSize = ReadUInt32(3);
            }
            foreach (var item in VoiceSections)
            {
                item.MuteLength = ReadUInt32(3);
            }
            foreach (var item in VoiceSections)
            {
                item.SourceLength = ReadUInt32(3);
            }
            foreach (var item in VoiceSections)
            {
                item.SampleRate = (int)ReadUInt32(3);
            }
            foreach (var item in Sentences[StepTableType.OKY1].OfType<NY3ABStep>())
            {
                SetSection(item, ReadString(0x00));
            }

            // intoLength is a 3-byte value at Length - 43 that marks where the optional trailing
            // tables end; reaching it means the table being read is absent.
            var intoLength = ReadInt32(BinaryReader.BaseStream.Length - 40 - 3, 3);
            // Each trailing table is read all-or-nothing: if the end mark is reached or any read
            // throws, every entry of that table is overwritten by the fallback, including entries
            // already read. Missing factors become "6 M".
            try
            {
                foreach (var item in VoiceSections)
                {
                    if (BinaryReader.BaseStream.Position >= intoLength)
                    {
                        throw new Exception("Error");
                    }
                    item.Factor = FactorIndexToFactorString(ReadByte(0x00));
                }
            }
            catch
            {
                foreach (var item in VoiceSections)
                {
                    item.Factor = "6 M";
                }
            }
            try
            {
                foreach (var item in Sentences[StepTableType.OKY1].Cast<NY3ABStep>())
                {
                    if (BinaryReader.BaseStream.Position >= intoLength)
                    {
                        throw new Exception("Error");
                    }
                    item.OutputSignal[PinType.OKY1] = ReadString(0x00).Trim();
                }
            }
            catch
            {
                // The fallback decodes bits 1-2 of byte 5 of each step's EvData record: 0 gives
                // "Q1", 2 gives "-", and 1 takes the mode from bits 6-7 of EvData[0x2103]; 3
                // matches no case and leaves the signal as it was. For example byte 5 = 0x02 gives
                // index 1, and EvData[0x2103] = 0x80 then gives mode 2, "3 Hz".
                for (int i = 0; i < Sentences[StepTableType.OKY1].Count; i++)
                {
                    var item = (NY3ABStep)Sentences[StepTableType.OKY1][i];
                    var index = ((EvData[i * 8 + 5] >> 1) & 3);

                    switch (index)
                    {
                        case 2:
                            item.OutputSignal[PinType.OKY1] = "-";
                            break;
                        case 0:
                            item.OutputSignal[PinType.OKY1] = "Q1";
                            break;
                        case 1:
                            switch (((EvData[0x2103] >> 6) & 3))
                            {
                                case 0:
                                    item.OutputSignal[PinType.OKY1] = "busyhi";
                                    break;
                                case 1:
                                    item.OutputSignal[PinType.OKY1] = "busylo";
                                    break;
                                case 2:
                                    item.OutputSignal[PinType.OKY1] = "3 Hz";
                                    break;
                                case 3:
                                    item.OutputSignal[PinType.OKY1] = "1/2 dyn";
                                    break;
                            }
                            break;
                    }
                }
            }
            // Missing base-mute bytes become 0 for every section.
            try
            {
                foreach (var item in VoiceSections)
                {
                    if (BinaryReader.BaseStream.Position >= intoLength)
                    {
                        throw new Exception("Error");
                    }
                    item.BaseMute = ReadByte(0x00);
                }
            }
            catch
            {
                foreach (var item in VoiceSections)
                {
                    item.BaseMute = 0;
                }
            }


            // The alignment comes from the chip's own mask body when it is a mask chip, otherwise
            // from the mask recommended for this chip series.
            var maskBodyVoiceAlignment = ((NY3MaskRom)MaskRomManager.GetBody(Chip.IsMaskChip ? Chip.MaskPN : BinFileManager.RecommendedMask(ChipSeries, GetMaskBodyId, false))).VoiceAlignment;
            var voiceAlignment = maskBodyVoiceAlignment;
            var sectionRomInfo = new Dictionary<int, Tuple<int, int>>();
            // Only version 2.0 files derive section ROM sizes from EvData. Each step consumes the
            // next 8-byte record that is not all 0xFF; its start address is the little-endian word
            // of bytes 0-1 masked with 1022 (bits 1-9) and shifted left 7, so bytes 05 00 give 4
            // << 7 = 512. Only the first step naming a section records its address, and the scan
            // stops once fewer than 8 bytes remain.
            if (ProductVersion.CompareTo(2, 0) == 0)
            {
                using (var dataBinaryReader = new BinaryReader(new MemoryStream(EvData.ToArray())))
                {
                    foreach (var item in Sentences[StepTableType.OKY1].OfType<NY3ABStep>())
                    {
                        var data = Enumerable.Repeat<byte>(0xFF, 8).ToArray();
                        while (data.Length == 8 && data.All(value => value == 0xFF))
                        {
                            data = dataBinaryReader.ReadBytes(8);
                        }
                        if (data.Length < 8)
                        {
                            break;
                        }
                        int targetAddress = (BitConverter.ToUInt16(data, 0) & 1022) << 7;
                        if (!sectionRomInfo.ContainsKey(item.SectionIndex))
                        {
                            sectionRomInfo.Add(item.SectionIndex, Tuple.Create(targetAddress, 0));
                        }
                    }
                }
                // CalculateSectionRomSize receives the start addresses with size 0; any nonzero
                // Item2 values it leaves are used below as section ROM sizes.
                CalculateSectionRomSize(sectionRomInfo);
            }

            /* 2012年7月19日 修改：INFO及Chip Program計算*/
            long tempMachineRom = 0;
            for (int i = 0; i < VoiceSections.Count; i++)
            {
                // TestJumpRomSize and JumpRomSize keep the size as read from the header, before
                // the replacement or rounding below.
                VoiceSections[i].TestJumpRomSize = VoiceSections[i].RomSize;
                VoiceSections[i].JumpRomSize = VoiceSections[i].RomSize + VoiceSections[i].MuteLength;

                // A computed size replaces the header size only when both are nonzero; otherwise
                // the size is rounded up to the alignment, e.g. 1000 with alignment 256 becomes
                // 1024, giving a SectionRomCount of 4.
                if (sectionRomInfo.ContainsKey(i) && sectionRomInfo[i].Item2 != 0 && VoiceSections[i].TestJumpRomSize != 0)
                {
                    VoiceSections[i].RomSize = sectionRomInfo[i].Item2;
                }
                else if (VoiceSections[i].RomSize % voiceAlignment != 0)
                {
                    VoiceSections[i].RomSize += voiceAlignment - VoiceSections[i].RomSize % voiceAlignment;
                }

                VoiceSections[i].SectionRomCount = VoiceSections[i].RomSize / voiceAlignment;
                tempMachineRom += VoiceSections[i].RomSize;
            }
            // The OTP data size leaves out the first 0x1080 bytes and is doubled, so a length of
            // 0x2080 gives 0x2000. For a mask chip the summed section sizes are the used ROM and
            // the OTP figure the recommended one; otherwise the two are swapped.
            var dataRom = (OtpData == null || OtpData.Length == 0) ? 0 : (OtpData.Length - 0x1080) * 2;
            QSpeechBinFileInfo = new NY3BinFileBaseInfo()
            {
                UsedRom = Chip.IsMaskChip ? tempMachineRom : dataRom,
                RecommendedUsedRom = Chip.IsMaskChip ? dataRom : tempMachineRom,
            };

            //2012年7月19日 修改：確認語音區段數量、語音區段ROM量
            if (ProductVersion.CompareTo(2, 0) == 0 && !VerifySectionRomSize(voiceAlignment))
            {
                // A version 2.0 file whose section sizes fail the check against the alignment is
                // rejected as an old bin file.
                throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
            }
        }

        /// <summary>
        /// 設定特別的Option項目。
        /// </summary>
        protected override void SpecialOptionSetting()
        {
            base.SpecialOptionSetting();

            SetFrequencyOption();

            foreach (var item in Sentences)
            {
                // Sentence numbers are 1-based and count up after each step whose EvData record
                // has bit 0 of byte 5 set, which ends a sentence; with end bits on steps 1 and 3
                // of five steps the sentences are 1, 1, 2, 2, 3. The record index restarts at 0
                // for each table.
                int sentence = 0;
                for (int i = 0; i < item.Value.Count; i++)
                {
                    var step = (NY3ABStep)item.Value[i];

                    step.Sentence = sentence + 1;

                    if ((EvData[(i * 8) + 5] & 0x01) == 0x01)
                    {
                        sentence++;
                        step.IsEnd = true;
                    }
                    else
                    {
                        step.IsEnd = false;
                    }
                }
            }

            BaseViewBinFile.Option.Add(OptionItem.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, QSpeechBinFile.QSpeechBinFileInfo.UsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, QSpeechBinFile.QSpeechBinFileInfo.RecommendedUsedRom, "{0:X}");
            BaseViewBinFile.Option.Add(OptionItem.MaxVoiceSectionCount, MaxVoiceSectionCount, MaxVoiceSectionCount);
            BaseViewBinFile.Option.Add(OptionItem.MaxSentenceCount, MaxSentenceCount, MaxSentenceCount);
            BaseViewBinFile.Option.Add(OptionItem.MaxStepCount, MaxStepCount, MaxStepCount);
            BaseViewBinFile.Option.Add(OptionItem.TotalRom, EvData.Length, EvData.Length, "0x{0:X}");
            // This format always reports no read-code checksum support.
            BaseViewBinFile.Option.Add(OptionItem.SupportReadCodeChecksum, false, 0);

            // With OKY1 configured as an output, POP_Sentence is 0 and the pin range is -1;
            // otherwise POP_Sentence is -1 and the pin range ends at the last step's sentence as a
            // 0-based index.
            if (((Pin)BaseViewBinFile.Pins[PinType.OKY1]).Option.ContainsKey(OptionItem.PinIOMode) && BaseViewBinFile.Pins[PinType.OKY1].GetOption<PinIoModeType>(OptionItem.PinIOMode).Value == PinIoModeType.Output)
            {
                BaseViewBinFile.Option.Add(OptionItem.POP_Sentence, 0);
                BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_StepTableType, StepTableType.OKY1, 1);
                ((Pin)BaseViewBinFile.Pins[PinType.OKY1]).SetRange(-1, StepTableType.OKY1, SentencesModeType.First);
            }
            else
            {
                BaseViewBinFile.Option.Add(OptionItem.POP_Sentence, -1, -1);
                BaseViewBinFile.Option.Add(OptionItem.POP_Sentence_StepTableType, StepTableType.OKY1, 1);
                ((Pin)BaseViewBinFile.Pins[PinType.OKY1]).SetRange(((NY3ABStep)Sentences[StepTableType.OKY1].Last()).Sentence - 1, StepTableType.OKY1, SentencesModeType.First);
            }
        }

        protected override IBinFile GetIBinFile { get { return new NY3ABViewBinFile(this); } }

        /// <summary>
        /// A section string such as "V12" gives SectionType 0 and SectionIndex 12, and "M3" gives
        /// type 1 and index 3; V is tested first, and a string with neither letter throws.
        /// </summary>
        private void SetSection(NY3ABStep step, string section)
        {
            if (section.IndexOf(@"V", StringComparison.OrdinalIgnoreCase) != -1)
            {
                section = section.Replace(@"V", string.Empty);
                step.SectionType = 0;
            }
            else if (section.IndexOf(@"M", StringComparison.OrdinalIgnoreCase) != -1)
            {
                section = section.Replace(@"M", string.Empty);
                step.SectionType = 1;
            }
            else
            {
                throw new Exception("不明的 Section 形態");
            }
            step.SectionIndex = Convert.ToInt32(section);
        }

        /// <summary>
        /// Factor bytes 0x00 to 0x0B map to encoding-factor descriptions; any other byte falls back
        /// to the F_8p7kHz description, the same one as 0x05.
        /// </summary>
        private string FactorIndexToFactorString(byte factor)
        {
            switch (factor)
            {
                case 0x0B:
                    return EnumEx.GetDescription(VoiceEncodingFactor.F_24p43kHz);
                case 0x0A:
                    return EnumEx.GetDescription(VoiceEncodingFactor.F_21p71kHz);
                case 0x09:
                    return EnumEx.GetDescription(VoiceEncodingFactor.F_19p5kHz);
                case 0x08:
                    return EnumEx.GetDescription(VoiceEncodingFactor.F_16p29kHz);
                case 0x07:
                    return EnumEx.GetDescription(VoiceEncodingFactor.F_13p02kHz);
                case 0x06:
                    return EnumEx.GetDescription(VoiceEncodingFactor.F_10p42kHz);
                case 0x05:
                    return EnumEx.GetDescription(VoiceEncodingFactor.F_8p7kHz);
                case 0x04:
                    return EnumEx.GetDescription(VoiceEncodingFactor.F_7p24kHz);
                case 0x03:
                    return EnumEx.GetDescription(VoiceEncodingFactor.F_6p51kHz);
                case 0x02:
                    return EnumEx.GetDescription(VoiceEncodingFactor.F_4p34kHz);
                case 0x01:
                    return EnumEx.GetDescription(VoiceEncodingFactor.F_8kHz);
                case 0x00:
                    return EnumEx.GetDescription(VoiceEncodingFactor.F_6kHz);
            }
            return EnumEx.GetDescription(VoiceEncodingFactor.F_8p7kHz);
        }
        /// <summary>
        /// Fixed limits for this format, published as options by SpecialOptionSetting; no mute
        /// sections are allowed.
        /// </summary>
        protected override int MaxVoiceSectionCount { get { return 32; } }

        protected override int MaxMuteSectionCount { get { return 0; } }

        protected override int MaxSentenceCount { get { return 16; } }

        protected override int MaxStepCount { get { return 256; } }

        /// <summary>
        /// Both register maps are created anew on every access.
        /// </summary>
        protected override BaseOptionRegister OptionRegister { get { return new Map.Map_NY3AB_OptionRegister(); } }

        protected override Dictionary<PinType, BaseOptionRegister> PinsOptionRegister
        {
            get { return new Map.Map_NY3AB_PinsOptionRegister(); }
        }
    }
}
