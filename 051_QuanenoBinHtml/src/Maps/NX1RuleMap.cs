/*
 * Sets up the display rules for NX1 chips, all in the global pass. It renames options and hides
 * rows depending on pin IO modes or the target OTP id. It also gives the ROM usage row a byte-mode
 * field and forces the project note when the binary carries a matching license. Each condition is
 * a small IRuleCondition evaluated against the option source and the wrapped binary file.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Bin.Core;
using Quaneno.Core;
using System.Linq;



namespace Quaneno.Bin.Html.Maps
{
    internal class NX1RuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(ConfigData config)
        {
            Set(DP.PI_ToolVersion, Rule.ChangeOptionName("C-Compiler Version", When.True));
            Set(DP.PI_RomUsage, new ByteModeRomUsedField());
            Set(DP.MO_HighOscFreq, Rule.ChangeOptionName("High Clock Source", When.True));
            Set(DP.MO_LowOscFreq, Rule.ChangeOptionName("Low Clock Source", When.True)); 
            Set(DP.SystemClock, Rule.ChangeOptionName("High Clock Frequency", When.True));
            // The rename applies only when the OTP group is one of NX1_30P. Each group becomes its
            // own When.OtpGroupIs condition, and CondOr combines them.
            Set(DP.MO_SPI0_VDD_Voltage, Rule.ChangeOptionName("ADC_VDD", new CondOr(OtpGroup.NX1_30P.Select(When.OtpGroupIs).ToArray())));

            // The pin type text is forced to "IO" when P0 mode is IO. The two SPI IO mode rows
            // below are hidden by the same kind of equality test on their own options.
            Set(DP.Pin_Type, Rule.ForceText("IO", When.OptionEqual<PinIoModeType>(OptionItem.MO_P0Mode, PinIoModeType.IO)));
            Set(DP.MO_SPI0IOMode, Rule.Hide(When.OptionEqual<PinIoModeType>(OptionItem.SPI0IOMode, PinIoModeType.IO)));
            Set(DP.MO_SPI1IOMode, Rule.Hide(When.OptionEqual<PinIoModeType>(OptionItem.SPI1IOMode, PinIoModeType.IO)));
            // This condition is built once from config, when the map is set up, and compares the
            // target OTP id with NX1.OTP_NORMAL. It drives the hiding of the voice recognition
            // row.
            var cond = When.TargetOtpId(config, NX1.OTP_NORMAL); 
            Set(DP.MO_CyberonVR, Rule.Hide(cond));
            // The note joins the text of message M0001 with a license fee line, separated by an
            // HTML line break. It is forced only when HasLicenseCondition holds.
            Set(DP.PI_Note, Rule.ForceText("1. " + MessageFactory.GetText(MessageCode.M0001) + " <br />2. An additional license fee will be charged for each NX1 IC with the use of Cyberon Voice Recognition.", new HasLicenseCondition() ));
        }

        /// <summary>
        /// True when any license in the binary has exactly the company name compared below. The
        /// loop stops at the first match, and an empty license list gives false.
        /// </summary>
        class HasLicenseCondition : IRuleCondition
        {
            public bool True(IGetOptionable target, IBinFileWrap binfile)
            {
                foreach (var license in binfile.Licenses)
                {
                    if (license.CompanyName == "Cyberon")
                    {
                        return true;
                    }
                }
                return false;
            }
        }


        /// <summary>
        /// True only when the MO_X32kHzType option exists, is an ITypeResult&lt;OscillatorType&gt;,
        /// and its value equals the type given to the constructor. A missing option or a result of
        /// another type gives false instead of throwing.
        /// </summary>
        class HighOscSelect : IRuleCondition
        {
            readonly OscillatorType _oscType;
            public HighOscSelect(OscillatorType oscType)
            {
                _oscType = oscType;
            }
            public bool True(IGetOptionable target, IBinFileWrap binfile)
            {
                var result = binfile.GetOption(OptionItem.MO_X32kHzType);
                if (result == null)
                {
                    return false;
                }
                var type = result as ITypeResult<OscillatorType>;
                if (type == null)
                {
                    return false;
                }
                return type.Value == _oscType;
            }
        }

        /// <summary>
        /// NX1 has no rules that differ between internal and non-internal output, so both of these
        /// passes register nothing.
        /// </summary>
        protected override void InternalItem(ConfigData config)
        {
        }
        protected override void NonInternalItem(ConfigData config)
        {

        }
    }
}
