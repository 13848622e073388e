/*
 * Wraps an option field so its result reads "used / total bytes" for the program ROM, with the
 * total as the result value; the wrapped field's own result is never queried. GetData loads both
 * numbers lazily on the first call and caches them in the field, so later calls reuse them while
 * the total is known.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.OptionFields;
using Quaneno.Core;

// ReSharper disable once CheckNamespace
namespace Quaneno.Bin.Html.Rules
{
    internal class ByteModeRomUsedField : AbstractRule
    {
        protected override IOptionField Execute(IOptionField orig)
        {
            return new Field(orig);
        }

        private class Field : OptionFieldAdapter
        {
            /// <summary>
            /// Used count read from the bin file's option and printed unchanged.
            /// </summary>
            private int _used;
            /// <summary>
            /// ROM size in bytes. Zero means not yet loaded or unknown, so each call retries the
            /// lookup.
            /// </summary>
            private int _total;

            public Field(IOptionField other) : base(other)
            {
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWrap binfile)
            {
                return new GeneralResult(GetText(binfile), _total);
            }

            private string GetText(IBinFileWrap binfile)
            {
                if (_total == 0)
                {
                    GetData(binfile);
                }

                // The total is still zero after the lookup when the usage option is missing, the
                // usage is zero, or no ROM body was found; that gives empty text. With "#,#", 1234
                // and 8192 print as "1,234 / 8,192 bytes".
                if (_total == 0)
                {
                    return string.Empty;
                }

                return string.Format("{0:#,#} / {1:#,#} bytes", this._used, this._total);
            }
            
            private void GetData(IBinFileWrap binfile)
            {
                var opt = binfile.GetOption(OptionItem.Burn_ROMFileUsedWordNumber);
                if (opt == null)
                {
                    return;
                }

                this._used = opt.GetValue();
                if (this._used == 0)
                {
                    return;
                }

                this._total = 0;
                if (binfile.GetChip().IsMaskChip)
                {
                    var mm = MaskRomManager.GetBody(binfile.GetChip().MaskPN) as IMicronMaskRom;
                    if (mm != null)
                    {
                        // Sizes are held in words, and doubling gives bytes, so 4096 words become
                        // 8192.
                        this._total = mm.RomSizeInWord * 2;
                    }
                }
                else
                {
                    var otp = OtpManager.GetBody(binfile.GetChip().OtpPN);
                    // OTP chips first try a mask ROM body under the OTP body's id and fall back to
                    // the OTP body's own size.
                    var mm = MaskRomManager.GetBody(otp.Id.ToString()) as IMicronMaskRom;
                    if (mm != null)
                    {
                        this._total = mm.RomSizeInWord * 2;
                    }
                    else
                    {
                        this._total = otp.RomSizeInWord * 2;
                    }
                }
            }
        }
    }
}
