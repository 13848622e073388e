/*
 * Wraps an NY8-series OTP image as a byte buffer with 16-bit word access and derives trim settings
 * from the option area at its end. That area is the last 32 bytes, or 64 when any chip in the
 * target's same group is G2, and the option start word is (Length - size) / 2. For example, a
 * 4096-byte image gives word 2032 for 32 bytes and word 2016 for 64. GetTrimFrequency and
 * GetTrimOption decode oscillator source bits from option words and pick frequencies from fixed
 * tables, or hand off to the target's download information for the NY8B064GS and NY8A064GS groups.
 * The TrimVDD setter writes the voltage code back into option word 9.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class NY8OtpBuffer : ByteBuffer, IWordBuffer, IOtpBuffer, IOtpTrimVDDBuffer
    {
        protected Otp TargetOtp { get; }

        protected OtpId SourceId { get; }

        /// <summary>
        /// Source code decoded once during construction. HighFrequency uses it instead of the live
        /// value for alpha-revision chips in the NY8A050F group, so later edits of the option word
        /// do not change their frequency.
        /// </summary>
        protected byte OriginalHighFrequencySource { get; }

        protected int OptionSizeByByte
        {
            get; 
        } = 32;

        /// <summary>
        /// Keyed by the 0–3 source code. HighFrequency takes Item1 when bit 6 of option word 9 is
        /// set and Item2 when it is clear, while VRC always takes Item1.
        /// </summary>
        private readonly Dictionary<byte, Tuple<int, int>> NEBULIZER_FREQUENCY_COLLECTION = new Dictionary<byte, Tuple<int, int>>
        {
            { 0, Tuple.Create(6640,7031) },
            { 1, Tuple.Create(7812,7812) },
            { 2, Tuple.Create(10156,9375) },
            { 3, Tuple.Create(15625,15625) },
        };
        /// <summary>
        /// Frequencies for non-nebulizer chips outside G2, keyed by HighFrequencySource; a missing
        /// key falls back to 1.
        /// </summary>
        private readonly Dictionary<byte, int> FIRST_NORMAL_FREQUENCY_COLLECTION = new Dictionary<byte, int>()
        {
            { 0, 9765 },
            { 1, 7812 },
            { 2, 9765 }
        };
        /// <summary>
        /// G2 counterpart of the table above; it has no entry for source 2.
        /// </summary>
        private readonly Dictionary<byte, int> SECOND_NORMAL_FREQUENCY_COLLECTION = new Dictionary<byte, int>()
        {
            { 0, 11719 },
            { 1, 7812 }
        };

        /// <summary>
        /// Codes that the TrimVDD setter writes into bits 0–1 of option word 9.
        /// </summary>
        private readonly Dictionary<VoltageType, byte> TRIM_VDD_COLLECTION = new Dictionary<VoltageType, byte>()
        {
            { VoltageType.V30, 0 },
            { VoltageType.V45, 1 },
            { VoltageType.V50, 3 }
        };

        internal NY8OtpBuffer(ByteBuffer buffer, OtpId sourceId, Otp targetOtp = null) : base(buffer, 1, 0)
        {
            TargetOtp = targetOtp;
            SourceId = sourceId;

            // This is decoded before OptionSizeByByte is set below, so the read locates the option
            // area with the 32-byte default. Reordering these lines changes which word is read for
            // 64-byte chips.
            OriginalHighFrequencySource = HighFrequencySource;

            // 新世代機種的選項區較大
            OptionSizeByByte = OtpManager.GetRealSameGroup(TargetOtp.Id)
                .Select(id => OtpManager.GetBody(id))
                .Any(otp => otp.Generation == ChipGeneration.G2) ? 64 : 32;
        }

        // by Word
        int IWordBuffer.this[long index]
        {
            // The word index maps to byte offset index * 2, and the two bytes read there are
            // combined into an unsigned 16-bit value.
            get
            {
                Stream.Position = index * 2;
                byte[] buffer = new byte[2];
                Stream.Read(buffer, 0, buffer.Length);

                return BitConverter.ToUInt16(buffer, 0);
            }

            set
            {
                // Stores the low byte first, then the high byte, keeping only the low 16 bits of
                // value. Example: 0x1234 writes 0x34 then 0x12.
                Stream.Position = index * 2;
                Stream.WriteByte((byte)(value & 0xFF));
                Stream.WriteByte((byte)((value >> 8) & 0xFF));
            }
        }

        // by Word
        private long OptionStartAddressByWord => (this.Length - this.OptionSizeByByte) / 2;

        public int HardwareChecksum => 0;

        /// <summary>
        /// Returns null for any type other than IVRC, FVRC or VRC, or when the target has no
        /// tolerance for that type, including when TargetOtp is null.
        /// </summary>
        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            double tolerance = 0.0d;
            if (trimType == TrimType.IVRC)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) ?? false)
                {
                    int frequency = this.HighFrequency;
                    // For the NY8B064GS and NY8A064GS groups, download information can replace the
                    // table frequency with one computed from the whole image and the option start
                    // word.
                    if ((new OtpId[] { OtpId.NY8B064GS, OtpId.NY8A064GS }).Any(item => OtpManager.GetRealSameGroup(item).Contains(TargetOtp.Id)))
                    {
                        if (TargetOtp.OtpDownloadInformation?.IHRCTrimInformation != null)
                        {
                            frequency = TargetOtp.OtpDownloadInformation.IHRCTrimInformation.GetFrequency(this.ToArray(), OptionStartAddressByWord);
                        }
                    }

                    // Only IVRC applies TrimOffset, as a percent. Example: a 9765 Hz base with
                    // TrimOffset 2.0 gives 9765 * 102 / 100 = 9960.3.
                    return new TrimFrequency(frequency * (100.0d + TrimOffset) / 100.0d, tolerance);
                }
            }
            else if (trimType == TrimType.FVRC)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) ?? false)
                {
                    // For NY8A054C, a clear bit 0 in the buffer's value at Length - 20 sets the
                    // tolerance to 1.0; the frequency itself is fixed at 8192.
                    if (TargetOtp.Id == OtpId.NY8A054C && (this[Length - 32 + 12] & 0x0001) == 0)
                        tolerance = 1.0d;
                    return new TrimFrequency(8192.0d, tolerance);
                }
            }
            else if (trimType == TrimType.VRC)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) ?? false)
                {
                    if ((new OtpId[] { OtpId.NY8B064GS, OtpId.NY8A064GS }).Any(item => OtpManager.GetRealSameGroup(item).Contains(TargetOtp.Id)))
                    {
                        if (TargetOtp.OtpDownloadInformation?.VHRCTrimInformation != null)
                        {
                            return new TrimFrequency(TargetOtp.OtpDownloadInformation.VHRCTrimInformation.GetFrequency(this.ToArray(), OptionStartAddressByWord), tolerance);
                        }
                    }

                    // Outside that hand-off, the frequency follows the IV frequency option code. A
                    // code missing from the nebulizer table falls back to 0, and Item1 is used
                    // whatever bit 6 holds.
                    byte muxControl = this.GetTrimOption(TrimOptionItem.IVFrequency);
                    if (!NEBULIZER_FREQUENCY_COLLECTION.ContainsKey(muxControl))
                        muxControl = 0;
                    return new TrimFrequency(NEBULIZER_FREQUENCY_COLLECTION[muxControl].Item1, tolerance);
                }
            }
            return null;
        }

        /// <summary>
        /// Decodes codes for IVFrequency and HighFrequency only; the 064GS groups hand off to
        /// download information first when it is present.
        /// </summary>
        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            if (trimOptionItem == TrimOptionItem.IVFrequency)
            {
                if ((new OtpId[] { OtpId.NY8B064GS, OtpId.NY8A064GS }).Any(item => OtpManager.GetRealSameGroup(item).Contains(TargetOtp.Id)))
                {
                    if (TargetOtp.OtpDownloadInformation?.VHRCTrimInformation != null)
                    {
                        return TargetOtp.OtpDownloadInformation.VHRCTrimInformation.GetCommnad(this.ToArray(), OptionStartAddressByWord);
                    }
                }

                // 擴頻雙頻機種
                if (DUAL_FREQUENCY_BODY)
                    return (byte)((((IWordBuffer)this)[OptionStartAddressByWord] >> 12) & 3);

                // Reached when neither the hand-off nor the dual-frequency bits apply.
                // Dual-frequency chips return bits 12–13 of the first option word instead, so a
                // word of 0x2000 gives 2.
                return 0;
            }
            else if (trimOptionItem == TrimOptionItem.HighFrequency)
            {
                if ((new OtpId[] { OtpId.NY8B064GS, OtpId.NY8A064GS }).Any(item => OtpManager.GetRealSameGroup(item).Contains(TargetOtp.Id)))
                {
                    if (TargetOtp.OtpDownloadInformation?.IHRCTrimInformation != null)
                    {
                        return TargetOtp.OtpDownloadInformation.IHRCTrimInformation.GetCommnad(this.ToArray(), OptionStartAddressByWord);
                    }
                }

                // 擴頻雙頻機種
                if (DUAL_FREQUENCY_BODY)
                    return (byte)(((((IWordBuffer)this)[OptionStartAddressByWord] >> 3) & 7) == 0 ? 10 : 9);

                // 非新世代機種，直接使用 HighFrequencySource
                if (!OtpManager.GetRealSameGroup(TargetOtp.Id)
                .Select(id => OtpManager.GetBody(id))
                .Any(otp => otp.Generation == ChipGeneration.G2))
                    return HighFrequencySource;

                // G2 chips decode bits 3–5 of the first option word: all clear gives 10, anything
                // else gives 9. Example: 0x0008 gives 9. Dual-frequency chips use the same rule
                // above.
                return (byte)(((((IWordBuffer)this)[OptionStartAddressByWord] >> 3) & 7) == 0 ? 10 : 9);
            }
            // Any item other than IVFrequency and HighFrequency gives 0.
            return 0;
        }

        /// <summary>
        /// Percent applied by GetTrimFrequency to IVRC only; no range is enforced here, unlike
        /// ConfigData.TrimOffset.
        /// </summary>
        public float TrimOffset { get; set; }

        // 擴頻雙頻機種
        private bool DUAL_FREQUENCY_BODY => OtpManager.GetRealSameGroup(TargetOtp.Id)
                .Select(id => OtpManager.GetBody(id))
                .Any(otp => otp.OtpDownloadInformation != null && otp.OtpDownloadInformation.Options
                .Any(option => option.Name == "VHRC_TRIM"));

        /// <summary>
        /// True when any chip in the target's same group carries the Nebulizer markup. Like the
        /// dual-frequency check, it is recomputed from OtpManager on every access.
        /// </summary>
        private bool NEBULIZER_BODY =>
            OtpManager.GetRealSameGroup(TargetOtp.Id)
                .Select(id => OtpManager.GetBody(id))
                .Any(otp => otp.Supports(OtpMarkup.Nebulizer));


        /// <summary>
        /// True only for the NY8PMT4294S group.
        /// </summary>
        private bool PROPINQUITY_NEBULIZER_BODY =>
            OtpManager.GetRealSameGroup(TargetOtp.Id).Any(id => new OtpId[] { OtpId.NY8PMT4294S }.Contains(id));

        /// <summary>
        /// Nebulizer chips look up the 0–3 source in the nebulizer table, with unknown codes
        /// falling back to 1, and choose Item1 or Item2 by bit 6 of option word 9. Example: source
        /// 2 gives 10156 with the bit set and 9375 without it. Other chips use the G2 or
        /// first-generation table, where unknown sources again fall back to 1.
        /// </summary>
        private int HighFrequency
        {
            get
            {
                if (NEBULIZER_BODY)
                {
                    byte source = OtpManager.GetRealSameGroup(OtpId.NY8A050F).Contains(TargetOtp.Id) && TargetOtp.Revision == ChipRevision.Alpha ? OriginalHighFrequencySource : HighFrequencySource;
                    byte muxControl = (byte)(NEBULIZER_FREQUENCY_COLLECTION.ContainsKey(source) ? source : (byte)1);
                    return ((((IWordBuffer)this)[OptionStartAddressByWord + 9] >> 6) & 1) != 0 ?
                        NEBULIZER_FREQUENCY_COLLECTION[muxControl].Item1 :
                        NEBULIZER_FREQUENCY_COLLECTION[muxControl].Item2;
                }
                else
                {
                    var collection = OtpManager.GetRealSameGroup(TargetOtp.Id)
                    .Select(id => OtpManager.GetBody(id))
                    .Any(otp => otp.Generation == ChipGeneration.G2) ? SECOND_NORMAL_FREQUENCY_COLLECTION : FIRST_NORMAL_FREQUENCY_COLLECTION;

                    var source = collection.ContainsKey(HighFrequencySource) ? HighFrequencySource : (byte)1;

                    return collection[source];
                }
            }
        }

        /// <summary>
        /// Decodes the first option word in one of three ways. Nebulizer chips without dual
        /// frequency take bits 12–13 (0–3). Chips outside the NY8PMT4294S group map bits 3–5 to 0
        /// when all are clear and to 1 otherwise. That group takes bit 13 plus one (1 or 2).
        /// Example: word 0x2008 gives 2, 1 and 2 respectively.
        /// </summary>
        private byte HighFrequencySource =>
            NEBULIZER_BODY && !DUAL_FREQUENCY_BODY ?
                (byte)((((IWordBuffer)this)[OptionStartAddressByWord] >> 12) & 3) :
                    !PROPINQUITY_NEBULIZER_BODY ? (byte)(((((IWordBuffer)this)[OptionStartAddressByWord] >> 3) & 7) == 0 ? 0 : 1) :
                        (byte)(((((IWordBuffer)this)[OptionStartAddressByWord] >> 13) & 1) + 1);


        /// <summary>
        /// Write-only: clears bits 0–1 of option word 9, then ORs in the mapped code, leaving the
        /// other bits untouched. Example: V50 writes 3.
        /// </summary>
        VoltageType IOtpTrimVDDBuffer.TrimVDD
        {
            set
            {
                ((IWordBuffer)this)[OptionStartAddressByWord + 9] &= unchecked((ushort)~((0x3))); // Clear bits
                ((IWordBuffer)this)[OptionStartAddressByWord + 9] |= unchecked((ushort)(TRIM_VDD_COLLECTION[!TRIM_VDD_COLLECTION.ContainsKey(value) ? VoltageType.Original : value]));
            }
        }
    }
}
