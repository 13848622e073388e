/*
 * Base reader for NY3-family bin files in the past format. Its constructor runs a fixed sequence.
 * First it extracts the EV, OTP and NY3P010A OTP regions, whose offsets sit near the last 40 bytes
 * of the stream, and computes the checksum. It then decrypts the information block, reads the
 * chip, product and subclass-specific info, and re-encrypts the block. Finally it restores the
 * stream position, builds the view through GetIBinFile, and decodes options and pin options from
 * the EV data. Subclasses supply the frequency, checksum, information-block layout and section
 * limits. The helpers here read little-endian fields, parse sample-rate strings and size voice
 * sections within ROM.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Map;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    abstract class absNY3PastBinFileReader : PastBaseBinFileReader, IRiffBinFile, IQSpeechBinFile
    {
        protected abstract double Frequency { get; }
        protected abstract string GetCheckSum();
        protected abstract void ReadInformationBlock();
        protected abstract IBinFile GetIBinFile { get; }
        protected abstract int MaxVoiceSectionCount { get; }
        protected abstract int MaxMuteSectionCount { get; }
        protected abstract int MaxSentenceCount { get; }
        protected abstract int MaxStepCount { get; }
        /// <summary>
        /// This is null when the view does not implement IQSpeechBinFile.
        /// </summary>
        protected IQSpeechBinFile QSpeechBinFile { get { return this.BinFile as IQSpeechBinFile; } }
        protected internal ProductVersion ProductVersion { get; protected set; }
        internal byte[] NY3P010AOtpData { get; set; }
        internal absNY3PastBinFileReader(string fileName)
            : this(File.OpenRead(fileName))
        {
        }
        internal absNY3PastBinFileReader(Stream inStream, Tuple<BinFileLimitInfo, uint, long> information = null)
            : base(inStream)
        {
            ReadEvData();
            ReadOtpData();
            ReadNY3P010AOtpData();
            // Supplied information overrides three things. Item3 replaces the file size, Item1 the
            // limit info, and Item2 the checksum handed to ReadFileChecksum. Without it,
            // UInt32.MaxValue is passed.
            FileSize = information == null ? FileSize : information.Item3;
            // The checksum and information-block reads move the stream, so the position is saved
            // here and restored before the view is built.
            var position = BinaryReader.BaseStream.Position;
            var checkSum = GetCheckSum();
            LimitInfo = information == null ? null : information.Item1;
            // The three info reads run between decrypting and re-encrypting the information block.
            DecryptInformationBlock();
            ReadBinFileInfo(checkSum);
            ReadQuanenoInfo();
            ReadInformationBlock();
            EncryptInformationBlock();
            BinaryReader.BaseStream.Position = position;
            // BinFile must be set before option analysis, SpecialOptionSetting and the MaskBodyId
            // option, since each of them uses the view.
            BinFile = GetIBinFile;
            AnalysisOption(EvData);
            AnalysisPinsOption(EvData);
            SpecialOptionSetting();
            BaseViewBinFile.Option.Add<Byte>(OptionItem.MaskBodyId, GetMaskBodyId, GetMaskBodyId);
            ReadFileChecksum(information == null ? UInt32.MaxValue : information.Item2);
        }
        protected byte GetMaskBodyId
        {
            get
            {
                var position = BinaryReader.BaseStream.Position;
                // Reads the byte at offset 20 inside the last 40 bytes (Length-20). The position
                // is then restored, so reading this property leaves the stream where it was.
                var result = ReadByte(BinaryReader.BaseStream.Length - 40 + 20, true);
                BinaryReader.BaseStream.Position = position;
                return result;
            }
        }
        private void ReadEvData()
        {
            var position = BinaryReader.BaseStream.Position;
            // The 4-byte field at Length-32 holds the EV size, and the EV data is the first evSize
            // bytes of the stream. A negative size, or one larger than the stream, restores the
            // position and throws InvalidDataException.
            var evSize = ReadInt32(BinaryReader.BaseStream.Length - 40 + 8, 4);
            if (evSize < 0 || evSize > BinaryReader.BaseStream.Length)
            {
                BinaryReader.BaseStream.Position = position;
                throw new InvalidDataException();
            }
            EvData = new byte[evSize];
            BinaryReader.BaseStream.Position = 0;
            BinaryReader.BaseStream.Read(EvData, 0, EvData.Length);
            BinaryReader.BaseStream.Position = position;
        }
        private void ReadOtpData()
        {
            var position = BinaryReader.BaseStream.Position;
            // The OTP start is a 3-byte field at Length-46 and its end a 4-byte field at
            // Length-28, so the size is end minus start. OtpData is read only when the size is
            // positive and the region lies inside the stream; otherwise it is left unchanged.
            var otpStart = ReadInt32(BinaryReader.BaseStream.Length - 40 - 6, 3);
            var otpSize = ReadInt32(BinaryReader.BaseStream.Length - 40 + 12, 4) - otpStart;
            if (otpSize > 0 && otpStart >= 0 && (long)otpStart + otpSize <= BinaryReader.BaseStream.Length)
            {
                OtpData = new byte[otpSize];
                BinaryReader.BaseStream.Position = otpStart;
                BinaryReader.BaseStream.Read(OtpData, 0, OtpData.Length);
            }
            BinaryReader.BaseStream.Position = position;
        }
        private void ReadNY3P010AOtpData()
        {
            var position = BinaryReader.BaseStream.Position;
            // The start is at Length-16 and the end at Length-12, both 4 bytes. An empty, negative
            // or out-of-range region sets the property to null.
            var otpStart = ReadInt32(BinaryReader.BaseStream.Length - 40 + 24, 4);
            var otpSize = ReadInt32(BinaryReader.BaseStream.Length - 40 + 28, 4) - otpStart;
            if (otpSize <= 0 || otpStart < 0 || (long)otpStart + otpSize > BinaryReader.BaseStream.Length)
            {
                BinaryReader.BaseStream.Position = position;
                this.NY3P010AOtpData = null;
                return;
            }
            NY3P010AOtpData = new byte[otpSize];
            BinaryReader.BaseStream.Position = otpStart;
            BinaryReader.BaseStream.Read(NY3P010AOtpData, 0, NY3P010AOtpData.Length);
            BinaryReader.BaseStream.Position = position;
            if (this.NY3P010AOtpData != null && this.NY3P010AOtpData.Length == 0)
            {
                this.NY3P010AOtpData = null;
            }
        }
        protected ProductVersion ReadProductVersion()
        {
            // A 3-byte build number gives the first part from its ten-thousands digit. The second
            // part is its hundreds digit followed by its units digit, so 51203 gives "5" and "23".
            // The last two parts are fixed.
            var buildVersion = ReadUInt32(3);
            return new ProductVersion(String.Format("{0}", buildVersion / 10000 % 10),
                                      String.Format("{0}{1}", (buildVersion - buildVersion % 10) / 100 % 10, buildVersion % 10),
                                      "0",
                                      "00");
        }
        protected uint ReadUInt32(Int32 length = 4)
        {
            uint value = 0;
            // Lengths below 4 assemble the value byte by byte, least significant first, so bytes
            // 01 02 03 give 0x030201. Length 4 or more reads a single UInt32.
            if (length < 4)
            {
                for (int i = 0; i < length; i++)
                {
                    value |= ((uint)BinaryReader.ReadByte() << 8 * i); ;
                }
                return value;
            }
            return BinaryReader.ReadUInt32();
        }
        protected ushort ReadUInt16()
        {
            return BinaryReader.ReadUInt16();
        }
        protected int SampleRateStringToSampleRate(string sampleRateString)
        {
            int multiple = 0;
            // A "k" in either case sets the multiplier to 1000 and is removed before parsing, so
            // "8k" gives 8000.
            if (sampleRateString.IndexOf("k", StringComparison.OrdinalIgnoreCase) != -1)
            {
                multiple = 1000;
            }

            var result = 0;
            result = (int)(Convert.ToDouble(sampleRateString.Replace("k", string.Empty).Replace("K", string.Empty)) * multiple);
            return result;
        }
        public BinFileLimitInfo LimitInfo { get; protected set; }
        public QuanenoRiffFileInfo QuanenoInfo { get; protected set; }
        public BinFileInfo BinFileInfo { get; protected set; }
        public NY3BinFileBaseInfo QSpeechBinFileInfo { get; protected set; }
        public List<NY3VoiceSection> VoiceSections { get; protected set; }
        public List<MuteSection> MuteSections { get; protected set; }
        public Dictionary<StepTableType, List<IStep>> Sentences { get; protected set; }
        public Dictionary<StepTableType, List<IStep>> Sentences_2nd { get; protected set; }
        public Dictionary<StepTableType, Int32> Range { get; protected set; }
        public Dictionary<StepTableType, Int32> Range_2nd { get; protected set; }
        public Dictionary<PinType, IRange> Pin_Sentence { get; protected set; }
        public Dictionary<PinType, IRange> Pin_Sentence_2nd { get; protected set; }
        public IRange POP_Sentence { get; protected set; }
        public IRange POP_Sentence_2nd { get; protected set; }
        protected void ReadBinFileInfo(string checkSum)
        {
            // This uses the same Length-32 field as the EV size, so the strings start right after
            // the EV data. The first string is skipped and the second is kept as the chip series
            // text.
            BinaryReader.BaseStream.Position = ReadInt32(BinaryReader.BaseStream.Length - 40 + 8, 4);
            ReadString();
            var chipSeries = ReadString();
            BinFileInfo = new BinFileInfo(ChipName, checkSum, ChipSeries, chipSeries);
            // A non-empty FileId in the limit info marks the file as limited. With no limit info,
            // Limit is left unchanged.
            if (!string.IsNullOrEmpty(LimitInfo?.FileId))
            {
                BinFileInfo.Limit = true;
            }
        }
        protected void ReadQuanenoInfo()
        {
            ProductVersion = ReadProductVersion();
            QuanenoInfo = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.Bin), false, fileFormatVer: 1);
        }
        protected string ReadString(Int64 position = 0, Boolean isAbsolutePosition = false)
        {
            return ReadNY3String(position, isAbsolutePosition);
        }
        /// <summary>
        /// A new configuration is built on each access, bundling the view, tool name, product
        /// version and option register for the VerifyFactory revisions.
        /// </summary>
        protected ReviseConfigure ReviseConfigure
        {
            get
            {
                return new ReviseConfigure
                {
                    BinFile = BinFile,
                    ToolName = ToolId.驱动器选项.GetDescription(),
                    Version = ProductVersion,
                    OptionRegister = OptionRegister
                };
            }
        }
        /// <summary>
        /// Called from the constructor after option and pin-option analysis. The output-signal, LVR
        /// and mode-switch revisions run in that order.
        /// </summary>
        protected virtual void SpecialOptionSetting()
        {
            VerifyFactory.ReviseNY3OutputSignal(ReviseConfigure);
            VerifyFactory.ReviseNY3LVR(ReviseConfigure);
            VerifyFactory.ReviseNY3ModeSwitch(ReviseConfigure);
        }
        protected void SetFrequencyOption()
        {
            // The raw value is Frequency times 10, truncated, so 7812.5 gives 78125.
            BaseViewBinFile.Option.Add<double>(OptionItem.Frequency, Frequency, (Int64)(Frequency * 10));
        }

        /// <summary>
        /// 计算各段ROM大小
        /// </summary>
        protected void CalculateSectionRomSize(Dictionary<int, Tuple<int, int>> steps)
        {
            // steps maps each key to (start, size). The distinct starts are sorted, and each entry
            // is rewritten with the distance from its start to the next start. For starts 0, 0x100
            // and 0x300, entries at 0 get 0x100, entries at 0x100 get 0x200, and entries at the
            // last start keep their size.
            List<int> zeroNodes = new List<int>();
            foreach (var step in steps)
            {
                if (!zeroNodes.Contains(step.Value.Item1))
                {
                    zeroNodes.Add(step.Value.Item1);
                }
            }
            zeroNodes.Sort();

            for (int i = 1; i < zeroNodes.Count; i++)
            {
                int nodeDistance = zeroNodes[i] - zeroNodes[i - 1];
                Dictionary<int, Tuple<int, int>> temp = new Dictionary<int, Tuple<int, int>>();
                foreach (var item in steps)
                {
                    if (!temp.ContainsKey(item.Key)
                        && item.Value.Item1 == zeroNodes[i - 1])
                    {
                        temp.Add(item.Key, Tuple.Create(item.Value.Item1, nodeDistance));
                    }
                }
                // Updates are gathered in temp while steps is enumerated, then applied by removing
                // and re-adding each key.
                foreach (var item in temp)
                {
                    if (steps.ContainsKey(item.Key))
                    {
                        steps.Remove(item.Key);
                    }
                }
                foreach (var item in temp)
                {
                    if (!steps.ContainsKey(item.Key))
                    {
                        steps.Add(item.Key, item.Value);
                    }
                }
            }
        }

        /// <summary>
        /// 验证各语音段ROM大小是否足够且符合对齐要求
        /// </summary>
        protected bool VerifySectionRomSize(int alignment)
        {
            // A section fails when its TestJumpRomSize exceeds its RomSize or its RomSize is not a
            // multiple of alignment. The result is true only when no section fails, so with
            // alignment 256 a RomSize of 0x300 passes. An alignment of 0 makes the modulo throw
            // DivideByZeroException.
            int count = VoiceSections.Count(section => section.TestJumpRomSize > section.RomSize || (section.RomSize % alignment) != 0);
            return (count <= 0);
        }
    }
}
