/*
 * Loads a chip image file and turns it into decoded options plus a list of instruction words.
 * ReadConfig reads the whole file into InfoData and scans it for INFO, DEVC, CNFG and VOLT tags,
 * whose handlers fill the Config dictionary keyed by ConfigTypes. The body type found in DEVC then
 * sets InstructionSize, which Instructions uses to read words from the start of the file, and
 * CheckConfig adjusts option combinations per body. Convert runs a per-body converter over those
 * instructions and keeps the result while the target body stays the same. SetConfig copies the
 * decoded options onto an NY8 mask ROM description.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.BelnoRen.Core.Alpha;
using Quaneno.BelnoRen.Core.Factory;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Most members read the shared Config dictionary. Each IcBodyTypes entry in it is cast or
    /// unboxed, so these members depend on DEVC having been decoded first.
    /// </summary>
    class BinFile : IBinFile
    {
        /// <summary>
        /// Any of the four tag handlers sets this to true, so it tells whether the file held at
        /// least one recognised configuration section.
        /// </summary>
        public sealed override bool HasConfig { get; protected set; }
        public override bool SelectBody => false;
        public override IComparer<string> BodyComparer => null;
        /// <summary>
        /// Gives the first display string for the decoded body. If that string is empty, the getter
        /// sets ErrorCode to OverFlow and returns an empty string.
        /// </summary>
        public override string IcBody 
        {
            get
            {
                // The cast unboxes the IcBody entry and throws while that entry is still null. The
                // catch maps that case to the same OverFlow error and empty result as an empty
                // name.
                try
                {
                    if(!string.IsNullOrEmpty(IConstant.ToFirstString((IcBodyTypes)Config[ConfigTypes.IcBody])))
                    {
                        return IConstant.ToFirstString((IcBodyTypes)Config[ConfigTypes.IcBody]);
                    }

                    ErrorCode = BinBufferErrorCode.OverFlow;
                    return string.Empty;
                }
                catch
                {
                    ErrorCode = BinBufferErrorCode.OverFlow;
                    return string.Empty;
                }
            }
            // Assignments are ignored, so the name always follows the body decoded from the file.
            set { }

        }
        /// <summary>
        /// Picks the mask ROM suggested for the decoded body. A null or non-IcBodyTypes entry sets
        /// OverFlow and returns UNKNOWN.
        /// </summary>
        public override MaskRomId RecommendedIc
        {
            get
            {
                if(!(Config[ConfigTypes.IcBody] is IcBodyTypes type))
                {
                    ErrorCode = BinBufferErrorCode.OverFlow;
                    return MaskRomId.UNKNOWN;
                }

                switch (type)
                {
                    case IcBodyTypes.AM8EB150X:
                    case IcBodyTypes.AM8EB151X:
                        {
                            // For the 150X and 151X bodies the oscillator decides the result.
                            // LF_XTAL, XTAL or EXT_R give NY8B061, HF_XTAL gives NY8B053, and any
                            // other oscillator gives the NY8A051 default.
                            if (!Config.ContainsKey(ConfigTypes.Osc) || !RECOMMENDED_BODY_COLLECTION.ContainsKey(Config[ConfigTypes.Osc] as OscTypes?))
                            {
                                return OptionFactory.NY8A051_RECOMMENDED_BODY;
                            }

                            return RECOMMENDED_BODY_COLLECTION[Config[ConfigTypes.Osc] as OscTypes?];
                        }
                    case IcBodyTypes.AM8EB153X:return OptionFactory.NY8A053_RECOMMENDED_BODY;
                    case IcBodyTypes.AM8EB156X:return OptionFactory.NY8A056_RECOMMENDED_BODY;
                    case IcBodyTypes.AM8EB157X:return OptionFactory.NY8A056_RECOMMENDED_BODY;
                    // The AM8EC704X, AM8EC711X and UNKNOWN bodies have no case here, so they get
                    // OverFlow and UNKNOWN.
                    default:
                        {
                            ErrorCode = BinBufferErrorCode.OverFlow;
                            return MaskRomId.UNKNOWN;
                        }
                }
            }
        }
        /// <summary>
        /// Gives the number of 16-bit words that Instructions reads. Zero also means the body is
        /// missing or unsupported, and the constructor stops when it sees zero.
        /// </summary>
        internal sealed override ushort InstructionSize
        {
            get
            {
                // A null body is tested before the cast, because unboxing null into the enum would
                // throw.
                if(Config[ConfigTypes.IcBody] == null)
                {
                    ErrorCode = BinBufferErrorCode.OverFlow;
                    return 0;
                }
                 
                switch((IcBodyTypes)Config[ConfigTypes.IcBody])
                {
                    case IcBodyTypes.AM8EC704X:
                    case IcBodyTypes.AM8EB150X:
                    case IcBodyTypes.AM8EB151X:
                    case IcBodyTypes.AM8EB153X:
                    case IcBodyTypes.AM8EB156X:return 1024;
                    case IcBodyTypes.AM8EC711X:
                    case IcBodyTypes.AM8EB157X:return 2048;
                    default:
                        {
                            ErrorCode = BinBufferErrorCode.OverFlow;
                            return 0;
                        }
                }
            }
        }
        /// <summary>
        /// Pairs the display value of one option with its title. Both are formatted for the decoded
        /// body, so IcBody must already hold an IcBodyTypes value.
        /// </summary>
        internal Config ConfigString(ConfigTypes type)
        {
            return new Config
            {
                Value = Constant.GetValueString(Config[type], type, (IcBodyTypes)Config[ConfigTypes.IcBody]),
                Title = Constant.GetTitleString(type, (IcBodyTypes)Config[ConfigTypes.IcBody])
            };
        }
        /// <summary>
        /// The keys are nullable so that the result of a Config lookup cast with as OscTypes? can
        /// be used for lookup directly.
        /// </summary>
        private readonly Dictionary<OscTypes?, MaskRomId> RECOMMENDED_BODY_COLLECTION = new Dictionary<OscTypes?, MaskRomId>
        {
            { OscTypes.LF_XTAL, MaskRomId.NY8B061 },
            { OscTypes.XTAL, MaskRomId.NY8B061 },
            { OscTypes.EXT_R, MaskRomId.NY8B061 },
            { OscTypes.HF_XTAL, MaskRomId.NY8B053 }
        };
        /// <summary>
        /// Any failure leaves the object built but partly filled. ErrorCode and HasConfig record
        /// how far loading got.
        /// </summary>
        internal BinFile(string fileName)
        {
            ErrorCode = BinBufferErrorCode.OK;
            HasConfig = false;
            // Every ConfigTypes member is pre-added with a null value. Indexer reads therefore
            // never throw for a missing key, and an option absent from the file reads as null.
            Config = new Dictionary<Enum, object>();
            foreach (var type in Enum.GetValues(typeof(ConfigTypes)))
            {
                Config.Add((Enum)type, null);
            }
            // Configuration must be parsed first, because InstructionSize depends on the IcBody
            // entry that DEVC sets.
            if(!ReadConfig(fileName))
            {
                return;
            }
            // Zero means IcBody is null, UNKNOWN or a body without a size. No instructions are
            // read, and CheckConfig, which casts IcBody, is skipped.
            if(InstructionSize == 0)
            {
                return;
            }
            // A read failure here only sets ErrorCode, so CheckConfig still runs after it.
            Instructions(fileName);
            CheckConfig();
        }
        /// <summary>
        /// Reads exactly InstructionSize little-endian 16-bit words from offset 0 of the file,
        /// separately from the tag scan, and wraps them in an Instructions object for this family.
        /// </summary>
        protected sealed override void Instructions(string fileName)
        {
            try
            {
                using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    var reader = new BinaryReader(stream);
                    var instructions = new List<ushort>();
                    ushort index;
                    for (index = 0; index < InstructionSize; index++)
                    {
                        // Each stored word is subtracted from 0x3FFF. For example, a stored 0x0001
                        // becomes 0x3FFE and a stored 0x0000 becomes 0x3FFF.
                        instructions.Add((ushort)(0x3FFF - reader.ReadUInt16()));
                    }
                    OriginalInstructions = new Instructions(instructions, Family, new IrType[] { }, null, false, InstructionSize);
                }
            }
            catch
            {
                ErrorCode = BinBufferErrorCode.FileNotFound;
            }
        }
        /// <summary>
        /// Records the path, the bare file name and the size, then keeps the entire file in
        /// InfoData for the tag handlers. It returns false only when an exception escapes.
        /// </summary>
        protected sealed override bool ReadConfig(string fileName)
        {
            try
            {
                FolderFileName = fileName;
                FileName = Path.GetFileName(fileName);
                FileSize = (uint)new FileInfo(fileName).Length;
                InfoData = new List<byte>();
                using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    var reader = new BinaryReader(stream);
                    for (var index = 0; index < FileSize; index++)
                    {
                        InfoData.Add(reader.ReadByte());
                    }
                    // Bytes are consumed from the front. Each tag handler removes its own four tag
                    // bytes, so the loop always moves forward, and it ends once fewer than four
                    // bytes remain.
                    while(InfoData.Count >= 4)
                    {
                        switch (Encoding.UTF8.GetString(InfoData.GetRange(0, 4).ToArray()))
                        {
                            case "INFO": ReadInfo(); break;
                            case "DEVC": ReadDevc(); break;
                            case "CNFG": ReadCnfg(); break;
                            case "VOLT": ReadVolt(); break;
                            // Bytes that do not begin a known tag are dropped one at a time. Tags
                            // can therefore sit at any offset, for example after instruction data.
                            default: InfoData.RemoveAt(0); break;
                        }
                    }                   
                }
            }
            catch
            {
                ErrorCode = BinBufferErrorCode.FileNotFound;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Parses an INFO section. A four-byte length is followed by records, each made of a kind
        /// byte and a length byte.
        /// </summary>
        private void ReadInfo()
        {
            HasConfig = true;
            InfoData.RemoveRange(0, 4);
            var size = ReadData(4);
            if (size == -1)
            {
                return;
            }
            // The outer buffer is kept aside while InfoData is swapped for the section frame,
            // because the record readers below all work on InfoData.
            var saveInfoData = new List<byte>(InfoData);
            InfoData = ReadFrame((ushort)size);
            // Record kinds other than 1 and 2 consume only their kind byte.
            while (InfoData.Count > 0)
            {
                size = ReadData(1);
                switch (size)
                {
                    // A kind-1 record holds a length, a tool-type byte and then length minus one
                    // bytes of text. Tool type 1 is stored as AsmTool and type 3 as CompilerTool;
                    // other types skip the text.
                    case 1: 
                        {
                            size = ReadData(1);
                            byte type = (byte)ReadData(1);
                            switch (type)
                            {
                                case 1: Config[ConfigTypes.AsmTool] = ReadString((byte)(size - 1)); break;
                                case 3: Config[ConfigTypes.CompilerTool] = ReadString((byte)(size - 1)); break;
                            }
                            break;
                        }
                    // A kind-2 record holds a length followed by that many bytes of client text.
                    case 2: size = ReadData(1); Config[ConfigTypes.Client] = ReadString((byte)size); break;
                }
               
            }
            saveInfoData.RemoveRange(0, size);
            // The saved outer buffer becomes InfoData again, so the tag scan in ReadConfig
            // continues on it.
            InfoData = saveInfoData;
        }
        /// <summary>
        /// Parses a DEVC section. A four-byte length gives the width of the device code that
        /// follows, and the code is mapped to a body type.
        /// </summary>
        private void ReadDevc()
        {
            HasConfig = true;
            InfoData.RemoveRange(0, 4);
            var size = ReadData(4);
            if (size == -1)
            {
                return;
            }
            var type = (uint)ReadData((byte)size);
            switch (type)
            {
                case 0x020103: Config[ConfigTypes.IcBody] = IcBodyTypes.AM8EC711X; break;
                case 0x010103: Config[ConfigTypes.IcBody] = IcBodyTypes.AM8EB150X; break;
                case 0x010105: Config[ConfigTypes.IcBody] = IcBodyTypes.AM8EB151X; break;
                case 0x010107:
                case 0x010108: Config[ConfigTypes.IcBody] = IcBodyTypes.AM8EB153X; break;
                case 0x010106: Config[ConfigTypes.IcBody] = IcBodyTypes.AM8EB156X; break;
                case 0x010104: Config[ConfigTypes.IcBody] = IcBodyTypes.AM8EB157X; break;
                // Codes that match no body become UNKNOWN. InstructionSize is then 0, and the
                // constructor skips reading instructions.
                default:
                    {
                        if(type == 0x020105)
                        {
                            Config[ConfigTypes.IcBody] = IcBodyTypes.AM8EC704X;
                        }
                        else
                        {
                            Config[ConfigTypes.IcBody] = IcBodyTypes.UNKNOWN;
                        }
                        break;
                    }
            }
        }
        private void ReadCnfg()
        {
            HasConfig = true;
            InfoData.RemoveRange(0, 4);
            // Voltage codes 0 to 6 map in order from V30 to V50, and any other code leaves Voltage
            // null.
            byte value = (byte)ReadData(1);
            switch (value)
            {
                case 0: Config[ConfigTypes.Voltage] = VoltageType.V30; break;
                case 1: Config[ConfigTypes.Voltage] = VoltageType.V33; break;
                case 2: Config[ConfigTypes.Voltage] = VoltageType.V36; break;
                case 3: Config[ConfigTypes.Voltage] = VoltageType.V39; break;
                case 4: Config[ConfigTypes.Voltage] = VoltageType.V42; break;
                case 5: Config[ConfigTypes.Voltage] = VoltageType.V45; break;
                case 6: Config[ConfigTypes.Voltage] = VoltageType.V50; break;
                default: Config[ConfigTypes.Voltage] = null; break;
            }

            // Three bytes are skipped between the voltage code and the first option byte.
            InfoData.RemoveRange(0, 3);
            value = (byte)ReadData(1);

            var type = (IcBodyTypes)Config[ConfigTypes.IcBody];
            // SystemOsc is decoded only for AM8EC bodies. For other bodies it stays null.
            if(type == IcBodyTypes.AM8EC704X || type == IcBodyTypes.AM8EC711X)
            {
                switch (ReadBitData(value, 3))
                {
                    case 0: Config[ConfigTypes.SystemOsc] = SystemOscTypes.EXT_R; break;
                    case 1: Config[ConfigTypes.SystemOsc] = SystemOscTypes.IRC1; break;
                    case 2: Config[ConfigTypes.SystemOsc] = SystemOscTypes.IRC2; break;
                    case 3: Config[ConfigTypes.SystemOsc] = SystemOscTypes.ERC2; break;
                    case 4: Config[ConfigTypes.SystemOsc] = SystemOscTypes.LF_XTAL; break;
                    case 5: Config[ConfigTypes.SystemOsc] = SystemOscTypes.XTAL; break;
                    case 6: Config[ConfigTypes.SystemOsc] = SystemOscTypes.HF_XTAL; break;
                    case 7: Config[ConfigTypes.SystemOsc] = SystemOscTypes.ERC1; break;
                    default: Config[ConfigTypes.SystemOsc] = null; break;
                }
            }
            
            // This call repeats the arguments used for SystemOsc, so both options come from the
            // same field. For example, field value 3 gives SystemOsc ERC2 and Osc IRC2. Value 2
            // has no case here, so Osc becomes null.
            switch (ReadBitData(value, 3))
            {
                case 0: Config[ConfigTypes.Osc] = OscTypes.EXT_R; break;
                case 1: Config[ConfigTypes.Osc] = OscTypes.IRC1; break;
                case 3: Config[ConfigTypes.Osc] = OscTypes.IRC2; break;
                case 4: Config[ConfigTypes.Osc] = OscTypes.LF_XTAL; break;
                case 5: Config[ConfigTypes.Osc] = OscTypes.XTAL; break;
                case 6: Config[ConfigTypes.Osc] = OscTypes.HF_XTAL; break;
                case 7: Config[ConfigTypes.Osc] = OscTypes.ERC; break;
                default: Config[ConfigTypes.Osc] = null; break;
            }
            switch (ReadBitData(value, 3, 3))
            {
                case 0: Config[ConfigTypes.IrcExtr] = IrcExtrTypes.M20; break;
                case 1: Config[ConfigTypes.IrcExtr] = IrcExtrTypes.M16; break;
                case 2: Config[ConfigTypes.IrcExtr] = IrcExtrTypes.M8; break;
                case 3: Config[ConfigTypes.IrcExtr] = IrcExtrTypes.M4; break;
                case 4: Config[ConfigTypes.IrcExtr] = IrcExtrTypes.M2; break;
                case 5: Config[ConfigTypes.IrcExtr] = IrcExtrTypes.M1; break;
                case 6: Config[ConfigTypes.IrcExtr] = IrcExtrTypes.K455; break;
                case 7: Config[ConfigTypes.IrcExtr] = IrcExtrTypes.K32; break;
                default: Config[ConfigTypes.IrcExtr] = null; break;
            }
            // Field value 0 has no case, so WDTAndWDTEvent becomes null.
            switch (ReadBitData(value, 6, 2))
            {
                case 1: Config[ConfigTypes.WDTAndWDTEvent] = WDTAndWDTEventType.Enable_Interrupt; break;
                case 2: Config[ConfigTypes.WDTAndWDTEvent] = WDTAndWDTEventType.Disable; break;
                case 3: Config[ConfigTypes.WDTAndWDTEvent] = WDTAndWDTEventType.Enable_Reset; break;
                default: Config[ConfigTypes.WDTAndWDTEvent] = null; break;
            }
            // A second option byte supplies the instruction clock, LVR voltage, reset pin, protect
            // and clock source fields.
            value = (byte)ReadData(1);
            switch (ReadBitData(value, 1))
            {
                case 0: Config[ConfigTypes.InstructionClock] = InstructionClockType.T2; break;
                case 1: Config[ConfigTypes.InstructionClock] = InstructionClockType.T4; break;
                default: Config[ConfigTypes.InstructionClock] = null; break;
            }
            switch (ReadBitData(value, 1, 3))
            {
                case 0: Config[ConfigTypes.LVRVoltage] = LowVoltageResetTypes.V22; break;
                case 1: Config[ConfigTypes.LVRVoltage] = LowVoltageResetTypes.V20; break;
                case 2: Config[ConfigTypes.LVRVoltage] = LowVoltageResetTypes.V26; break;
                case 3: Config[ConfigTypes.LVRVoltage] = LowVoltageResetTypes.V28; break;
                case 4: Config[ConfigTypes.LVRVoltage] = LowVoltageResetTypes.V32; break;
                case 5: Config[ConfigTypes.LVRVoltage] = LowVoltageResetTypes.V36; break;
                case 6: Config[ConfigTypes.LVRVoltage] = LowVoltageResetTypes.V43; break;
                case 7: Config[ConfigTypes.LVRVoltage] = LowVoltageResetTypes.Disable; break;
                default: Config[ConfigTypes.LVRVoltage] = null; break;
            }
            switch (ReadBitData(value, 4, 1))
            {
                case 0: Config[ConfigTypes.Reset] = ResetTypes.PA5; break;
                case 1: Config[ConfigTypes.Reset] = ResetTypes.Reset; break;
                default: Config[ConfigTypes.Reset] = null; break;
            }
            switch (ReadBitData(value, 5, 1))
            {
                case 0: Config[ConfigTypes.Protect] = SwitchType.Enable; break;
                case 1: Config[ConfigTypes.Protect] = SwitchType.Disable; break;
                default: Config[ConfigTypes.Protect] = null; break;
            }
            
            // ClockSource is decoded only for AM8EC bodies. CheckConfigAM8EC depends on it being
            // set.
            if(type == IcBodyTypes.AM8EC704X || type == IcBodyTypes.AM8EC711X)
            {
                switch (ReadBitData(value, 6, 1))
                {
                    case 0: Config[ConfigTypes.ClockSource] = ClockSourceTypes.And; break;
                    case 1: Config[ConfigTypes.ClockSource] = ClockSourceTypes.Equal; break;
                    default: Config[ConfigTypes.ClockSource] = null; break;
                }
            }
        }
        /// <summary>
        /// Parses a VOLT section. The tag and the four bytes after it are skipped together, and the
        /// voltage code uses the same table as CNFG. Whichever of the two sections comes later in
        /// the file sets Voltage.
        /// </summary>
        private void ReadVolt()
        {
            HasConfig = true;
            InfoData.RemoveRange(0, 8);
            byte value = (byte)ReadData(1);
            switch (value)
            {
                case 0: Config[ConfigTypes.Voltage] = VoltageType.V30; break;
                case 1: Config[ConfigTypes.Voltage] = VoltageType.V33; break;
                case 2: Config[ConfigTypes.Voltage] = VoltageType.V36; break;
                case 3: Config[ConfigTypes.Voltage] = VoltageType.V39; break;
                case 4: Config[ConfigTypes.Voltage] = VoltageType.V42; break;
                case 5: Config[ConfigTypes.Voltage] = VoltageType.V45; break;
                case 6: Config[ConfigTypes.Voltage] = VoltageType.V50; break;
                default: Config[ConfigTypes.Voltage] = null; break;
            }
        }
        /// <summary>
        /// Adjusts the decoded options per body. AM8EC bodies get only CheckConfigAM8EC; every
        /// other body gets CheckConfigUnAM8EC, and the 150X, 151X and 153X bodies get
        /// CheckConfigMinAM8EB first.
        /// </summary>
        private void CheckConfig()
        {
            // The constructor calls this only after InstructionSize was nonzero, so the unboxing
            // cast sees one of the seven sized bodies.
            var body = (IcBodyTypes)Config[ConfigTypes.IcBody];
            if(body == IcBodyTypes.AM8EC704X || body == IcBodyTypes.AM8EC711X)
            {
                CheckConfigAM8EC();
                return;
            }

            body = (IcBodyTypes)Config[ConfigTypes.IcBody];
            if (body == IcBodyTypes.AM8EB150X || body == IcBodyTypes.AM8EB151X || body == IcBodyTypes.AM8EB153X)
            {
                CheckConfigMinAM8EB();
            }
            CheckConfigUnAM8EC();
        }
        /// <summary>
        /// On the 150X, 151X and 153X bodies, a PA5 reset selection is replaced with PB3.
        /// </summary>
        private void CheckConfigMinAM8EB()
        {
            if((ResetTypes)Config[ConfigTypes.Reset] == ResetTypes.PA5)
            {
                Config[ConfigTypes.Reset] = ResetTypes.PB3;
            }
        }
        /// <summary>
        /// Reconciles the clock options for AM8EC bodies, using the ClockSource value read from
        /// CNFG.
        /// </summary>
        private void CheckConfigAM8EC()
        {
            var type = (ClockSourceTypes)Config[ConfigTypes.ClockSource];
            switch (type)
            {
                // With the Equal clock source the Osc option is cleared to OscTypes.Null.
                case ClockSourceTypes.Equal: 
                    {
                        Config[ConfigTypes.Osc] = OscTypes.Null;
                        break;
                    }
                // With the And clock source, IRC2 is first renamed to ERC. Then SystemOsc is set
                // according to where Osc falls in the enum's numeric order.
                case ClockSourceTypes.And:
                    {
                        if (Config[ConfigTypes.Osc] as OscTypes? == OscTypes.IRC2)
                        {
                            Config[ConfigTypes.Osc] = OscTypes.ERC;
                        }

                        var osc = Config[ConfigTypes.Osc] as OscTypes?;
                        // An Osc from LF_XTAL through HF_XTAL in enum order forces SystemOsc to
                        // IRC. Otherwise ERC1 and ERC2 are remapped to IRC3 and IRC4, and other
                        // values are kept.
                        if(osc >= OscTypes.LF_XTAL && osc <= OscTypes.HF_XTAL)
                        {
                            Config[ConfigTypes.SystemOsc] = SystemOscTypes.IRC;
                        }
                        else
                        {
                            switch ((SystemOscTypes)Config[ConfigTypes.SystemOsc])
                            {
                                case SystemOscTypes.ERC1:
                                    {
                                        Config[ConfigTypes.SystemOsc] = SystemOscTypes.IRC3;
                                        break;
                                    }
                                case SystemOscTypes.ERC2:
                                    {
                                        Config[ConfigTypes.SystemOsc] = SystemOscTypes.IRC4;
                                        break;
                                    }
                            }
                        }
                        break;
                    }
            }

            // This runs after the clock-source step, so the final SystemOsc value decides whether
            // IrcExtr is then cleared.
            if((IrcExtrTypes)Config[ConfigTypes.IrcExtr] == IrcExtrTypes.M2)
            {
                Config[ConfigTypes.IrcExtr] = IrcExtrTypes.K3580;
            }
            var systemOsc = (SystemOscTypes)Config[ConfigTypes.SystemOsc];
            // The range test uses numeric enum order from ERC2 to ERC1. SystemOsc values in that
            // range clear IrcExtr to Null.
            if(systemOsc >= SystemOscTypes.ERC2 && systemOsc <= SystemOscTypes.ERC1)
            {
                Config[ConfigTypes.IrcExtr] = IrcExtrTypes.Null;
            }
        }
        /// <summary>
        /// For bodies other than AM8EC, an Osc from LF_XTAL through ERC in enum order clears
        /// IrcExtr to Null.
        /// </summary>
        private void CheckConfigUnAM8EC()
        {
            var type = Config[ConfigTypes.Osc] as OscTypes?;
            if(type >= OscTypes.LF_XTAL && type <= OscTypes.ERC)
            {
                Config[ConfigTypes.IrcExtr] = IrcExtrTypes.Null;
            }
        }
        /// <summary>
        /// Converts OriginalInstructions for config.TargetIcBody and returns success with an
        /// always-empty message list. The register limit and last-jump setting are applied on every
        /// call, even when conversion is skipped.
        /// </summary>
        internal override Tuple<bool, List<MessageInformation>> Convert(ConvertConfig config)
        {
            OriginalInstructions.ChangeMaxRegister(config.UnlimitedRegisterOfSourceBody);
            var saveQuanenoInstructionCount = OriginalInstructions.QuanenoInstructionCount;
            OriginalInstructions.DeleteLastJump = config.DeleteLastJump;
            // This returns null for AM8EC bodies, so conversion reports failure for them.
            var ic = GetIcBodyFactory((IcBodyTypes)Config[ConfigTypes.IcBody]);
            if (ic == null)
            {
                return Tuple.Create(false, new List<MessageInformation>());
            }
            // A nonzero saved count means an earlier conversion exists. If the target differs from
            // ConvertBody, that result is discarded and the count reset so the code below converts
            // again.
            if(saveQuanenoInstructionCount != 0)
            {
                if(ConvertBody != config.TargetIcBody)
                {
                    saveQuanenoInstructionCount = 0;
                    OriginalInstructions.ClearQuanenoInstruction(true);
                }
            }
            // If the previous call converted for body A, a second call for A skips this block. A
            // later call for a different body clears the result and converts again.
            if(saveQuanenoInstructionCount == 0)
            {
                OriginalInstructions.ClearQuanenoInstruction(true);
                OriginalInstructions.TargetIcBody = config.TargetIcBody;
                // On failure the partial result is cleared with a false argument and ConvertBody
                // keeps its old value.
                if (!ic.Convert(OriginalInstructions, config))
                {
                    OriginalInstructions.ClearQuanenoInstruction(false);
                    return Tuple.Create(false, new List<MessageInformation>());
                }
            }
            // ConvertBody is updated only on success, so the next call compares against the last
            // target that converted.
            ConvertBody = config.TargetIcBody;
            return Tuple.Create(true, new List<MessageInformation>());
        }
        /// <summary>
        /// Copies the decoded options onto an NY8MaskRom. Any other mask type, or one whose Id is
        /// UNKNOWN, is left untouched.
        /// </summary>
        public override void SetConfig(IMaskRom maskRom)
        {
            if (!(maskRom is NY8MaskRom mask) || mask.Id == MaskRomId.UNKNOWN)
            {
                return;
            }

            // The 10-bit timer mode is always disabled, whatever the decoded options are.
            mask.Timer10BitMode = OptionSwitch.Disable;
            // The key is always present because the constructor pre-adds every ConfigTypes key.
            // The real filter is the HasValue check on the value.
            if (Config.ContainsKey(ConfigTypes.Osc))
            {
                var oscTypes = Config[ConfigTypes.Osc] as OscTypes?;
                if (oscTypes.HasValue)
                {
                    switch (oscTypes.GetValueOrDefault())
                    {
                        case OscTypes.IRC1: mask.HighOsc = OscMode.IRC; break;
                        case OscTypes.IRC2: mask.HighOsc = OscMode.IRC; break;
                        // LF_XTAL sets LowOsc only when some pin supports XI. Without such a pin,
                        // LowOsc keeps its existing value.
                        case OscTypes.LF_XTAL:
                            {
                                if(mask.Pins.Any(item => item.Supports(MicronPinFunction.XI)))
                                {
                                    mask.LowOsc = OscMode.LF_XTAL;
                                }
                                break;
                            }
                        // EXT_R and XTAL set HighOsc to EXT_R only when a pin supports XI and the
                        // mask Id is not in NOT_EXT_BODY.
                        case OscTypes.EXT_R:
                        case OscTypes.XTAL:
                            {
                                if(mask.Pins.Any(item => item.Supports(MicronPinFunction.XI)) && OptionFactory.NOT_EXT_BODY.All(item => item != mask.Id))
                                {
                                    mask.HighOsc = OscMode.EXT_R;
                                }
                                break;
                            }
                        // HF_XTAL sets HighOsc to XTAL only when a pin supports XI and the mask Id
                        // is not in NOT_EHXT_BODY.
                        case OscTypes.HF_XTAL:
                            {
                                var hasXiPin = mask.Pins.Any(item => item.Supports(MicronPinFunction.XI));
                                if (hasXiPin && OptionFactory.NOT_EHXT_BODY.All(item => item != mask.Id))
                                {
                                    mask.HighOsc = OscMode.XTAL;
                                }
                                break;
                            }
                    }
                }
            }
            // With IRC1 or ERC, every IO-capable pin is set to OO. Cast requires every pin on the
            // mask to be an NY8MicronPin, since the filter runs after the cast.
            if (Config.ContainsKey(ConfigTypes.Osc) && Config[ConfigTypes.Osc] is OscTypes configOsc)
            {
                switch (configOsc)
                {
                    case OscTypes.IRC1:
                    case OscTypes.ERC:
                        {
                            foreach (var pin in mask.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.IO)))
                            {
                                pin.Type = MicronPinType.OO;
                            }
                            break;
                        }
                }
            }
            // Only M20 through M1 map to an IRC frequency. K455, K32, K3580, Null and a null value
            // leave IrcFreq as it was.
            if (Config.ContainsKey(ConfigTypes.IrcExtr))
            {
                if (Config[ConfigTypes.IrcExtr] is IrcExtrTypes ircExtr)
                {
                    switch (ircExtr)
                    {
                        case IrcExtrTypes.M20: mask.IrcFreq = IrcFreq.Freq131K; break;
                        case IrcExtrTypes.M16: mask.IrcFreq = IrcFreq.Freq90K; break;
                        case IrcExtrTypes.M8: mask.IrcFreq = IrcFreq.Freq32K; break;
                        case IrcExtrTypes.M4: mask.IrcFreq = IrcFreq.Freq16K; break;
                        case IrcExtrTypes.M2: mask.IrcFreq = IrcFreq.Freq8K; break;
                        case IrcExtrTypes.M1: mask.IrcFreq = IrcFreq.Freq4K; break;
                    }
                }
            }
            if (Config.ContainsKey(ConfigTypes.WDTAndWDTEvent))
            {
                if (Config[ConfigTypes.WDTAndWDTEvent] is WDTAndWDTEventType wdtType)
                {
                    switch (wdtType)
                    {
                        case WDTAndWDTEventType.Disable:
                            {
                                mask.Wdt = OptionSwitch.Disable;
                                break;
                            }
                        case WDTAndWDTEventType.Enable_Interrupt:
                            {
                                mask.Wdt = OptionSwitch.Enable;
                                mask.WdtEvent = WdtEvent.Interrupt;
                                break;
                            }
                        case WDTAndWDTEventType.Enable_Reset:
                            {
                                mask.Wdt = OptionSwitch.Enable;
                                mask.WdtEvent = WdtEvent.Reset;
                                break;
                            }
                    }
                }
            }
            // This runs after the WDT mapping, so on listed bodies WdtEvent ends as Reset even
            // when Enable_Interrupt was decoded.
            if(OptionFactory.NOT_V28_WDT_EVENT_BODY.Any(body => body == mask.Id))
            {
                mask.WdtEvent = WdtEvent.Reset;
            }
            if (Config.ContainsKey(ConfigTypes.InstructionClock))
            {
                switch (Config[ConfigTypes.InstructionClock])
                {
                    case InstructionClockType.T2: mask.InstructionClock = InstructionClockSelection.Freq2; break;
                    case InstructionClockType.T4: mask.InstructionClock = InstructionClockSelection.Freq4; break;
                }
            }
            // For the Reset option, each RESET-capable pin becomes a RESET pin. IrCurrect is
            // cleared only if at least one such pin exists, because the assignment sits inside the
            // loop.
            if (Config.ContainsKey(ConfigTypes.Reset))
            {
                if (Config[ConfigTypes.Reset] is ResetTypes resetType && resetType == ResetTypes.Reset)
                {
                    foreach(var pin in mask.Pins.Cast<NY8MicronPin>().Where(pin => pin.Supports(MicronPinFunction.RESET)))
                    {
                        mask.IrCurrect = PwmCurrent.None;
                        pin.Type = MicronPinType.RESET;
                    }
                }
            }
            // Seven supply codes collapse into three VDD levels. V30 to V36 become V3_5, V39 to
            // V45 become V4_2, and V50 becomes V5_0.
            if (Config.ContainsKey(ConfigTypes.Voltage))
            {
                switch (Config[ConfigTypes.Voltage])
                {
                    case VoltageType.V30:
                    case VoltageType.V33:
                    case VoltageType.V36: mask.VddVoltage = VddVoltage.V3_5; break;
                    case VoltageType.V39:
                    case VoltageType.V42:
                    case VoltageType.V45: mask.VddVoltage = VddVoltage.V4_2; break;
                    case VoltageType.V50: mask.VddVoltage = VddVoltage.V5_0; break;
                }
            }
        }
        /// <summary>
        /// Returns a new converter for each AM8EB body. Every other body returns null, which
        /// Convert treats as failure.
        /// </summary>
        private static IcBody GetIcBodyFactory(IcBodyTypes type)
        {
            switch (type)
            {
                case IcBodyTypes.AM8EB150X: return new AM8EB150X();
                case IcBodyTypes.AM8EB151X: return new AM8EB151X();
                case IcBodyTypes.AM8EB153X: return new AM8EB153X();
                case IcBodyTypes.AM8EB156X: return new AM8EB156X();
                case IcBodyTypes.AM8EB157X: return new AM8EB157X();
                default: return null;
            }
        }

        public override FamilyType Family => FamilyType.Alpha;
        /// <summary>
        /// The client text read from an INFO kind-2 record, or an empty string when none was read.
        /// </summary>
        public override string Client => Config[ConfigTypes.Client] as string ?? string.Empty;
        /// <summary>
        /// Always returns an empty list, whatever the target body.
        /// </summary>
        public override List<MessageInformation> GenerateConvertWarningMessage(MaskRomId targetIcBody)
        {
            return new List<MessageInformation>();
        }
    }
}
