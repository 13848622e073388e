/*
 * Describes chip bodies and their pins: three MicronPin subclasses add per-pin option settings, a
 * mask-ROM class fills the MicronMaskRomBase and XML conversion contracts, and Otp holds one
 * chip's identity, memory sizes and capability sets. An Otp is built through its internal
 * constructor, then filled through internal setters and the AddFunction, AddMarkup and
 * AddHardwareBug methods. Callers then query it through Supports and HardwareBugs. Equality and
 * hashing use only family, id, revision, both chip ids and the SPI flash, and Clone gives each
 * copy its own capability lists.
 */
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Core
{
    /// <summary>
    /// Most options start as Undefined, so an unset option can be told apart from a chosen one;
    /// ConnectType and EnlargeMode take their enum's zero value and IsNormalSink starts false.
    /// </summary>
    public class NY9TMicronPin : MicronPin
    {
        /// <summary>
        /// With no arguments the pin gets port UNKNOWN and feet 0, both handed to MicronPin; being
        /// internal, pins are created only inside this assembly.
        /// </summary>
        internal NY9TMicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0) : base(port, feet) { }


        public MicronPinType PinType { get; set; } = MicronPinType.Undefined;

        public OptionSwitch PwmOutput { get; set; } = OptionSwitch.Undefined;

        public MicronPinInputType InputType { get; set; } = MicronPinInputType.Undefined;

        public OptionSwitch TouchEnabled { get; set; } = OptionSwitch.Undefined;
        public MicronPinOutputMode OutputMode { get; set; } = MicronPinOutputMode.Undefined;

        public MicronPinOutputType OutputType { get; set; } = MicronPinOutputType.Undefined;
        public PinConnectType ConnectType { get; set; }

        public bool IsNormalSink { get; set; } = false;

        public TouchKeyScanTimeFactor EnlargeMode { get; set; }
    }
    /// <summary>
    /// Pin settings of another kind: input type, initial output level, and scan and wakeup
    /// switches, each starting as Undefined.
    /// </summary>
    public class NY9UBMicronPin : MicronPin
    {
        internal NY9UBMicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0) : base(port, feet) { }

        public MicronPinType PinType { get; set; } = MicronPinType.Undefined;
        
        public MicronPinInputType InputType { get; set; } = MicronPinInputType.Undefined;

        public OutputInitial OutputInitial { get; set; } = OutputInitial.Undefined;

        public OptionSwitch TScanEnable { get; set; } = OptionSwitch.Undefined;

        public OptionSwitch WakeupEnable { get; set; } = OptionSwitch.Undefined;
    }
    /// <summary>
    /// Carries no mask-option state: resetting does nothing, conversion to XML yields null and
    /// loading from XML reports false.
    /// </summary>
    internal class NY9UMaskRom : MicronMaskRomBase, IXmlConvertable
    {
        internal NY9UMaskRom(MaskRomId id, ChipSeries series, MicronMaskRomProfileBase profile) : base(id, series, profile) { }

        public override void ResetMaskOptions()
        {
            return;
        }

        public System.Xml.XmlNode ConvertToXmlNode(System.Xml.XmlDocument doc)
        {
            return null;
        }

        public bool LoadFromXmlNode(System.Xml.XmlNode node)
        {
            return false;
        }
    }
    /// <summary>
    /// Adds nothing to MicronPin beyond its own type and the internal constructor defaults.
    /// </summary>
    public class NY9UMicronPin : MicronPin 
    {
        internal NY9UMicronPin(MicronPort port = MicronPort.UNKNOWN, int feet = 0) : base(port, feet) {}
    }
    public class Otp : ICloneable<Otp>, ICloneable
    {
        /// <summary>
        /// Static, so the lazy list creation in the Add methods is serialized across all Otp
        /// instances rather than per instance.
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// Every identity field is UNKNOWN or 0 and the ROM size is 0. The derived sizes are then 0
        /// too: OcdStartAddressInByte 0 equals RomSizeInByte 0, so RomWithOcdSize adds an OCD size
        /// of 0.
        /// </summary>
        internal static Otp UNKNOWN = new Otp(
            family: ChipFamily.UNKNOWN,
            id: OtpId.UNKNOWN,
            rev: ChipRevision.UNKNOWN,
            commandId: 0,
            id0: 0,
            id1: 0,
            romsizeInByte: 0,
            pinCount: 0,
            codeChecksumVersion: 0,
            cpPassBit: true
            );

        /// <summary>
        /// Stays null until the first AddFunction; Supports treats null as an empty set.
        /// </summary>
        private List<OtpFunction> functions;

        private List<OtpMarkup> markups;

        private List<HardwareBug> hardwareBugs;

        public ChipGeneration Generation { get; internal set; } = ChipGeneration.FIRST;

        public bool CpPassBit { get; internal set; } = true;

        /// <summary>
        /// Sets the identity fields, which have no setters; sizes, flags and capabilities are
        /// filled afterwards through internal setters and the Add methods.
        /// </summary>
        internal Otp(ChipFamily family, OtpId id, ChipRevision rev, int commandId, UInt16 id0, UInt16 id1, int romsizeInByte, int pinCount, int codeChecksumVersion, bool cpPassBit)
        {
            this.Family = family;
            this.Id = id;
            this.Revision = rev;
            this.CommandId = commandId;
            this.ChipId0 = id0;
            this.ChipId1 = id1;
            this.RomSizeInByte = romsizeInByte;
            this.PinCount = pinCount;            
            this.CodeChecksumVersion = codeChecksumVersion;
            this.CpPassBit = cpPassBit;
        }

        public ChipFamily Family { get; }

        public OtpId Id { get; }

        public ChipRevision Revision { get; }

        public int CommandId { get; }

        public int RomSizeInByte { get; }

        /// <summary>
        /// Words are two bytes, and integer division drops an odd byte: 4097 bytes give 2048 words.
        /// </summary>
        public int RomSizeInWord { get => RomSizeInByte / 2; }
        private int _programRomSizeInByte = 0;


        /// <summary>
        /// A stored 0 means unset and falls back to RomSizeInByte. Setting 0x3000 on a 0x4000-byte
        /// ROM returns 0x3000, and setting 0 again restores the fallback.
        /// </summary>
        public int ProgramRomSizeInByte
        {
            get
            {
                if (this._programRomSizeInByte != 0)
                {
                    return this._programRomSizeInByte; 
                }
                else
                {
                    return RomSizeInByte;
                }
                    
            }
            internal set
            {
                this._programRomSizeInByte = value;
            }
        }
        public int ProgramRomSizeInWord => ProgramRomSizeInByte / 2;

        public int OcdStartAddressInByte { get; internal set; } = 0;

        public int OcdSizeInByte { get; internal set; } = 0;

        /// <summary>
        /// OCD space counts only when it starts right at the end of ROM. ROM 8192 with OCD at 8192
        /// and size 1024 gives 9216; OCD starting anywhere else gives 8192.
        /// </summary>
        public int RomWithOcdSize => RomSizeInByte + (OcdStartAddressInByte == RomSizeInByte ? OcdSizeInByte : 0);

        public int NvrSizeInByte { get; internal set; } = 0;

        /// <summary>
        /// NVR size is added without any address check.
        /// </summary>
        public int RomWithNvrSize => RomSizeInByte + NvrSizeInByte;

        public UInt16 ChipId0 { get; }

        public UInt16 ChipId1 { get; }

        public bool IsOverwritten { get; internal set; } = false;

        public bool IsProtected { get; internal set; } = false;

        internal bool IsVirtual { get; set; } = false;

        internal bool IsLatest { get; set; } = false;

        internal bool IsDefaultInFamily { get; set; } = false;

        public ISPIFlash SPIFlash { get; internal set; } = null;

        /// <summary>
        /// A chip of the SPI family never counts, even with a flash attached.
        /// </summary>
        public bool IsMCP
        {
            get
            {
                return Family != ChipFamily.SPI && SPIFlash != null;
            }
        }
        public bool IsMTP
        {
            get; internal set;
        } = false;

        public int CodeChecksumVersion { get; internal set; }

        public IChipFamilyInfo FamilyInfo { get; internal set; } = null;

        public IOtpDownloadInformation OtpDownloadInformation { get; internal set; } = null;

        /// <summary>
        /// False when either chip id equals 0xFFE; both ids must differ from it.
        /// </summary>
        public bool ChipIDSupport => ChipId0 != 0xFFE && ChipId1 != 0xFFE;


        /// <summary>
        /// The tolerance is zeroed first, so a false result leaves 0. The lookup runs only when the
        /// download information also implements IOtpDownloadTrimInformation, and it is keyed by
        /// revision and both chip ids.
        /// </summary>
        public bool TryGetTrimTolerance(TrimType type, out double tolerance)
        {
            tolerance = 0;

            return OtpDownloadInformation is IOtpDownloadTrimInformation trimInfo
                && trimInfo.TryGetTrimTolerance(Revision, ChipId0, ChipId1, type, out tolerance);
        }

        /// <summary>
        /// Trim tolerance of the internal high-frequency RC (IHRC), or 0 when the download
        /// information has none.
        /// </summary>
        public double TrimToleranceHighFrequency => TryGetTrimTolerance(TrimType.IHRC, out var tolerance) ? tolerance : 0;

        /// <summary>
        /// Trim tolerance of the internal low-frequency RC (ILRC), or 0 when the download
        /// information has none.
        /// </summary>
        public double TrimToleranceLowFrequency => TryGetTrimTolerance(TrimType.ILRC, out var tolerance) ? tolerance : 0;

        /// <summary>
        /// True for a body of the Lapis generation.
        /// </summary>
        public bool Lapis => Generation == ChipGeneration.Lapis;

        public int PinCount { get; internal set; } = 0;

        internal string GroupKey { get; set; } = null;


        /// <summary>
        /// Duplicates are kept; Supports only checks presence, so adding twice changes nothing
        /// visible.
        /// </summary>
        internal void AddFunction(OtpFunction function)
        {
            lock (lockObj)
            {
                if (functions == null)
                {
                    functions = new List<OtpFunction>();
                }
            }

            functions.Add(function);
        }
        internal void AddMarkup(OtpMarkup markup)
        {
            lock (lockObj)
            {
                if (markups == null)
                {
                    markups = new List<OtpMarkup>();
                }
            }

            markups.Add(markup);
        }
        internal void AddHardwareBug(HardwareBug hardwareBug)
        {
            lock (lockObj)
            {
                if (hardwareBugs == null)
                {
                    hardwareBugs = new List<HardwareBug>();
                }
            }

            hardwareBugs.Add(hardwareBug);
        }
        /// <summary>
        /// List.Contains compares with each element's Equals in a linear scan.
        /// </summary>
        public bool Supports(OtpFunction function) 
        {
            return functions != null && functions.Contains(function);
        }

        public bool Supports(OtpMarkup markup)
        {
            return markups != null && markups.Contains(markup);
        }

        /// <summary>
        /// Reports whether this hardware bug was recorded through AddHardwareBug.
        /// </summary>
        public bool HardwareBugs(HardwareBug hardwareBug)
        {
            return hardwareBugs != null && hardwareBugs.Contains(hardwareBug);
        }

        /// <summary>
        /// Sizes, flags and capability lists are ignored, so two records of the same chip with
        /// different ROM sizes compare equal. SPIFlash goes through static object.Equals, so two
        /// null flashes match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Otp rhs)
            {
                return this.Family == rhs.Family
                    && this.Id == rhs.Id
                    && this.Revision == rhs.Revision
                    && this.ChipId0 == rhs.ChipId0
                    && this.ChipId1 == rhs.ChipId1
                    && Equals(this.SPIFlash, rhs.SPIFlash);
            }

            return false;
        }

        /// <summary>
        /// The casts to object keep the null checks from calling this operator again.
        /// </summary>
        public static bool operator ==(Otp a, Otp b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Return true if the fields match:
            return a.Equals(b);
        }

        public static bool operator !=(Otp a, Otp b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Hashes the same six fields Equals compares, so equal objects get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return ObjectUtils.GetDeterministicHashCode(this.Family, this.Id, this.Revision, this.ChipId0, this.ChipId1, this.SPIFlash);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// MemberwiseClone shares references such as SPIFlash, FamilyInfo and
        /// OtpDownloadInformation. The three lists are copied so that adding to the clone leaves
        /// the original unchanged, but their elements are not copied.
        /// </summary>
        public Otp Clone()
        {
            Otp cloned = (Otp)this.MemberwiseClone();

            if (this.functions != null)
            {
                cloned.functions = new List<OtpFunction>(functions);
            }

            if (this.markups != null)
            {
                cloned.markups = new List<OtpMarkup>(this.markups);
            }
            
            if (this.hardwareBugs != null)
            {
                cloned.hardwareBugs = new List<HardwareBug>(this.hardwareBugs);
            }

            return cloned;
        }

        public override string ToString()
        {
            // Gives the id followed by the revision in parentheses, such as Id(Revision).
            return string.Format("{0}({1})", this.Id, this.Revision);
        }
    }
}
