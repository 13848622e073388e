/*
 * Loads a program from S-record lines into a list of 16-bit words, wraps the words in an
 * Instructions object and converts it to a target body on request. Construction fills Config with
 * null entries, lists the selectable bodies, keeps the raw bytes in MemoryStream and parses the
 * file. A successful parse sets the body to MC30P6060. Setting IcBody rebuilds the instructions
 * from the kept words, and Convert reuses an earlier result when the target is unchanged. Failures
 * are reported through ErrorCode rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Quaneno.BelnoRen.Core.Factory;
using Quaneno.Core;
using Quaneno.Bin.Core;

namespace Quaneno.BelnoRen.Core.Sinomcu
{
    #region S19File
    internal class S19File : IBinFile
    {
        #region Members
        /// <summary>
        /// Words indexed by byte address / 2. Each BinaryParse refills this list, and the IcBody
        /// setter reuses it to rebuild OriginalInstructions without rereading input.
        /// </summary>
        private List<UInt16> _decodeDatas;
        #endregion

        #region Properties
        /// <summary>
        /// Holds the whole file's bytes, so the copy constructor can parse again without opening
        /// the file.
        /// </summary>
        internal MemoryStream MemoryStream { get; }

        public override bool HasConfig { get; protected set; }

        public override bool SelectBody
        {
            get
            {
                return true;
            }
        }

        public override IComparer<string> BodyComparer
        {
            get
            {
                return null;
            }
        }

        public override string IcBody
        {
            get
            {
                // Reading this getter can change ErrorCode: an empty display string sets Capacity
                // and returns an empty string.
                if (!string.IsNullOrEmpty(IConstant.ToFirstString((Enum)Config[ConfigTypes.IcBody])))
                {
                    return IConstant.ToFirstString((Enum)Config[ConfigTypes.IcBody]);
                }

                ErrorCode = BinBufferErrorCode.Capacity;
                return string.Empty;
            }

            set
            {
                // Only bodies whose first display string equals value and for which
                // IConstant.ToChipEnable is true qualify, and the first in enum order wins. A name
                // that matches nothing changes nothing.
                foreach (IcBodyTypes type in Enum.GetValues(typeof(IcBodyTypes)).Cast<IcBodyTypes>().Where(body => IConstant.ToFirstString(body) == value && IConstant.ToChipEnable(body)))
                {
                    Config[ConfigTypes.IcBody] = type;
                    // The instructions are rebuilt only if words were decoded. The fifth argument
                    // is false for MC30P6060 and MC30P6080 and true for other bodies, while
                    // BinaryParse always passes false.
                    if ((_decodeDatas != null) && (_decodeDatas.Count > 0))
                    {
                        OriginalInstructions = (new Instructions(_decodeDatas, Family, new IrType[] { }, null, new List<IcBodyTypes> { IcBodyTypes.MC30P6060, IcBodyTypes.MC30P6080 }.All(body => body != type), 0xFFFF));
                    }
                    break;
                }

            }
        }

        internal override UInt16 InstructionSize
        {
            get
            {
                // If no body is set yet, or the body is outside the five listed, ErrorCode becomes
                // Capacity and the size is 0. Each listed body gives 0x400 (1024).
                if (Config[ConfigTypes.IcBody] == null)
                {
                    ErrorCode = BinBufferErrorCode.Capacity;
                    return 0;
                }

                switch ((IcBodyTypes)Config[ConfigTypes.IcBody])
                {
                    case IcBodyTypes.MC30P6030: return 0x400;
                    case IcBodyTypes.MC30P6040: return 0x400;
                    case IcBodyTypes.MC30P6060: return 0x400;
                    case IcBodyTypes.MC30P6070: return 0x400;
                    case IcBodyTypes.MC30P6080: return 0x400;
                }
                ErrorCode = BinBufferErrorCode.Capacity;
                return 0;
            }
        }

        public override string Client
        {
            get { return string.Empty; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The StreamReader in BinaryParse leaves the stream open, so this using block is what
        /// closes the file. Any exception from opening or parsing becomes InvalidInput.
        /// </summary>
        protected override sealed void Instructions(string fileName)
        {
            try
            {
                using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    BinaryParse(file);
                }

                if (OriginalInstructions == null)
                {
                    return;
                }

                // Each successful parse selects MC30P6060 through SetBody, replacing any body
                // chosen earlier.
                Config[ConfigTypes.IcBody] = SetBody;
            }
            catch
            {
                ErrorCode = BinBufferErrorCode.InvalidInput;
            }
        }

        protected void Instructions(MemoryStream stream)
        {
            try
            {       
                BinaryParse(stream);

                if (OriginalInstructions == null)
                {
                    return;
                }

                Config[ConfigTypes.IcBody] = SetBody;
            }
            catch
            {
                ErrorCode = BinBufferErrorCode.InvalidInput;
            }
        }

        protected IcBodyTypes SetBody
        {
            get
            {
                return IcBodyTypes.MC30P6060;
            }
        }

        /// <summary>
        /// Always returns true. FileInfo.Length throws if the file is missing, and the constructor
        /// does not catch that.
        /// </summary>
        protected override sealed bool ReadConfig(string fileName)
        {
            FolderFileName = fileName;
            FileName = Path.GetFileName(fileName);
            FileSize = (UInt32)(new FileInfo(fileName).Length);
            IcBodys = new List<string>();
            foreach (IcBodyTypes type in Enum.GetValues(typeof(IcBodyTypes)).Cast<IcBodyTypes>().Where(type => type != IcBodyTypes.UNKNOWN && IConstant.ToChipEnable(type)))
            {
                IcBodys.Add(Constant.GetValueString(type));
            }

            return true;
        }

        /// <summary>
        /// Example: a call converts to target A and leaves a nonzero QuanenoInstructionCount.
        /// Another call with A then returns true without converting, while a call with B clears the
        /// result and converts again. The message list is always empty.
        /// </summary>
        internal override Tuple<bool, List<MessageInformation>> Convert(ConvertConfig config)
        {
            OriginalInstructions.ChangeMaxRegister(config.UnlimitedRegisterOfSourceBody);
            int quanenoInstructionCount = OriginalInstructions.QuanenoInstructionCount;
            OriginalInstructions.DeleteLastJump = config.DeleteLastJump;
            // The converter follows the current source body stored in Config. The target reaches
            // it through OriginalInstructions.TargetIcBody and config.
            IcBody cg_option = GetIcBodyFactory((IcBodyTypes)Config[ConfigTypes.IcBody]);
            // ConvertBody holds the target of the last successful conversion, so a nonzero count
            // for a different target is stale and is dropped.
            if ((quanenoInstructionCount != 0) && (ConvertBody != config.TargetIcBody))
            {
                quanenoInstructionCount = 0;
                OriginalInstructions.ClearQuanenoInstruction();
            }

            if (quanenoInstructionCount == 0)
            {
                OriginalInstructions.ClearQuanenoInstruction();
                OriginalInstructions.TargetIcBody = config.TargetIcBody;
                // On failure the partial result is cleared with false, and ConvertBody keeps its
                // previous value.
                if (!cg_option.Convert(OriginalInstructions, config))
                {
                    OriginalInstructions.ClearQuanenoInstruction(false);
                    return Tuple.Create(false, new List<MessageInformation>());
                }
            }

            ConvertBody = config.TargetIcBody;
            return Tuple.Create(true, new List<MessageInformation>());
        }

        public override void SetConfig(IMaskRom maskRom)
        {
            NY8MaskRom ny8MacskRom = maskRom as NY8MaskRom;
            if (ny8MacskRom != null)
            {
                MaskRomId recommendedIc = ny8MacskRom.Id;
            }
        }

        /// <summary>
        /// Returns a new converter on each call, and null for any other body, UNKNOWN included.
        /// </summary>
        private static IcBody GetIcBodyFactory(IcBodyTypes type)
        {
            switch (type)
            {
                case IcBodyTypes.MC30P6030: return new MC30P6030();
                case IcBodyTypes.MC30P6040: return new MC30P6040();
                case IcBodyTypes.MC30P6060: return new MC30P6060();
                case IcBodyTypes.MC30P6070: return new MC30P6070();
                case IcBodyTypes.MC30P6080: return new MC30P6080();
            }

            return null;
        }
        #endregion

        #region initialization
        /// <summary>
        /// Initialization must run first because it creates Config, which parsing writes to. The
        /// file is then opened twice: once to copy its bytes and once by Instructions to parse
        /// them.
        /// </summary>
        internal S19File(string fileName)
        {
            Initialization();

            if (!ReadConfig(fileName))
            {
                return;
            }

            using (FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                byte[] block = new byte[file.Length];
                file.Read(block, 0, block.Length);
                MemoryStream = new MemoryStream(block);
            }
            Instructions(fileName);
        }
        
        /// <summary>
        /// Copies the file details, rebuilds the body list as ReadConfig does and parses the
        /// source's kept bytes, so the disk is not touched. The body chosen on the source is not
        /// copied; a successful parse sets MC30P6060 here too.
        /// </summary>
        internal S19File(S19File s19File)
        {
            Initialization();

            FolderFileName = s19File.FolderFileName;
            FileName = s19File.FileName;
            FileSize = s19File.FileSize;
            IcBodys = new List<string>();
            foreach (IcBodyTypes type in Enum.GetValues(typeof(IcBodyTypes)).Cast<IcBodyTypes>().Where(type => type != IcBodyTypes.UNKNOWN && IConstant.ToChipEnable(type)))
            {
                IcBodys.Add(Constant.GetValueString(type));
            }
                        
            // An earlier read or parse may leave the source stream at its end, so it is rewound
            // before copying and again before parsing. BinaryParse leaves the stream open, so
            // later copies still work.
            s19File.MemoryStream.Position = 0;
            Byte[] block = new byte[s19File.MemoryStream.Length];
            s19File.MemoryStream.Read(block, 0, block.Length);
            s19File.MemoryStream.Position = 0;
            MemoryStream = new MemoryStream(block);
            Instructions(s19File.MemoryStream);
        }

        /// <summary>
        /// Every ConfigTypes key is added with a null value, so reads such as
        /// Config[ConfigTypes.IcBody] find the key and null means unset.
        /// </summary>
        private void Initialization()
        {
            ErrorCode = BinBufferErrorCode.None;

            Config = new Dictionary<Enum, object>();
            foreach (ConfigTypes type in Enum.GetValues(typeof(ConfigTypes)))
            {
                Config.Add(type, null);
            }
        }

        /// <summary>
        /// Each line is matched, turned into bytes, verified by checksum and written into
        /// _decodeDatas. OriginalInstructions is assigned only when all lines pass; an empty input
        /// gives an empty word list, which the IcBody setter then skips.
        /// </summary>
        private void BinaryParse(Stream input)
        {
            // The last argument leaves input open after sr is closed, so the caller keeps
            // ownership of the stream.
            var sr = new StreamReader(input, Encoding.UTF8, true, 1024, true);
            _decodeDatas = new List<UInt16>();
            try
            {
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    // Accepts an uppercase S, one decimal digit as the record type and at least
                    // eight uppercase hex characters. Lowercase hex, blank lines or extra text
                    // stop the parse with InvalidInput.
                    var regex = new Regex("^[S]{1}([0-9]{1})([0-9A-F]{8,})$");
                    var match = regex.Match(line);
                    if (!match.Success)
                    {
                        ErrorCode = BinBufferErrorCode.InvalidInput;
                        return;
                    }

                    // Example: the line S10500003412B4 yields bytes 05 00 00 34 12 B4. These are
                    // read as count 5, address 0x0000, word 0x1234 and checksum 0xB4.
                    line = match.Groups[2].Value;
                    MemoryStream memoryStream = new MemoryStream();
                    for (int i = 0; i < line.Length; i += 2)
                    {
                        memoryStream.WriteByte(System.Convert.ToByte(line.Substring(i, 2), 16));
                    }

                    var format = new IntelHexFormat(memoryStream, System.Convert.ToByte(match.Groups[1].Value, 16));
                    // In that example 05+00+00+12+34 = 0x4B, and 0xFF-0x4B = 0xB4, so the record
                    // passes. A mismatch stops the parse.
                    if (!format.IsVerifyChecksum)
                    {
                        ErrorCode = BinBufferErrorCode.InvalidInput;
                        return;
                    }

                    switch (format.RecordType)
                    {
                        // Address counts bytes and each word takes two, so the word index is
                        // Address / 2. For example, Address 0x0010 with 5 words decoded so far
                        // pads indices 5 to 7 with 0 and writes from index 8. A repeated address
                        // overwrites the earlier words.
                        case 1:

                            while (format.Address / 2 > _decodeDatas.Count)
                            {
                                _decodeDatas.Add(0);
                            }

                            for (var i = 0; i < format.WordDatas.Count; ++i)
                            {
                                UInt16 data = format.WordDatas[i];
                                if (_decodeDatas.Count <= format.Address / 2 + i)
                                {
                                    _decodeDatas.Add(data);
                                }
                                else
                                {
                                    _decodeDatas[format.Address / 2 + i] = data;
                                }
                            }

                            break;
                        // A type 3 record ends the parse. If its first word is 0x3401, every
                        // 0x3FFF word becomes 0, and ReadToEnd empties the reader so the loop
                        // stops. Other record types are verified but their data is ignored.
                        case 3:
                            if (format.WordDatas[0] == 0x3401)
                            {
                                for (var i = 0; i < _decodeDatas.Count; ++i)
                                {
                                    if (_decodeDatas[i] == 0x3FFF)
                                    {
                                        _decodeDatas[i] = 0;
                                    }
                                }
                            }

                            sr.ReadToEnd();
                            break;
                    }
                }
            }
            finally
            {
                sr.Close();
            }

            OriginalInstructions = new Instructions(_decodeDatas, Family, new IrType[] { }, null, false, 0xFFFF);
        }
        #endregion

        #region Property
        public override FamilyType Family
        {
            get
            {
                return FamilyType.Sinomcu;
            }
        }

        /// <summary>
        /// MC30P6030, MC30P6060 and MC30P6080 map to NY8A053_RECOMMENDED_BODY, and MC30P6040 and
        /// MC30P6070 map to NY8A051_RECOMMENDED_BODY. If no body is set, or the body is any other,
        /// ErrorCode becomes Capacity and -1 cast to MaskRomId is returned.
        /// </summary>
        public override MaskRomId RecommendedIc
        {
            get
            {
                if (Config[ConfigTypes.IcBody] == null)
                {
                    ErrorCode = BinBufferErrorCode.Capacity;
                    return (MaskRomId)(-1);
                }

                switch ((IcBodyTypes)Config[ConfigTypes.IcBody])
                {
                    case IcBodyTypes.MC30P6030: return OptionFactory.NY8A053_RECOMMENDED_BODY;
                    case IcBodyTypes.MC30P6040: return OptionFactory.NY8A051_RECOMMENDED_BODY;
                    case IcBodyTypes.MC30P6060: return OptionFactory.NY8A053_RECOMMENDED_BODY;
                    case IcBodyTypes.MC30P6070: return OptionFactory.NY8A051_RECOMMENDED_BODY;
                    case IcBodyTypes.MC30P6080: return OptionFactory.NY8A053_RECOMMENDED_BODY;
                }

                ErrorCode = BinBufferErrorCode.Capacity;
                return (MaskRomId)(-1);
            }
        }
        #endregion
        
        /// <summary>
        /// Holds one record's bytes: a count, a big-endian address, data words read little-endian
        /// by BinaryReader, then a checksum.
        /// </summary>
        private class IntelHexFormat
        {
            #region Properties
            byte ByteCount { get; }

            internal UInt16 Address { get; }

            internal List<UInt16> WordDatas { get; }

            internal byte RecordType { get; }

            byte Checksum { get; }

            internal bool IsVerifyChecksum
            {
                get
                {
                    // Adds the count, both address bytes and both bytes of every word. It then
                    // takes 0xFF minus the low byte of the sum as the expected checksum.
                    UInt64 sum = 0;
                    sum += ByteCount;
                    sum += (UInt16)((Address & 0xFF00) >> 8);
                    sum += (UInt16)((Address & 0xFF) >> 0);
                    foreach (UInt16 data in WordDatas)
                    {
                        sum += (UInt16)((data & 0xFF00) >> 8);
                        sum += (UInt16)((data & 0xFF) >> 0);
                    }

                    sum = 0xFF - (sum & 0xFF);
                    return Checksum == sum;
                }
            }
            #endregion
            #region Method
            internal IntelHexFormat(Stream stream, byte recordType)
            {
                // Rewinds because the caller has just written the bytes, which leaves the position
                // at the end.
                stream.Position = 0;
                BinaryReader reader = new BinaryReader(stream);
                ByteCount = reader.ReadByte();
                Address = (UInt16)(reader.ReadByte() << 8);
                Address |= reader.ReadByte();
                RecordType = recordType;
                WordDatas = new List<UInt16>();
                // ByteCount includes the two address bytes and the checksum, so ByteCount - 3 data
                // bytes follow and are read two at a time. For example, a count of 7 gives two
                // words.
                for (int i = 0; i < ByteCount - 3; i += 2)
                {
                    WordDatas.Add(reader.ReadUInt16());
                }

                Checksum = reader.ReadByte();
            }
            #endregion
        }
        #region Get Convert Message
        /// <summary>
        /// Always returns a new empty list, whatever the target.
        /// </summary>
        public override List<Quaneno.BelnoRen.Core.MessageInformation> GenerateConvertWarningMessage(MaskRomId targetIcBody)
        {
            List<Quaneno.BelnoRen.Core.MessageInformation> messageInformation = new List<BelnoRen.Core.MessageInformation>();

            return messageInformation;
        }
        #endregion
    }
        #endregion
}
