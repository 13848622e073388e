/*
 * Reads Intel-HEX program images into 16-bit instruction words and exposes them as an IBinFile for
 * conversion. Construction first fills Config with a null entry for every ConfigTypes key. It then
 * records the file details and the enabled body names, keeps the raw bytes in MemoryStream, and
 * parses them. After parsing, SetBody picks a default body, or SecondParse runs when
 * OriginalInstructions is still null. Setting IcBody later trims DecodeDatas to that body's word
 * count and rebuilds OriginalInstructions. Convert runs the body's converter and skips the work
 * when output already exists for the same target.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Factory;
using Quaneno.Tools;
namespace Quaneno.BelnoRen.Core.Microchip
{
    internal abstract class AbstractHexFile : IBinFile
    {
        /// <summary>
        /// Holds the decoded words indexed by word address, so the IcBody setter and SecondParse
        /// can rebuild instructions from it.
        /// </summary>
        protected List<ushort> DecodeDatas
        {
            get;
            private set;
        } = new List<ushort>();


        protected AbstractHexFile(string fileName)
        {
            this.Initialization();
            if (!this.ReadConfig(fileName)) return;
                        
            // The raw bytes are kept in MemoryStream so SecondParse and copies can read the image
            // again; the line parse below opens the file a second time.
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                byte[] buffer = new byte[stream.Length];
                stream.Read(buffer, 0, buffer.Length);
                this.MemoryStream = new MemoryStream(buffer);
            }

            this.Instructions(fileName);            
        }

        protected AbstractHexFile(AbstractHexFile hexFile)
        {
            this.Initialization();
            this.FolderFileName = hexFile.FolderFileName;
            this.FileName = hexFile.FileName;
            this.FileSize = hexFile.FileSize;
            this.IcBodys = new List<string>();
            // Matches ReadConfig's list: display names of enabled bodies, leaving out UNKNOWN.
            foreach (IcBodyTypes type in typeof(IcBodyTypes).GetEnumValues().Cast<IcBodyTypes>().Where((IcBodyTypes type) => type != IcBodyTypes.UNKNOWN && IConstant.ToChipEnable(type)))
            {
                this.IcBodys.Add(Constant.GetValueString(type));
            }
            // The source stream is rewound both before and after the copy, so it is left at its
            // start.
            hexFile.MemoryStream.Position = 0L;
            byte[] buffer = new byte[hexFile.MemoryStream.Length];
            hexFile.MemoryStream.Read(buffer, 0, buffer.Length);
            hexFile.MemoryStream.Position = 0L;
            this.MemoryStream = new MemoryStream(buffer);            
            // This parses a stream over the copied bytes, not the source's stream.
            this.Instructions(new MemoryStream(buffer));
        }

        private void Initialization()
        {
            this.ErrorCode = BinBufferErrorCode.Nothing;
            this.Config = new Dictionary<Enum, object>();
            // Every key is added with null so indexer reads never throw; null means the entry is
            // unset.
            foreach (ConfigTypes key in Enum.GetValues(typeof(ConfigTypes)))
            {
                this.Config.Add(key, null);
            }
        }

        /// <summary>
        /// Reads one HEX record per line. A line that fails the pattern or the checksum sets
        /// ParseError and returns before OriginalInstructions is built. Records of types other than
        /// 0x00 and 0x01 are checked and then skipped.
        /// </summary>
        private void BinaryParse(Stream input)
        {            
            StreamReader reader = new StreamReader(input);
            this.DecodeDatas = new List<ushort>();
            while (!reader.EndOfStream)
            {
                string txt = reader.ReadLine();
                // The pattern needs a colon plus at least 10 uppercase hex digits, which is count,
                // 2-byte address, type and checksum. Lowercase digits or blank lines fail it.
                Match mach = new Regex("^[:]{1}([0-9A-F]{10,})$").Match(txt);
                if (!mach.Success)
                {
                    ErrorCode = BinBufferErrorCode.ParseError;
                    return;
                }
                txt = mach.Groups[1].ToString();


                MemoryStream stream = new MemoryStream();
                // Each pair of hex digits becomes one byte, so "10" becomes 0x10. An odd digit
                // count makes Substring throw, and the caller's catch turns that into ParseError.
                for (int index = 0; index < txt.Length; index += 2)
                {
                    stream.WriteByte(System.Convert.ToByte(txt.Substring(index, 2), 16));
                }
                var data = new IntelHexFormat(stream);
                if (!data.IsVerifyChecksum)
                {
                    this.ErrorCode = BinBufferErrorCode.ParseError;
                    return;
                }
                switch (data.RecordType)
                {
                    case 0x00:
                        while (data.Address / 2 > this.DecodeDatas.Count()) this.DecodeDatas.Add(0);                        
                        for (int i = 0; i < data.WordDatas.Count(); i++)
                        {
                            var wordData = data.WordDatas[i];
                            if (this.DecodeDatas.Count <= data.Address / 2 + i)
                            {
                                this.DecodeDatas.Add(wordData);
                                continue;
                            }
                            this.DecodeDatas[data.Address / 2 + i] = wordData;
                        }
                        break;
                    case 0x01:                        
                        // An end-of-file record consumes the rest of the input, so any lines after
                        // it are ignored.
                        reader.ReadToEnd();
                        break;
                }
            }
            reader.Close();
            this.OriginalInstructions = new Instructions(DecodeDatas, this.Family, new IrType[0], null, false, 0xFFFF);
        }
        
        /// <summary>
        /// Decodes one record from raw bytes in this order: count, big-endian address, type, data,
        /// checksum. The data is read as little-endian 16-bit words, so bytes 0x34 0x12 become the
        /// word 0x1234. A record shorter than its count throws EndOfStreamException.
        /// </summary>
        private class IntelHexFormat 
        {            
            internal IntelHexFormat(Stream stream)
            {
                stream.Position = 0;
                BinaryReader reader = new BinaryReader(stream);
                this.ByteCount = reader.ReadByte();
                this.Address = (ushort)(reader.ReadByte() << 8);
                this.Address = (ushort)(this.Address | reader.ReadByte());
                this.RecordType = reader.ReadByte();
                this.WordDatas = new List<ushort>();
                for (int i = 0; i < this.ByteCount; i += 2)
                {
                    this.WordDatas.Add(reader.ReadUInt16());
                }
                this.Checksum = reader.ReadByte();
            }

            private byte ByteCount { get; }            
            internal ushort Address { get; }            
            internal byte RecordType { get; }            
            internal List<ushort> WordDatas { get; }
            private byte Checksum { get; }
            /// <summary>
            /// Sums every record byte and takes the two's complement of the low byte. For count
            /// 0x02, address 0, type 0 and data 0x34 0x12, the sum is 0x48 and the expected
            /// checksum is 0x100-0x48 = 0xB8. A low byte of 0 gives 0x100, which the byte cast
            /// turns into 0.
            /// </summary>
            internal bool IsVerifyChecksum
            {
                get
                {
                    UInt64 result = 0UL;
                    result += this.ByteCount;
                    result += (UInt64)((this.Address & 0xFF00) >> 8);
                    result += (UInt64)(this.Address & 0xFF);
                    result += this.RecordType;
                    foreach (ushort wordData in this.WordDatas)
                    {
                        result += (UInt64)((wordData & 0xFF00) >> 8);
                        result += (UInt64)(wordData & 0xFF);
                    }
                    result = (byte)(0x100 - (result & 0xFF));
                    return this.Checksum == result;
                }
            }
        }
        
        internal Dictionary<IcBodyTypes, BodySetting> Collection
        {
            get
            {
                // A new dictionary is built on each access. It maps a body to its converter,
                // family and instruction word count, and several bodies share one converter type.
                return new Dictionary<IcBodyTypes, BodySetting>() {
                    { IcBodyTypes.PIC16C54, new BodySetting(new PIC16C54(), FamilyType.Microchip, 512) },
                    { IcBodyTypes.PIC16F54, new BodySetting(new PIC16C54(), FamilyType.Microchip, 512) },
                    { IcBodyTypes.PIC16C55, new BodySetting(new PIC16C54(), FamilyType.Microchip, 512) },
                    { IcBodyTypes.PIC16C56, new BodySetting(new PIC16C56(), FamilyType.Microchip, 1024) },
                    { IcBodyTypes.PIC16C57, new BodySetting(new PIC16C57(), FamilyType.Microchip, 2048) },
                    { IcBodyTypes.PIC16F57, new BodySetting(new PIC16C57(), FamilyType.Microchip, 2048) },
                    { IcBodyTypes.PIC12F508, new BodySetting(new PIC12F508(),FamilyType.Microchip, 512) },
                    { IcBodyTypes.PIC12F509, new BodySetting(new PIC12F509(),FamilyType.Microchip, 1024) },
                    { IcBodyTypes.HC18E010A, new BodySetting(new HC18E010A(),FamilyType.Holychip, 2048) },
                    { IcBodyTypes.HC18P020, new BodySetting(new HC18E010A(),FamilyType.Holychip, 2048) },
                };
            }
        }
        
        internal class BodySetting
        {
            internal BodySetting(IcBody body, FamilyType family, ushort instructionSize)
            {
                this.Body = body;
                this.Family = family;
                this.InstructionSize = instructionSize;
            }
            internal IcBody Body { get; }
            internal ushort InstructionSize { get; }
            internal  FamilyType Family { get; }
        }


        protected abstract void SecondParse();
        protected abstract IcBodyTypes SetBody { get; }
        public override bool HasConfig { get; protected set; }
        internal MemoryStream MemoryStream { get; }
        public override bool SelectBody { get { return true; } }
        public override IComparer<string> BodyComparer { get { return null; } }
        public override string IcBody
        {
            get
            {
                // The body's first description is its display name; an empty name records
                // DoNotRecognizeBodyType.
                if (!string.IsNullOrEmpty(IConstant.ToFirstString((Enum)this.Config[ConfigTypes.IcBody])))
                {
                    return IConstant.ToFirstString((Enum)this.Config[ConfigTypes.IcBody]);
                }
                this.ErrorCode = BinBufferErrorCode.DoNotRecognizeBodyType;
                return string.Empty;
            }
            set
            {
                // Looks for enabled bodies whose display name equals value, and the first match is
                // applied before returning. An unknown name changes nothing. A family mismatch
                // records FailBodySetting but still applies the body.
                foreach(var w in typeof(IcBodyTypes).GetEnumValues().Cast<IcBodyTypes>().Where((IcBodyTypes type) => IConstant.ToFirstString(type) == value && IConstant.ToChipEnable(type)))
                {

                    if (this.Family != IConstant.ToFamilyType(w))
                    {
                        this.ErrorCode = BinBufferErrorCode.FailBodySetting;
                    }

                    this.Config[ConfigTypes.IcBody] = w;

                    
                    // The word count comes from Collection, and 0 for an unmapped body is raised
                    // to 0x200. For PIC16C57 with 3000 decoded words, only the first 2048 are
                    // kept; for PIC12F508 with 300 words, all 300 are kept.
                    int instructionWordSize = this.InstructionSize < 0x200 ? 0x200 : this.InstructionSize;
                    List<ushort> datas = this.DecodeDatas.GetRange(0, this.DecodeDatas.Count >= instructionWordSize ? instructionWordSize : this.DecodeDatas.Count);
                    this.OriginalInstructions = new Instructions(
                        datas,                       
                        this.Family);
                    return;
                }
            }
        }
        internal override ushort InstructionSize
        {
            get
            {
                // A body missing from Collection records DoNotRecognizeBodyType and returns 0.
                if (this.Config[ConfigTypes.IcBody] != null && this.Collection.ContainsKey((IcBodyTypes)this.Config[ConfigTypes.IcBody]))
                {
                    return this.Collection[(IcBodyTypes)this.Config[ConfigTypes.IcBody]].InstructionSize;
                }
                this.ErrorCode = BinBufferErrorCode.DoNotRecognizeBodyType;
                return 0;
            }
        }

        public override string Client
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Works the same way as the MemoryStream overload but reopens the file. Any exception
        /// while parsing becomes ParseError.
        /// </summary>
        protected sealed override void Instructions(string fileName)
        {
            try
            {
                using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    this.BinaryParse(fileStream);                    
                }
                if (this.OriginalInstructions != null)
                {
                    this.Config[ConfigTypes.IcBody] = this.SetBody;
                }
                else
                {
                    this.SecondParse();
                }
            }
            catch
            {
                this.ErrorCode = BinBufferErrorCode.ParseError;
            }
        }

        protected void Instructions(MemoryStream stream)
        {
            try
            {
                this.BinaryParse(stream);
                if (this.OriginalInstructions != null)
                {
                    this.Config[ConfigTypes.IcBody] = this.SetBody;
                }
                else
                {
                    this.SecondParse();
                }
            }
            catch
            {
                this.ErrorCode = BinBufferErrorCode.ParseError;
            }
        }

        /// <summary>
        /// Records the path, name and size, and builds the list of selectable body names.
        /// </summary>
        protected sealed override bool ReadConfig(string fileName)
        {            
            FolderFileName = fileName;
            FileName = Path.GetFileName(fileName);
            FileSize = (uint)(new FileInfo(fileName)).Length;
            IcBodys = new List<string>();
            foreach (IcBodyTypes type in typeof(IcBodyTypes).GetEnumValues().Cast<IcBodyTypes>().Where((IcBodyTypes type) => type != IcBodyTypes.UNKNOWN && IConstant.ToChipEnable(type)))
            {
                IcBodys.Add(Constant.GetValueString(type));
            }

            return true;
        }

        #region Convert
        /// <summary>
        /// OriginalInstructions caches converted output. Existing output is kept when the previous
        /// conversion used the same target, and it is discarded and rebuilt when the target
        /// differs.
        /// </summary>
        internal override Tuple<bool, List<MessageInformation>> Convert(ConvertConfig config)
        {
            this.OriginalInstructions.ChangeMaxRegister(config.UnlimitedRegisterOfSourceBody);
            int count = this.OriginalInstructions.QuanenoInstructionCount;

            this.OriginalInstructions.DeleteLastJump = config.DeleteLastJump;
            IcBody body = GetIcBodyFactory((IcBodyTypes)this.Config[ConfigTypes.IcBody]);
            if (count != 0 && this.ConvertBody != config.TargetIcBody)
            {
                count = 0;
                this.OriginalInstructions.ClearQuanenoInstruction(true);
            }
            if (count == 0)
            {
                this.OriginalInstructions.ClearQuanenoInstruction(true);
                this.OriginalInstructions.TargetIcBody = config.TargetIcBody;
                // On failure, the partial output is cleared and ConvertBody keeps its old value.
                if (!body.Convert(this.OriginalInstructions, config))
                {
                    this.OriginalInstructions.ClearQuanenoInstruction();
                    return Tuple.Create(false, new List<MessageInformation>());
                }
            }
            // The target is remembered only after success, so a repeat call with the same target
            // skips reconversion.
            this.ConvertBody = config.TargetIcBody;
            return Tuple.Create(true, new List<MessageInformation>());
        }
        #endregion
        /// <summary>
        /// Only NY8 mask ROMs whose id is not NCE are changed, and for them the 10-bit timer mode
        /// is turned off.
        /// </summary>
        public override void SetConfig(IMaskRom maskRom)
        {
            var mask = maskRom as NY8MaskRom;
            if (mask == null || mask.Id == MaskRomId.NCE)
            {
                return;
            }
            mask.Timer10BitMode = OptionSwitch.Disable;
        }

        #region Warning Message
        public override List<MessageInformation> GenerateConvertWarningMessage(MaskRomId targetIcBody)
        {
            return new List<MessageInformation>();
        }
        #endregion

        #region private 
        /// <summary>
        /// Returns null for a body missing from Collection.
        /// </summary>
        private IcBody GetIcBodyFactory(IcBodyTypes type)
        {
            if (!this.Collection.ContainsKey(type)) return null;
            return this.Collection[type].Body;
        }
        #endregion
    }
}
