/*
 * Base for section subtitle fields. GetOption gathers the section count, an optional maximum
 * section count, and mask and OTP ROM usage and limits, then wraps them in a TitleResult that
 * renders the subtitle. Subclasses decide how sections are counted and how the raw OTP limit is
 * adjusted. A usage of -1 acts as a marker that hides that part of the text.
 */
using System.Text;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.Core.Util;

namespace Quaneno.Bin.Html.Core.OptionFields.Misc
{
    internal abstract class SectionSubTitleField : AbstractOptionField
    {
        private readonly IConfig _config;
        /// <summary>
        /// Nullable so a subclass can leave out the option holding the maximum section count; the
        /// maximum then stays 0 and no " / max" suffix is shown.
        /// </summary>
        private readonly OptionItem? _maxSectionCount;

        protected SectionSubTitleField(IConfig config, OptionItem? maxSectionCount = null)
        {
            _config = config;
            _maxSectionCount = maxSectionCount;
        }
        public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
        {
            int sectCount = GetSectionCount(binfile);

            int maskRomMax = RomSizeInWord.GetMaskMax(binfile);
            int otpRomMax = RomSizeInWord.GetOtpMax(binfile, _config);

            int maskRomUsed = RomSizeInWord.GetMaskUsed(binfile);
            int otpRomUsed = RomSizeInWord.GetOtpUsed(binfile);

            // An OTP limit of zero, or a mask limit of zero or less, sets that usage to -1, which
            // GetText skips.
            if (otpRomMax == 0)
                otpRomUsed = -1;
            if (maskRomMax <= 0)
                maskRomUsed = -1;

            int maxSectCount = 0;
            if (_maxSectionCount != null)
            {
                var result = binfile.GetOption(_maxSectionCount.Value);
                if (result != null)
                    maxSectCount = result.GetValue();
            }

            // The adjustment runs only for a non-zero limit and after the hide check above, so a
            // limit that shrinks to zero or below here is still shown.
            if (otpRomMax != 0)
                otpRomMax = FixOtpRomSize(otpRomMax, _config, binfile);

            return new TitleResult(sectCount, maxSectCount, maskRomUsed, maskRomMax, otpRomUsed, otpRomMax);
        }

        #region Abstract
        protected abstract int FixOtpRomSize(int otpRomSize, IConfig config, IBinFileWarp binfile);
        protected abstract int GetSectionCount(IBinFileWarp binfile);
        #endregion
        private class TitleResult : IResult
        {
            readonly int _sectionCount;
            readonly int _maxSectCount;
            readonly int _evused;
            readonly int _maxev;
            readonly int _otpused;
            readonly int _maxotp;
            readonly string _maxString = "";

            public TitleResult(int sectionCount, int maxSectCount, int evused, int maxev, int otpused, int maxotp)
            {
                _sectionCount = sectionCount;
                _maxSectCount = maxSectCount;
                _evused = evused;
                _maxev = maxev;
                _otpused = otpused;
                _maxotp = maxotp;

                if (maxSectCount > 0)
                {
                    _maxString = string.Format(" / {0}", maxSectCount);
                }
            }

            #region IResult Members

            /// <summary>
            /// Example: 3 sections, maximum 8, mask 0x100 of 0x800 and OTP hidden give "( Section
            /// Count: 3 / 8 ) ( Rom Usage:IC = 100H / 800H )". With both ROM parts hidden, the
            /// second group is just "( )".
            /// </summary>
            public string GetText()
            {
                StringBuilder strBuilder = new StringBuilder();

                if (_sectionCount >= 0)
                    strBuilder.AppendFormat("( Section Count: {0}{1} ) ", _sectionCount, _maxString);

                strBuilder.Append("( ");

                if (_evused >= 0)
                    strBuilder.AppendFormat("Rom Usage:IC = {0:X}H / {1:X}H ", _evused, _maxev);

                // The separator appears only when both ROM parts are shown.
                if (_evused >= 0 && _otpused >= 0)
                    strBuilder.Append("; ");


                if (_otpused >= 0)
                    strBuilder.AppendFormat("OTP = {0:X}H / {1:X}H ", _otpused, _maxotp);
                strBuilder.Append(")");

                return strBuilder.ToString();
            }

            /// <summary>
            /// Carries no numeric value; the content is in GetText and GetRawText.
            /// </summary>
            public int GetValue()
            {
                return 0;
            }

            #endregion
            #region IResult Members


            /// <summary>
            /// Gives six comma-separated lower-case hex fields in constructor order; a -1 marker
            /// prints as ffffffff.
            /// </summary>
            public string GetRawText()
            {
                return string.Format("{0:x},{1:x},{2:x},{3:x},{4:x},{5:x}",
                    _sectionCount,
                    _maxSectCount,
                    _evused, _maxev, _otpused, _maxotp);
            }

            #endregion
        }
    }
}
