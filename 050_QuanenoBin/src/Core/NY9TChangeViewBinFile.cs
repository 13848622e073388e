/*
 * Wraps a raw OTP word image and a PAL table for an NY9T chip, and rebuilds a programmable OTP
 * image from them. The constructor parses the PAL bytes and decodes a mask ROM id from option word
 * 0x50. When that id names a micron mask ROM, it reads the pin options and keeps only the pins
 * that the ROM defines. GetOtpBuffer checks the OTP target, the mask ROM and, for custom files,
 * the touch pin count. It then sizes a new image from the low two bits of word 0x29, copies the
 * OTP words, pads with 0x3ff and places 128 PAL words at an offset that depends on the size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MaskRom = Quaneno.Core.MaskRomManager;
using MaskRomId = Quaneno.Core.MaskRomId;
using Otp = Quaneno.Core.OtpManager;
using OtpId = Quaneno.Core.OtpId;
using Ev = Quaneno.Core.EvManager;
using EvId = Quaneno.Core.EvId;
using ProductVersion = Quaneno.Core.ProductVersion;
using EnumEx = Quaneno.Util.EnumEx;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal class NY9TChangeViewBinFile : IBinFile
    {
        /// <summary>
        /// Words of the parsed PAL table; GetOtpBuffer copies words 0 to 127 from it, so the table
        /// must hold at least 128 words.
        /// </summary>
        protected WordBuffer PalBuffer
        {
            get;
        }
        protected WordBuffer OtpBuffer
        {
            get;
        }
        /// <summary>
        /// When true, GetOtpBuffer requires the number of pins in touch I/O mode to equal TouchPin
        /// exactly.
        /// </summary>
        protected bool IsCustom
        {
            get;
        }
        protected int TouchPin
        {
            get;
        }
        /// <summary>
        /// Set only when the decoded mask ROM id is valid and the manager returns an
        /// IMicronMaskRom; while it is null, no pins are read and GetOtpBuffer refuses the file.
        /// </summary>
        protected IMicronMaskRom MicronMaskRom
        {
            get;
        }
        protected OptionList Options { get; } = new OptionList();
        /// <summary>
        /// Pin options keyed by pin type; after construction it holds only pins whose type text
        /// matches a pin of the mask ROM.
        /// </summary>
        protected Dictionary<Core.Options.PinType, IOption> Pins { get; } = new Dictionary<Core.Options.PinType, IOption>();
        /// <summary>
        /// Default chip, replaced in the constructor when word 0x50 decodes to a valid mask ROM id.
        /// </summary>
        public Chip Chip { get; } = new Chip(MaskRomId.M1_NY9T_064B, "NY9T016A");
        internal NY9TChangeViewBinFile(byte[] data, Byte[] pal, bool isCustom, int touchPin)
        {
            // Null inputs and data shorter than 0x300 bytes are rejected before any parsing, so
            // every read of OTP words 0 to 0x17F, including 0x29 and 0x50, stays in range.
            if (data == null)
            {
                throw new System.ArgumentOutOfRangeException("data", "data is null.");
            }
            else if (pal == null)
            {
                throw new System.ArgumentOutOfRangeException("pal", "pal is null.");
            }
            else if (data.Length < 0x300)
            {
                throw new System.ArgumentOutOfRangeException("data", "data length less than 0x300.");
            }
            // The whole pal array is read as one chunk whose id is the four ASCII bytes packed
            // into an int and whose size is pal.Length.
            var palTableInfos = new QuanenoRiffNY9TOtpPalTableInfo(new System.IO.BinaryReader(new MemoryStream(pal)), new RiffChunk(BitConverter.ToInt32(Encoding.ASCII.GetBytes(" sot"), 0), pal.Length, 0, false));
            this.IsCustom = isCustom;
            this.TouchPin = touchPin;
            this.PalBuffer = new WordBuffer(palTableInfos.Table);
            this.OtpBuffer = new WordBuffer(data);
            // Same bytes viewed as 16-bit words for the option readers; integer halving drops an
            // odd trailing byte.
            var dataBuffer = new UInt16[data.Length / 2];
            System.Buffer.BlockCopy(data, 0, dataBuffer, 0, dataBuffer.Length * 2);
            var otpOptionRegister = new Quaneno.Bin.Map.Map_NY9T_OptionRegister();
            // The value read from the two register fields of word 0x50 is looked up in this table;
            // keys 0, 2 and 3 map to -1, as does the default in the first argument, and the rest
            // of the class treats -1 as no mask ROM.
            otpOptionRegister.Add(OptionItem.MaskBodyId, new MultiRegister<MaskRomId>(
                ((MaskRomId)(-1)),
                new Dictionary<int, MaskRomId>()
                {
                    { 4, MaskRomId.M1_NY9T_016A },
                    { 5, MaskRomId.M1_NY9T_032A },
                    { 6, MaskRomId.M1_NY9T_048A },
                    { 7, MaskRomId.M1_NY9T_064B },
                    { 0, ((MaskRomId)(-1)) },
                    { 1, MaskRomId.M1_NY9T_080D },
                    { 2, ((MaskRomId)(-1)) },
                    { 3, ((MaskRomId)(-1)) },
                },
                new[] { new IntRegister(0x50, 2, 2), new IntRegister(0x50, 5, 1) }));

            foreach (var otpRegisterInfos in otpOptionRegister)
            {
                this.Options.Add(otpRegisterInfos.Key, otpRegisterInfos.Value.GetOption(dataBuffer, this.Chip.ChipSeries, otpRegisterInfos.Key));
            }
            // Stays -1 unless the option exists, is an Option<MaskRomId> and holds a real id; in
            // that case the chip is also rebuilt from that id and its description.
            var maskRomId = (MaskRomId)(-1);
            if (this.Options.ContainsKey(OptionItem.MaskBodyId))
            {
                var maskRomIdOption = this.Options[OptionItem.MaskBodyId] as Option<MaskRomId>;
                if (maskRomIdOption != null && maskRomIdOption.Value != ((MaskRomId)(-1)))
                {
                    this.Chip = new Chip(maskRomIdOption.Value, maskRomIdOption.Value.GetDescription());
                    maskRomId = maskRomIdOption.Value;
                }
            }
            if (maskRomId != ((MaskRomId)(-1)))
            {
                this.MicronMaskRom = MaskRom.GetBody(maskRomId) as IMicronMaskRom;
            }
            if (this.MicronMaskRom != null)
            {
                var pinsRegister = new Quaneno.Bin.Map.Map_NY9T_PinsOptionRegister();
                foreach (var pinRegisterInfos in pinsRegister)
                {
                    this.Pins.Add(pinRegisterInfos.Key, new Pin(pinRegisterInfos.Key, this.Chip.ChipSeries) { Option = pinRegisterInfos.Value.GetOption(dataBuffer, this.Chip.ChipSeries) });
                }
                // Every read pin starts marked for removal; a pin is unmarked when its PinType
                // option text equals some ROM pin's Port followed by Feet, e.g. Port "A" and Feet
                // 3 give "A3", and the pins still marked are then removed.
                var excludePins = this.Pins.Select(pin => pin.Key).ToList();
                foreach (var definitionPinAndPin in this.MicronMaskRom.Pins.SelectMany(definitionPin => this.Pins, (definitionPin, pin) => new { definitionPin, pin }).Where(pair => pair.pin.Value.GetOption<Core.Options.PinType>(OptionItem.PinType).Text == string.Format(@"{0}{1}", pair.definitionPin.Port, pair.definitionPin.Feet)).Select(pair => pair.pin))
                {
                    excludePins.Remove(definitionPinAndPin.Key);
                }
                foreach (var excludePin in excludePins)
                {
                    this.Pins.Remove(excludePin);
                }
            }
        }
        /// <summary>
        /// Metadata members from here on return fixed values: no file id, name, client, version,
        /// size, limit or license data, and OTP support reported as true.
        /// </summary>
        public Boolean IsDebugFile
        {
            get
            {
                return false;
            }
        }
        public String FileId
        {
            get
            {
                return string.Empty;
            }
        }
        public String Checksum
        {
            get
            {
                return @"000000";
            }
        }
        public Boolean IsSupportOtp
        {
            get
            {
                return true;
            }
        }
        public String Client
        {
            get
            {
                return string.Empty;
            }
        }
        public bool IsLimitWriteTime
        {
            get
            {
                return false;
            }
        }
        public bool IsLicense
        {
            get
            {
                return false;
            }
        }
        public string ApplicationName
        {
            get
            {
                return string.Empty;
            }
        }
        public ProductVersion ApplicationVersion
        {
            get { return null; }
        }
        public Int64 FileSize
        {
            get { return 0; }
        }
        public string FileName
        {
            get
            {
                return string.Empty;
            }
        }
        public bool IsSupportRollingCode
        {
            get { return false; }
        }
        public LimitInformation LimitInformation
        {
            get { return null; }
        }
        public LicenseInformation LicenseInformation
        {
            get { return null; }
        }
        /// <summary>
        /// Throws when the option is missing or stored with a different value type, because
        /// TryGetOption returns false in both cases.
        /// </summary>
        public Option<T> GetOption<T>(OptionItem optionItem)
        {
            if (this.TryGetOption<T>(optionItem, out var value))
            {
                return value;
            }
            throw new Exception("Option Item 不存在。");
        }
        /// <summary>
        /// The OTP id is ignored; options do not vary by target.
        /// </summary>
        public Option<T> GetOption<T>(OptionItem optionItem, OtpId id)
        {
            return this.GetOption<T>(optionItem);
        }
        public bool TryGetOption<T>(OptionItem optionItem, out Option<T> value)
        {
            value = null;
            if (!this.Options.ContainsKey(optionItem))
            {
                return false;
            }
            // The as cast yields null on a type mismatch, so a mismatch is reported the same as a
            // missing option.
            value = this.Options[optionItem] as Option<T>;
            return value != null;
        }
        public bool TryGetOption<T>(OptionItem optionItem, OtpId id, out Option<T> value)
        {
            return this.TryGetOption<T>(optionItem, out value);
        }
        /// <summary>
        /// Enumerating the dictionary yields KeyValuePair entries, so only T of
        /// KeyValuePair&lt;PinType, IOption&gt; (or a base type such as object) returns anything;
        /// GetOtpBuffer uses that form.
        /// </summary>
        public IEnumerable<T> GetPins<T>()
        {
            return this.Pins.OfType<T>().ToList();
        }
        /// <summary>
        /// No sections, sentences, raw data or EV data are held, so these return empty results or
        /// error codes.
        /// </summary>
        public IEnumerable<T> GetSections<T>()
        {
            return new List<T>();
        }
        public Dictionary<Core.Options.SentencesModeType, Dictionary<Core.Options.StepTableType, List<T>>> GetSentences<T>()
        {
            return new Dictionary<Core.Options.SentencesModeType, Dictionary<Core.Options.StepTableType, List<T>>>();
        }
        public BinBufferResult GetRawData(RawDataType rawDataType)
        {
            return new BinBufferResult(BinBufferErrorCode.UNKNOWN_ERROR, null);
        }
        public BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, Quaneno.Core.IConfigData config)
        {
            // Checks run in order: the id must be an NY9 OTP body, a mask ROM must have been
            // resolved, and custom files must have exactly TouchPin touch-mode pins.
            if (Otp.GetBodies(ChipFamily.NY9).All(localOtp => localOtp.Id != id))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<string, string>() { { "OTP_ID", id.GetDescription() ?? "" } });
            }
            if (this.MicronMaskRom == null || (this.MicronMaskRom.Id) == ((MaskRomId)(-1)))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT_T9X_FILE, new Dictionary<string, string>() { { "OTP_ID", id.GetDescription() } });
            }
            if (this.IsCustom && this.GetPins<KeyValuePair<Core.Options.PinType, IOption>>().Count(pin => pin.Value.TryGetOption(OptionItem.PinIOMode, out Option<Core.Options.PinIoModeType> pinIoModeType) && pinIoModeType.Value == Core.Options.PinIoModeType.Touch) != this.TouchPin)
            {
                return new BinBufferResult(BinBufferErrorCode.TOUCH_KEY_COUNT_NOT_MATCH, new Dictionary<string, string>() { { "OTP_ID", id.GetDescription() } });
            }
            // The low two bits of word 0x29 choose the layout: 0 is refused, 3 gives a 0x300-byte
            // image and 1 or 2 give 0x400 bytes; in the copy these bits are then cleared to 2 for
            // 3 and to 0 otherwise.
            var isp0 = ((IWordBuffer)this.OtpBuffer)[0x29] & 3;
            if (isp0 == 0)
            {
                return new BinBufferResult(BinBufferErrorCode.PAL_TABLE_OVER_TIMES, null);
            }
            else
            {
                var buffer = new NY9TOtpBuffer(new WordBuffer(new Byte[(isp0 == 3) ? 0x300 : 0x400]), null);
                // Byte lengths are halved to word counts, and the copy stops at the shorter one,
                // so a longer source is truncated.
                for (var index = 0; index < buffer.Length / 2 && index < this.OtpBuffer.Length / 2; index++)
                {
                    ((IWordBuffer)buffer)[index] = ((IWordBuffer)this.OtpBuffer)[index];
                }
                // Pads only when the image is longer than the source, e.g. a 0x300-byte source in
                // a 0x400-byte image fills words 0x180 to 0x1FF with 0x3ff.
                for (int index = (int)(this.OtpBuffer.Length / 2); index < (int)(buffer.Length / 2); index++)
                {
                    ((IWordBuffer)buffer)[index] = 0x3ff;
                }
                ((IWordBuffer)buffer)[0x29] &= (ushort)((isp0 == 3) ? 0xFFFE : 0xFFFC);
                // PAL words 0 to 127 go to image words 95 + offset onward: for 0x300 bytes that is
                // words 255 to 382 of 384, and for 0x400 bytes words 383 to 510 of 512.
                var offset = (isp0 == 3) ? 160 : 288;
                for (int index = 95; index < 128 + 95; index++)
                {
                    ((IWordBuffer)buffer)[index + offset] = ((IWordBuffer)this.PalBuffer)[index - 95];
                }
                // The size check runs after the build, so the final image length is compared with
                // the ROM size of the chosen revision.
                if (Otp.GetBody(id, revision).RomSizeInByte < buffer.Length)
                {
                    return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE, null);
                }
                return new BinBufferResult(buffer);
            }
        }
        public BinBufferResult GetOtpBuffer(OtpId id, IConfigData config)
        {
            // Uses the latest revision of the OTP body.
            return this.GetOtpBuffer(id, Otp.GetLatestBody(id).Revision, config);
        }
        public BinBufferResult GetEvBuffer(EvId id, IConfigData config)
        {
            return new BinBufferResult(BinBufferErrorCode.NO_EV_DATA, null);
        }

        public BinBufferResult GetEvBuffer(Quaneno.Core.EvId id, ChipRevision revision, IConfigData config)
        {
            return this.GetEvBuffer(id, config);
        }
    }
}
