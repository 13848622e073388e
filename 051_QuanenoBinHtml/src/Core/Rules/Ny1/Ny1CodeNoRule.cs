/*
 * Replaces a field's text with a code number built from configuration and the bin file. The number
 * is the part name (the recommended OTP id for OTP builds, otherwise the chip name), a hyphen, the
 * configured code number, and a version letter shifted to match the supply voltage. The base
 * result is still fetched and kept under the new text.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core.Exceptions;
using Quaneno.Bin.Html.Core.OptionFields;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Core.Rules.Ny1
{
    internal class Ny1CodeNoRule : AbstractRule
    {
        private readonly IConfigImp _config;

        public Ny1CodeNoRule(IConfigImp config)
        {
            _config = config;
        }

        protected override IOptionField Execute(IOptionField orig)
        {
            return new NorriTecCodeNo(orig, _config);
        }

        private class NorriTecCodeNo : OptionFieldAdapter
        {
            private readonly IConfigImp _config;

            public NorriTecCodeNo(IOptionField other, IConfigImp config)
                : base(other)
            {
                _config = config;
            }

            public override IResult GetOption(IGetOptionable target, IBinFileWarp binfile)
            {
                var text = GetText(_config, binfile);
                var others = base.GetOption(target, binfile);
                
                return new ChangeTextResult(text,others);
            }

            string GetText(IConfigImp config, IBinFileWarp binfile)
            {
                // The config passed in must also implement ICoderConfig, or this cast throws
                // InvalidCastException.
                var coderConfig = (ICoderConfig) config;
                string ic = GetCodePn(coderConfig, binfile);
                char codeVer = GetCodeVer(coderConfig.CodeVer, coderConfig.Vdd);
                return string.Format("{0}-{1}{2}", ic, coderConfig.CodeNumber, codeVer);
            }

            /// <summary>
            /// Moves the letter forward by the fewest steps (0 to 2) so that its position modulo 3
            /// matches the voltage slot 0, 1 or 2. Example: 'C' with OptionThreeV has index 2
            /// against slot 0, so the slot becomes 3 and 'C' moves one step to 'D'. 'B' with
            /// OptionTenV moves from index 1 to slot 2, giving 'C'. The index uses the uppercase
            /// form, but the letter is shifted in its own case.
            /// </summary>
            private char GetCodeVer(char ch, VoltageType vdd)
            {
                // A voltage other than these three makes the dictionary indexer throw
                // KeyNotFoundException.
                var vdd2Seq = new Dictionary<VoltageType, int> {{VoltageType.OptionThreeV, 0}, {VoltageType.OptionFiveV, 1}, {VoltageType.OptionTenV, 2}};
                var seqIndex = vdd2Seq[vdd];
                var chIndex = (char.ToUpper(ch)   - 'A') % 3;

                if (chIndex != seqIndex)
                {
                    if (chIndex > seqIndex)
                    {
                        seqIndex += 3;
                    }
                    ch = (char) (ch + (seqIndex - chIndex));
                }
                return ch;
            }

            string GetCodePn(ICoderConfig config, IBinFileWarp binfile)
            {
                // OTP builds require a recommended OTP, and Undefined raises
                // NoRecommendedIcException.
                if (config.BuildType == BuildType.Otp)
                {
                    var otp = binfile.GetRecommendedOtp();
                    if (otp == OtpId.Undefined)
                    {
                        throw new NoRecommendedIcException(NoRecommendedIcException.IcType.Otp);
                    }
                    return otp.ToString();
                }      
                return binfile.GetChip().ChipName;
            }
        }
    }
}
