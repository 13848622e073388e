/*
 * Reports ROM usage as used over total, in words or bytes depending on the constructor flag. The
 * used count comes from the file's used-ROM option. The total comes from the OTP pack parent, the
 * expanded-ROM option on NY8A, or the mask or OTP part data. Both are fetched lazily on the first
 * text request and cached, with _total at -1 meaning not yet loaded or unavailable.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Html.ProjectOption
{
    internal class RomUsage : AbstractProjectOption
    {
        private int _used;

        /// <summary>
        /// Stays -1 when the file has no used-ROM option or reports zero used; then GetData runs
        /// again on each call and the display text is empty.
        /// </summary>
        private int _total = -1;

        private readonly bool _byteMode;

        public RomUsage(ConfigData config, bool byteMode) : base(config)
        {
            _byteMode = byteMode;
        }

        protected override string GetText(ConfigData config, IBinFileWrap binfile)
        {
            if (_total == -1) GetData(config, binfile);

            string head;
            // A zero total means the total is unknown, so only the used count is shown; used 1234
            // with total 4096 in word mode gives "1,234 / 4,096 words".
            if (_total == 0)
            {
                head = $"{_used:#,#} ";
            }
            else if (_total > 0)
            {
                head = $"{_used:#,#} / {_total:#,#} ";
            }
            else
            {
                return "";
            }

            if (_byteMode)
                head += "bytes";
            else
                head += "words";

            return head;
        }

        protected override string GetRawText(ConfigData config, IBinFileWrap binfile)
        {
            if (_total == -1) GetData(config, binfile);
            // Lowercase hex without padding: used 1234 and total 4096 give "4d2,1000", and a total
            // still at -1 prints as ffffffff.
            return $"{_used:x},{_total:x}";
        }

        private void GetData(ConfigData config, IBinFileWrap binfile)
        {
            IResult result = binfile.GetOption(OptionItem.UsedRom);
            if (result == null) return;

            _used = result.GetValue();
            if (_used == 0) return;

            _total = GetTotalSize(config, binfile);
        }

        private int GetTotalSize(ConfigData config, IBinFileWrap binfile)
        {
            if (binfile.GetChip().ChipFamily == ChipFamily.NY8A)
            {
                if (config.PackBinParentOTP != OtpId.UNKNOWN)
                {
                    return OtpManager.GetBody(config.PackBinParentOTP).SPIFlash.ROM;
                }
                else
                {
                    ITypeResult<ushort> usedTypeResult =
                        binfile.GetOption(OptionItem.ExpandUsedRom) as ITypeResult<ushort>;

                    if (usedTypeResult != null && usedTypeResult.Value != 0)
                    {
                        // The option value is scaled by 1024*1024 and divided by 8, so a value of
                        // 4 gives 524,288.
                        return (usedTypeResult.Value * 1024 * 1024) / 8;
                    }

                    return 0;
                }
            }

            // Mask parts report words from whichever of the two known mask types matches; any
            // other mask type gives 0, which shows the used count alone.
            if (binfile.GetChip().IsMaskChip)
            {
                IMaskRom target = MaskRomManager.GetBody(binfile.GetChip().MaskPN);

                IMicronMaskRom micronMaskRom = target as IMicronMaskRom;
                if (micronMaskRom != null)
                {
                    return micronMaskRom.ProgramRomSizeInWord;
                }

                AsicMaskRomBase asicMaskRomBase = target as AsicMaskRomBase;
                if (asicMaskRomBase != null)
                {
                    return asicMaskRomBase.RomSizeInWord;
                }

                return 0;
            }
            else
            {
                var otp = OtpManager.GetBody(binfile.GetChip().OtpPN);
                return otp.ProgramRomSizeInWord;
            }
        }
    }
}
