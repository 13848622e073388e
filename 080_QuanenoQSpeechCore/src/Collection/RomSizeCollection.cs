/*
 * Maps each IC body in a list supplied by a subclass to a ROM size, built lazily on the first
 * GetROMSize call. The collection itself holds the aligned sizes, while RomSizeByByte holds
 * unaligned sizes for OTP bodies only. Each body is resolved by its description, first as a mask
 * ROM and then as an OTP. Subclasses change the list or the size formulas.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Core;
    using Quaneno.Util;
    using System.Collections.Generic;

    public abstract class RomSizeCollection : Dictionary<ICBody, int>
    {
        internal Dictionary<ICBody, int> RomSizeByByte { get; } = new Dictionary<ICBody, int>();

        protected RomSizeCollection()
        {
        }

        protected abstract ICBody[] Bodys { get; }

        public int GetROMSize(ICBody body, bool sizeAlignment = true)
        {
            // If no body resolves, the dictionary stays empty and generation runs again on every
            // call.
            if (Count == 0 && Bodys.Length > 0)
            {
                GenerateRomSize();
            }

            // Mask ROM bodies never get a byte entry, so they return 0 on this path; unknown
            // bodies return 0 on either path.
            if (!sizeAlignment)
            {
                if (!RomSizeByByte.ContainsKey(body))
                {
                    return 0;
                }

                return RomSizeByByte[body];
            }

            if (!ContainsKey(body))
            {
                return 0;
            }

            return this[body];
        }

        /// <summary>
        /// Add throws on a repeated key, so Bodys must not list any body twice.
        /// </summary>
        protected virtual void GenerateRomSize()
        {
            foreach (var body in Bodys)
            {
                var mask = MaskRomManager.GetBody((body).GetDescription());
                if (mask != null && mask.Id != MaskRomId.UNKNOWN)
                {
                    Add(body, CalculateMaskRomSize(mask));
                }
                else
                {
                    var otp = OtpManager.GetBody((body).GetDescription());
                    if (otp.Id != OtpId.UNKNOWN)
                    {
                        Add(body, CalculateOtpRomSize(otp));
                        RomSizeByByte.Add(body, CalculateOtpRomSize(otp, false));
                    }
                }
            }
        }

        protected virtual int CalculateMaskRomSize(IMaskRom mask)
        {
            return mask.RomSizeInWord;
        }

        protected virtual int CalculateOtpRomSize(Otp otp, bool sizeAlignment = true)
        {
            // The base formula ignores sizeAlignment, so both dictionaries get equal values; for
            // example, a non-NY5 OTP of 10000 bytes gives (10000 - 4224) * 2 = 11552.
            return (otp.RomSizeInByte - (otp.Generation == ChipGeneration.NY5 ? 576 : 4224)) * 2;
        }
    }
}
