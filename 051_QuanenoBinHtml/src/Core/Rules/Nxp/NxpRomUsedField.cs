/*
 * Wraps a field so it shows ROM use as used / total bytes. The used figure comes from the bin
 * file's last program address, and the total comes from the mask ROM or OTP body's word size
 * doubled. The numeric value of the result is the total.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Core.Rules.Nxp
{
    internal class NxpRomUsedField : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
           return new Field(orig);
        }

        private class Field : OptionFieldAdapter
        {
            private int _used;
            private int _total;

            public Field(IOptionField other) : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                return new OptionFields.GeneralResult(GetText(binfile), _total);
            }

            private string GetText(IBinFileWarp binfile)
            {
                // A zero total means the data is not loaded, so the lookup repeats on each call
                // until a total is found; while it stays zero the text is empty.
                if (_total == 0)
                {
                    GetData(binfile);
                }
                if (_total == 0)
                {
                    return string.Empty;
                }
                // For example, used 12345 and total 32768 give 12,345 / 32,768 bytes in a culture
                // that groups digits with commas.
                return string.Format("{0:#,#} / {1:#,#} bytes", _used, _total);
            }

            private void GetData(IBinFileWarp binfile)
            {
                IResult result = binfile.GetOption(OptionItem.LastProgramAddress);
                if (result == null)
                {
                    return;
                }

                _used = result.GetValue();
                // A zero last address stops here, leaving the total at zero and the text empty.
                if (_used == 0)
                {
                    return;
                }

                _total = 0; 

                if (binfile.GetChip().IsMaskChip)
                {
                    IMicronMaskRom body = MaskRomManager.GetBody(binfile.GetChip().MaskPN) as IMicronMaskRom;
                    if (body != null)
                    {
                        // Words are doubled to get bytes, so 16384 words make 32768 bytes.
                        _total = body.RomSizeInWord*2;
                        return;
                    }
                }
                else
                {
                    Otp otp = OtpManager.GetBody(binfile.GetChip().OtpPN);
                    _total = otp.RomSizeInWord*2;
                }
            }
        }
    }
}
