/*
 * Wraps byte buffers holding OTP and flash images so callers can get a hardware checksum
 * (optionally with a rolling code folded in), a trim frequency and a trim option byte, write a VDD
 * trim code into the image, and reorder instruction bits in place. The word-based classes read and
 * write 16-bit words at byte offset index*2 through the shared Stream, so every word access moves
 * the stream position. Checksums add a per-word transform over every word not in a skip list, wrap
 * at 16 or 18 bits, and some then keep only a 10-bit slice. For NY6OtpBuffer and NY7OtpBuffer,
 * MaxRomSize must be set before reading a checksum for unprogrammed space to be counted; until
 * then it is zero and no padding is added. Trim frequencies depend on the TargetOtp passed at
 * construction and on the TrimOffset percentage set by callers.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Core
{
    /// <summary>Otp 3BUS</summary>
    internal class NY5OtpBuffer : ByteBuffer, IWordBuffer, IOtpBuffer, IRollingCodeBuffer, IOtpTrimVDDBuffer, IOtpReorderBuffer
    {
        /// <summary>
        /// May be null; every use goes through ?., so a null target makes GetTrimFrequency return
        /// null.
        /// </summary>
        protected Otp TargetOtp { get; }

        /// <summary>8K 16K</summary>
        internal NY5OtpBuffer(ByteBuffer buffer , int padding = 1, byte fill = 0x00, Otp targetOtp = null) : base(buffer, padding, fill)
        {
            TargetOtp = targetOtp;
        }

        /// <summary>
        /// Word index i covers bytes 2i and 2i+1. The setter writes the low byte first and keeps
        /// only the low 16 bits of the value. The getter decodes with BitConverter, which matches
        /// the setter on little-endian hosts. The Read result is not checked, so a word cut off at
        /// the end of the stream reads its missing byte as zero.
        /// </summary>
        int IWordBuffer.this[long index]
        {
            get
            {
                Stream.Position = index * 2;
                byte[] bytes = new byte[2];
                Stream.Read(bytes, 0, bytes.Length);
                return BitConverter.ToUInt16(bytes, 0);
            }
            set
            {
                Stream.Position = index * 2;
                Stream.WriteByte((byte)(value & 0x00FF));//Low byte
                Stream.WriteByte((byte)((value >> 8) & 0x00FF));//high byte
            }
        }

        /// <summary>
        /// Word indices skipped when the rolling code is folded in: the base skip list plus words
        /// 14 and 15. CalculateChecksumWithRollingCode then adds the rolling code as its own terms.
        /// </summary>
        internal int[] ChecksumSkipWithRollingCode
        {
            get
            {
                List<int> list = ChecksumSkipWithoutRollingCode.ToList();
                list.AddRange(new int[] { 14, 15 });
                return list.ToArray();
            }
        }

        public int HardwareChecksumWithoutRollingCode 
        {
            get {
                int ret = 0;
                // Length / 2 truncates, so a trailing odd byte is never summed. The skip list is
                // rebuilt on every iteration because the property getter runs each time.
                for (long i = 0; i < Length / 2; i++)
                    ret = (ret + (ChecksumSkipWithRollingCode.Any(value => value == i) ? 0 : GetCheckSum(((IWordBuffer)this)[i]))) & 0xFFFF;
                return ret;
            }
        }

        public virtual int CalculateChecksumWithRollingCode(int rolliingCode)
        {
            int checksum = HardwareChecksumWithoutRollingCode;
            // The rolling code is split into two 10-bit pieces (bits 0-9 and 10-19), and each is
            // transformed like a data word. The result is bits 6-15 of the sum, a value from 0 to
            // 1023. Example: checksum 0 and rolling code 0 give 0xFFFF + 0xFFFF = 0x1FFFE; masking
            // with 0xFFC0 gives 0xFFC0, and shifting right by 6 gives 0x3FF.
            return (((checksum + GetCheckSum(rolliingCode & 0x3FF) + GetCheckSum((rolliingCode >> 10) & 0x3FF)) & 0xFFC0) >> 6);
        }

        /// <summary>
        /// Word indices 75 and 76 are left out of every checksum in this class and in subclasses
        /// that do not override this property.
        /// </summary>
        internal virtual int[] ChecksumSkipWithoutRollingCode
        {
            get { return new int[] { 75, 76 }; }
        }

        public virtual int HardwareChecksum
        {
            get
            {
                int ret = 0;

                // Unlike HardwareChecksumWithoutRollingCode, words 14 and 15 are summed here.
                for (long i = 0; i < Length / 2; i++)
                    ret = (ret + (ChecksumSkipWithoutRollingCode.Any(value => value == i) ? 0 : GetCheckSum(((IWordBuffer)this)[i]))) & 0xFFFF;

                // Keeps bits 6-15 of the 16-bit sum as a 10-bit result, the same slice that
                // CalculateChecksumWithRollingCode returns.
                ret = (ret & 0xFFC0) >> 6;
                ret &= 0x3FF;
                return ret;
            }
        }

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            double tolerance = 0;
            // Only RC_7_8M is supported, and only when the target supplies a tolerance. TrimOffset
            // is a percentage: for example, an offset of 2 gives 7812 * 102 / 100 = 7968.24.
            if (trimType == TrimType.RC_7_8M && TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                return new TrimFrequency(7812f * (100 + TrimOffset) / 100d, tolerance);
            return null;
        }

        public virtual byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            return (byte)0x00;
        }

        public float TrimOffset { get; set; }

        /// <summary>
        /// Moves the inverted low 10 bits of the word to bits 6-15, and puts bits 10-17 XOR 0x3F in
        /// the low bits. Example: 0x0401 gives hi = 0x3FE and lo = 0x3E, so the result is 0xFFBE.
        /// For a 16-bit word, lo fits in 6 bits and does not overlap hi.
        /// </summary>
        protected internal virtual int GetCheckSum(int data)
        {
            int hi = ((data & 0x3FF) ^ 0x3FF);
            int lo = ((data >> 10) & 0xFF) ^ 0x3F;
            return (hi << 6) | lo;
        }

        void IOtpReorderBuffer.Reorder()
        {
            // Walks the words in pairs (i, i+1). The two 3-bit fields in bits 10-12 are swapped
            // across the pair to form a 6-bit scale, with the bits from word2 as the high half.
            // Example: word1 = 0x0C05 (field 3) and word2 = 0x1402 (field 5) give scale 5 * 8 + 3
            // = 43, with data 0x005 and 0x002.
            for (long i = 0; i < Length / 2; i+=2)
            {
                int word1 = ((IWordBuffer)this)[i], word2 = ((IWordBuffer)this)[i + 1];
                int scale1 = ((word2 >> 10) & 7), scale2 = ((word1 >> 10) & 0x7);
                int scale = (scale1 << 3) + scale2;
                word1 &= (0x3ff);
                word2 &= 0x3ff;
                Permutation(ref word1, ref word2, scale);
                ((IWordBuffer)this)[i] = word1;
                ((IWordBuffer)this)[i + 1] = word2;
            }
        }

        /// <summary>
        /// Puts the 6-bit scale in bits 10-15 of both words above their 10-bit data. In the example
        /// above, this gives 0xAC05 and 0xAC02. The ushort cast drops any higher bits.
        /// </summary>
        protected internal virtual void Permutation(ref int word1, ref int word2, int scale)
        {
            word1 = (ushort)((scale << 10) | word1);
            word2 = (ushort)((scale << 10) | word2);
        }

        /// <summary>
        /// Maps each supported voltage to its trim code. A new dictionary is built on every access.
        /// Voltages not in the map are ignored by the TrimVDD setter.
        /// </summary>
        protected internal virtual Dictionary<VoltageType, byte> TRIM_VDD_COLLECTION
        {
            get
            {
                return new Dictionary<VoltageType, byte>()
                {
                    { VoltageType.V30, 0x00 },
                    { VoltageType.V45, 0x01 },
                };
            }
        }

        VoltageType IOtpTrimVDDBuffer.TrimVDD
        {
            // Overwrites the whole of word 31 (bytes 62-63), so its high byte becomes zero.
            set { if (TRIM_VDD_COLLECTION.ContainsKey(value)) ((IWordBuffer)this)[31] = TRIM_VDD_COLLECTION[value]; }
        }
    }

    /// <summary>Otp 3BUS+</summary>
    internal class NY5JOtpBuffer : NY5OtpBuffer
    {
        protected internal override int GetCheckSum(int data)
        {
            // 16-bit one's complement of the word. For example, 0x1234 becomes 0xEDCB.
            return (data ^ 0xFFFF);
        }

        public NY5JOtpBuffer(ByteBuffer buffer, int padding = 1, byte fill = 0, Otp targetOtp = null) : base(buffer, padding, fill, targetOtp)
        {
        }

        public override int CalculateChecksumWithRollingCode(int rolliingCode)
        {
            int checksum = HardwareChecksumWithoutRollingCode;
            // Splits the rolling code into two 16-bit halves, complements each, and adds them to
            // the 16-bit sum with no 10-bit slicing. Example: rolling code 0 adds 0xFFFF twice,
            // which equals the checksum minus 2, modulo 65536.
            return (checksum + GetCheckSum(rolliingCode & ushort.MaxValue) + GetCheckSum((rolliingCode >> 16) & ushort.MaxValue)) & 0x0000FFFF;
        }

        public override byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            // For HighFrequency, the 2-bit regulator voltage is moved to bits 3-4. Any other item
            // gives 0.
            return (byte)((int)(trimOptionItem == TrimOptionItem.HighFrequency ? RegulatorVoltage : 0) << 3);
        }

        /// <summary>Bit6-7</summary>
        private byte RegulatorVoltage
        {
            // Reads word 74 (byte offset 148).
            get { return (byte)((((IWordBuffer)this)[2 * 37] >> 6) & 0x03); }
        }

        protected internal override void Permutation(ref int word1, ref int word2, int scale)
        {
            // Puts the data in bits 6-15 and the scale in bits 0-5. Example: data 5 with scale 43
            // gives (5 << 6) | 0x2B = 0x16B.
            word1 = (ushort)((scale) | (word1 << 6));
            word2 = (ushort)((scale) | (word2 << 6));
        }
    }

    /// <summary>Otp 3BUS+/PLUS/Pro</summary>
    internal class IxbeZoOtpBuffer : NY5OtpBuffer, IOtpTrimVDDBuffer, IOtpReorderBuffer
    {
        /// <summary>
        /// Word indices left out of the checksum. The list is built once in the constructor.
        /// </summary>
        private readonly int[] _checksumSikp;

        internal IxbeZoOtpBuffer(ByteBuffer buffer, Tuple<SwitchType, int, int> scaleTableInformation, int padding = 1, byte fill = 0, Otp targetOtp = null) : base(buffer, padding, fill, targetOtp)
        {
            List<int> skipList = new List<int>();

            // Option addresses are compared against word indices in the checksum loops, and
            // duplicates are added only once.
            if ((TargetOtp?.OtpDownloadInformation?.Options) != null)
                foreach (IOtpOption item in TargetOtp.OtpDownloadInformation.Options)
                    if (!skipList.Contains(item.Address))
                        skipList.Add(item.Address);

            // Item1 enables the range, Item2 is its first word index, and Item3 is its length. For
            // example, (non-None, 100, 3) adds 100, 101 and 102. The tuple itself must not be
            // null.
            if (scaleTableInformation.Item1 != SwitchType.None)
                for (int i = 0; i < scaleTableInformation.Item3; i++)
                    skipList.Add(scaleTableInformation.Item2 + i);

            _checksumSikp = skipList.ToArray();
        }

        /// <summary>
        /// Replaces the default 75/76 list. ChecksumSkipWithRollingCode still appends words 14 and
        /// 15 to it.
        /// </summary>
        internal override int[] ChecksumSkipWithoutRollingCode { get { return _checksumSikp; } }

        protected internal override Dictionary<VoltageType, byte> TRIM_VDD_COLLECTION
        {
            get
            {
                return new Dictionary<VoltageType, byte>()
                {
                    { VoltageType.V30, 0x30 },
                    { VoltageType.V45, 0x45 },
                };
            }
        }

        /// <summary>
        /// The class re-implements the interface, so calls through IOtpReorderBuffer reach this
        /// empty body instead of the pair shuffle in NY5OtpBuffer, and the image is left as it is.
        /// </summary>
        void IOtpReorderBuffer.Reorder()
        {
        }

        /// <summary>
        /// Only the inverted low 10 bits count, giving 0 to 1023; bits 10-15 are ignored. For
        /// example, 0x0401 gives 0x3FE. HardwareChecksum then takes bits 6-15 of the running sum.
        /// </summary>
        protected internal override int GetCheckSum(int data)
        {
            return (~data & 0x3FF) & 0x3FF;
        }

        VoltageType IOtpTrimVDDBuffer.TrimVDD
        {
            // Clears only the low byte of word 31 before ORing in the code, so its high byte is
            // kept. This differs from the base setter, which overwrites the whole word.
            set { if (TRIM_VDD_COLLECTION.ContainsKey(value)) { ((IWordBuffer)this)[31] &= 0xFF00; ((IWordBuffer)this)[31] |= TRIM_VDD_COLLECTION[value]; }; }
        }
    }

    /// <summary>Otp 3BUS+?</summary>
    internal class NY6OtpBuffer : ByteBuffer, IWordBuffer, IOtpBuffer, IRollingCodeBuffer, IOtpTrimVDDBuffer, IOtpMaxRomSizeBuffer, IOtpReorderBuffer
    {
        /// <summary>
        /// A byte count set through IOtpMaxRomSizeBuffer. It stays 0 until set, and then no padding
        /// terms are added.
        /// </summary>
        private int _maxRomSize;

        protected Otp TargetOtp { get; }

        private readonly Dictionary<VoltageType, byte> TRIM_VDD_COLLECTION = new Dictionary<VoltageType, byte>()
        {
            { VoltageType.V30, 0x30 },
            { VoltageType.V45, 0x45 },
        };

        internal NY6OtpBuffer(ByteBuffer buffer, int padding = 1, byte fill = 0x00, Otp targetOtp = null) : base(buffer, padding, fill)
        {
            TargetOtp = targetOtp;
        }

        int IWordBuffer.this[long index]
        {
            get
            {
                Stream.Position = index * 2;
                byte[] bytes = new byte[2];
                Stream.Read(bytes, 0, bytes.Length);
                return BitConverter.ToUInt16(bytes, 0);
            }
            set
            {
                Stream.Position = index * 2;
                Stream.WriteByte((byte)(value & 0x00FF));//Low byte
                Stream.WriteByte((byte)((value >> 8) & 0x00FF));//high byte
            }
        }
        int IOtpMaxRomSizeBuffer.MaxRomSize { set { _maxRomSize = value; } }

        /// <summary>
        /// Number of image bytes treated as programmed. Subclasses may shrink it; here it is the
        /// full Length.
        /// </summary>
        protected virtual long ProgramLength { get { return Length; } }

        public int HardwareChecksumWithoutRollingCode
        {
            get {
                int ret = 0;
                for (long i = 0; i < ProgramLength / 2; i++)
                    ret = (ret + (ChecksumSkipWithRollingCode.Any(value => value == i) ? 0 : GetCheckSum(((IWordBuffer)this)[i]))) & 0xFFFF;
                // Each missing 2-byte slot up to _maxRomSize counts as an erased 0xFFFF word,
                // which is the same as subtracting 1. Example: ProgramLength 0x100 and max 0x108
                // subtract 4. HardwareChecksum adds no such padding.
                if (ProgramLength < this._maxRomSize)
                    for (long i = ProgramLength; i < this._maxRomSize; i += 2)
                        ret = (ret + 0xFFFF) & 0xFFFF;
                return ret;
            }
        }
        internal virtual int[] ChecksumSkipWithoutRollingCode { get { return new int[] { 75, 76 }; } }

        internal int[] ChecksumSkipWithRollingCode
        {
            get
            {
                List<int> list = ChecksumSkipWithoutRollingCode.ToList();
                list.AddRange(new int[] { 14, 15 });
                return list.ToArray();
            }
        }

        public int CalculateChecksumWithRollingCode(int rolliingCode)
        {
            int checksum = HardwareChecksumWithoutRollingCode;
            // The rolling code's two 16-bit halves are added as plain words. For example,
            // 0x00020001 adds 1 + 2 = 3 to the 16-bit sum.
            return (checksum + (GetCheckSum(rolliingCode & 0xFFFF) + GetCheckSum((rolliingCode >> 16) & 0xFFFF))) & 0xFFFF;
        }

        public int HardwareChecksum
        {
            get
            {
                int ret = 0;

                for (long i = 0; i < ProgramLength / 2; i++)
                    ret = (ret + (ChecksumSkipWithoutRollingCode.Any(value => value == i) ? 0 : GetCheckSum(((IWordBuffer)this)[i]))) & 0xFFFF;

                return ret;
            }
        }

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            double tolerance = 0;
            if (trimType == TrimType.RC_7_8M && TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                return new TrimFrequency(7812f * (100 + TrimOffset) / 100d, tolerance);
            return null;
        }

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            // Returns the 2-bit regulator voltage unshifted (0 to 3) for HighFrequency, and 0 for
            // any other item.
            return (byte)(trimOptionItem == TrimOptionItem.HighFrequency ? RegulatorVoltage : 0);
        }

        /// <summary>Bit10-11</summary>
        private byte RegulatorVoltage
        {
            // Bits 10-11 of word 77 (byte offset 154).
            get { return (byte)((((IWordBuffer)this)[77] >> 10) & 0x03); }
        }

        public float TrimOffset { get; set; }

        private static int GetCheckSum(int data)
        {
            return data & 0xFFFF;
        }

        void IOtpReorderBuffer.Reorder()
        {
            // Rounds the word count up so a trailing odd byte is included.
            long length = Convert.ToInt64(Math.Ceiling(Length / 2d));
            for (long i = 0; i < length; i++)
                ((IWordBuffer)this)[i] = (((IWordBuffer)this)[i] & 0x3FFF) << 6 | (((IWordBuffer)this)[i] >> 10) & 0x3F;
        }

        VoltageType IOtpTrimVDDBuffer.TrimVDD
        {
            set { if (TRIM_VDD_COLLECTION.ContainsKey(value)) ((IWordBuffer)this)[31] = TRIM_VDD_COLLECTION[value]; }
        }
    }

    /// <summary>Otp 3BUS+/Super+</summary>
    internal class NY7OtpBuffer : ByteBuffer, IWordBuffer, IOtpBuffer, IRollingCodeBuffer, IOtpTrimVDDBuffer, IOtpMaxRomSizeBuffer
    {
        private int _maxRomSize;

        protected Otp TargetOtp { get; }

        private readonly Dictionary<VoltageType, byte> TRIM_VDD_COLLECTION = new Dictionary<VoltageType, byte>()
        {
            { VoltageType.V30, 0x00 },
            { VoltageType.V45, 0x01 },
        };

        /// <summary>
        /// Creates a new buffer of the given length rather than wrapping an existing image.
        /// </summary>
        internal NY7OtpBuffer(long length, Otp targetOtp = null) : base(length)
        {
            TargetOtp = targetOtp;
        }
        internal NY7OtpBuffer(ByteBuffer buffer, Otp targetOtp = null) : base(buffer, 1, (byte)0)
        {
            TargetOtp = targetOtp;
        }
        int IWordBuffer.this[long index]
        {
            get
            {
                Stream.Position = index * 2;
                byte[] bytes = new byte[2];
                Stream.Read(bytes, 0, bytes.Length);
                return BitConverter.ToUInt16(bytes, 0);
            }
            set
            {
                Stream.Position = index * 2;
                Stream.WriteByte((byte)(value & 0x00FF));//Low byte
                Stream.WriteByte((byte)((value >> 8) & 0x00FF));//high byte
            }
        }

        public int HardwareChecksumWithoutRollingCode
        {
            get {
                // The mask is a no-op because CalculateChecksum already wraps at 18 bits.
                return (int)(CalculateChecksum & 0x3FFFF);
            }
        }

        public int CalculateChecksumWithRollingCode(int rolliingCode)
        {
            byte value3 = (byte)(rolliingCode & 0xFF),
                 value2 = (byte)((rolliingCode >> 8) & 0xFF),
                 value1 = (byte)((rolliingCode >> 16) & 0xFF),
                 value0 = (byte)((rolliingCode >> 24) & 0xFF);
            // The upper 16-bit half (value1 and value0 << 8) is added to the lower 16-bit half.
            int a_b_c_d = (value3 & 0xFF) + ((value2 & 0xFF) << 8) + ((value1 & 0xFF) | ((value0 & 0xFF) << 8));
            // a_b_c_d can reach 0x1FFFE. Shifting left by 6 lines it up with the 12-bit
            // instruction field of the sum, and the mask keeps bits 6-17.
            a_b_c_d = ((a_b_c_d << 6) & 0x03FFC0);
            // Example: a sum of 0x100 plus a rolling code of 0x00010002 (2 + 1 = 3, shifted to
            // 0xC0) gives 0x1C0, which yields 1.
            return (int)((HardwareChecksumWithoutRollingCode + a_b_c_d) & 0x03FF00) >> 8;
        }

        public int HardwareChecksum
        {
            get
            {
                // Bits 8-17 of the 18-bit sum are the 10-bit hardware checksum, the same bits the
                // rolling-code variant returns.
                return (int)((CalculateChecksum & 0x3FF00) >> 8);
            }
        }

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            double tolerance = 0;
            if (trimType == TrimType.RC_7_8M && TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                return new TrimFrequency(7812d * (100d + TrimOffset) / 100d, tolerance);
            return null;
        }

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            // Sets only bit 3 for HighFrequency.
            return (byte)(trimOptionItem == TrimOptionItem.HighFrequency ? 0x08 : 0x00);
        }

        public float TrimOffset { get; set; }

        int IOtpMaxRomSizeBuffer.MaxRomSize { set { _maxRomSize = value; } }

        private long CalculateChecksum 
        {
            get
            {
                // Both sizes drop 0x1000 bytes. The loop reads from byte 0, so the final 0x1000
                // bytes of the image are not summed. If Length is below 0x1000, or _maxRomSize is
                // unset, the matching loop does not run.
                long totalSize = this._maxRomSize - 0x1000;
                long programedSize = Length - 0x1000;
                long result = 0;
                for (int i = 0; i < programedSize; i += 2)
                {
                    long instruction;
                    // Byte offsets 0x1C, 0x1E, 0x96 and 0x98 are the starts of words 14, 15, 75
                    // and 76. These contribute zero both with and without a rolling code.
                    if (new int[] { 0x1C, 0x1E, 0x96, 0x98 }.Any(value => value == i)) 
                        instruction = 0;
                    else 
                    {
                        // Takes a 12-bit instruction from the low byte and the low nibble of the
                        // next byte.
                        instruction = ((this[i] & 0xFF) | ((this[(i + 1)] & 0x0F) << 8)) & 0xFFF;
                        // Each 16-byte block carries a 6-bit trim value: bits 4-6 of the block's
                        // byte 1 become bits 0-2, and bits 4-6 of byte 3 become bits 3-5. Example:
                        // block bytes 0x50 and 0x30 give 5 | 0x18 = 0x1D.
                        long highFreqTrimValue = ((this[((i / 16) * 16) + 1] & 0x70) >> 4 | (this[((i / 16) * 16) + 3] & 0x70) >> 1) & 0x3F;//trim value
                        instruction = (instruction << 6) | highFreqTrimValue;
                    }
                    // The addition binds before the &, so the running sum wraps at 18 bits.
                    result = (result + instruction & 0x3FFFF);
                }

                // Each unprogrammed 2-byte slot adds 0x3FFFF, which is the same as subtracting 1
                // modulo 2^18.
                for (long j = programedSize; j < totalSize; j += 2)
                    result = (result + 0x3FFFF) & 0x3FFFF;

                return result;
            }
        }

        VoltageType IOtpTrimVDDBuffer.TrimVDD
        {
            // Overwrites the whole of word 31 with the code 0 or 1.
            set { if (TRIM_VDD_COLLECTION.ContainsKey(value)) ((IWordBuffer)this)[31] = TRIM_VDD_COLLECTION[value]; }
        }
    }

    /// <summary>NOF9 Flash</summary>
    internal class NY8F9OtpBuffer : ByteBuffer, IOtpBuffer
    {
        protected Otp TargetOtp { get; }

        public NY8F9OtpBuffer(ByteBuffer buffer, Otp targetOtp = null) : base(buffer, 1, (byte)0)
        {
            TargetOtp = targetOtp;
        }

        public int HardwareChecksum
        {
            // This buffer has no hardware checksum and reports 0.
            get { return 0; }
        }

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        { 
            double tolerance = 0;
            if (trimType == TrimType.RC_7_8M && TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                return new TrimFrequency(7812d * (100d + TrimOffset) / 100d, tolerance);
            // RC_8M is a fixed 8192 and ignores TrimOffset.
            if (trimType == TrimType.RC_8M && TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                return new TrimFrequency(8192, tolerance);
            return null;
        }

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            return 0x00;
        }

        public float TrimOffset { get; set; }
    }

    /// <summary>NOFL Flash 8L and later</summary>
    internal class TELTENIXOtpBuffer : ByteBuffer, IOtpBuffer, IOtpTrimVDDBuffer
    {
        protected Otp TargetOtp { get; }

        /// <summary>
        /// Codes 0 and 1 fill bit 0 of byte 1945. V30 is also the fallback for unlisted voltages.
        /// </summary>
        private readonly Dictionary<VoltageType, byte> TRIM_VDD_COLLECTION = new Dictionary<VoltageType, byte>()
        {
            { VoltageType.V15, 0x00 },
            { VoltageType.V30, 0x01 },
        };
        public TELTENIXOtpBuffer(ByteBuffer buffer, Otp targetOtp = null) : base(buffer, 1, (byte)0)
        {
            TargetOtp = targetOtp;
        }

        public int HardwareChecksum
        {
            get { return 0; }
        }

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            double tolerance = 0;
            // When NFC is set, 5 percentage points are added to TrimOffset. For example, an offset
            // of 0 gives 7812 * 105 / 100 = 8202.6.
            if (trimType == TrimType.RC_7_8M && TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                return new TrimFrequency((7812d * (100d + TrimOffset + (NFC ? +5d : 0d)) / 100d), tolerance);
            if (trimType == TrimType.RC_8M && TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                return new TrimFrequency(8192F, tolerance);
            return null;
        }

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            return (byte)(trimOptionItem == TrimOptionItem.HighFrequency ? IHRC : 0);
        }

        public float TrimOffset { get; set; }

        /// <summary>
        /// Bits 1-2 of byte 1935.
        /// </summary>
        private byte IHRC
        { get { return (byte)((this[1935] >> 1) & 3); } }

        /// <summary>
        /// True when bit 5 of byte 1931 is clear.
        /// </summary>
        private bool NFC
        { get { return ((this[1931] >> 5) & 1) == 0; } }

        VoltageType IOtpTrimVDDBuffer.TrimVDD 
        { 
            set
            {
                // Clears bit 0 first so the OR below sets it fresh. The other bits of byte 1945
                // are kept.
                this[1945] = (byte)(this[1945] & ~1);
                this[1945] = (byte)(this[1945] | TRIM_VDD_COLLECTION[TRIM_VDD_COLLECTION.ContainsKey(value) ? value : VoltageType.V30]);
            } 
        }
    }
}
