/*
 * Shows ROM usage as used words over total words. Both numbers are looked up once and cached in
 * two fields that the display and raw forms share.
 */
using Quaneno.Bin.Core;
using BI = Quaneno.Bin.Core.OptionItem;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Core.ProjectOption
{
    /// <summary>
    /// ROMサイズ＆使用量
    /// </summary>
    internal class RomUsage : AbstractProjectOption
    {
        private int _used;
        private int _total;

        public RomUsage(IConfigImp config) : base(config)
        {
        }

        protected override string GetText(IConfigImp config, IBinFileWarp binfile)
        {
            // A zero total means the data is either not loaded yet or unavailable, so the lookup
            // is retried on each call until a total is found.
            if (_total == 0)
            {
                GetData(binfile);
            }

            if (_total == 0)
            {
                return string.Empty;
            }

            // Uses grouped decimals: used 1234 and total 65536 give "1,234 / 65,536 words".
            return string.Format("{0:#,#} / {1:#,#} words", _used, _total);
        }

        protected override string GetRawText(IConfigImp config, IBinFileWarp binfile)
        {
            if (_total == 0)
            {
                GetData(binfile);
            }

            if (_total == 0)
            {
                return string.Empty;
            }

            // The raw form is a lowercase hex pair: 1234 and 65536 give "4d2,10000".
            return string.Format("{0:x},{1:x}", _used, _total);
        }

        private void GetData(IBinFileWarp binfile)
        {
            IResult rtU = binfile.GetOption(BI.RomUsage);
            if (rtU == null)
            {
                return;
            }

            _used = rtU.GetValue();

            // Zero or missing usage leaves the total at zero, so both text forms come out empty.
            if (_used == 0)
            {
                return;
            }

            _total = 0;
            // Mask chips take their size from Micron or ASIC mask ROM bodies, and other mask types
            // leave the total at zero. Non-mask chips use the OTP body.
            if (binfile.GetChip().IsMaskChip)
            {
                IMaskRom msk = MaskRomManager.GetBody(binfile.GetChip().MaskPN);

                var msk2 = msk as IMicronMaskRom;
                if (msk2 != null)
                {
                    _total = msk2.RomSizeInWord;
                }
                else
                {
                    var asic = msk as AsicMaskRomBase;
                    if (asic != null)
                    {
                        _total = asic.RomSizeInWord;
                    }
                }
            }
            else
            {
                Otp otp = OtpManager.GetBody(binfile.GetChip().OtpPN);
                _total = otp.RomSizeInWord;
            }
        }
    }
}
