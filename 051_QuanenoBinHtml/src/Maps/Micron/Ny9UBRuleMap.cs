/*
 * Builds the display rules for the Ny9UB chip. GlobalItem renames the tool version and IR current
 * rows and hides the rolling-code row based on a negated OTP check. It forces "-" into the pin
 * input-mode and output-initial columns for wake-up input pins, for "N/A" text, or for any of four
 * OTP pin types. The internal and non-internal rule sets are empty.
 */
using System;
using Micron.Cls;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;

namespace Quaneno.Bin.Html.Maps.Micron
{
    internal class Ny9UBRuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            Set(DP.PI_ToolVersion, new ChangeOpName("Asm Version"));

            IRuleCondition cond = new CondNot(new TargetOtp(config));
            Set(DP.PI_SupportRollingCode, new HideRule(cond));
            Set(DP.PI_AsmToolVersion, new HideRule(new OnTextEqual(OptionItem.PI_AsmVersion, "")));

            IRuleCondition cond1 = new OnPinTable<PinInputType>(OptionItem.Pin_type, PinInputType.Ipt_WakeUp);
            Set(DP.Pin_OutputInitial, new ForceOptionText("-", cond1));

            Set(DP.MO_IrCurrent, new ChangeOpName("Tx Current"));

            Set(DP.Pin_InputMode_NotHide, new ForceOptionText("-", new OnTextEqual(OptionItem.Pin_type, "N/A")));
            Set(DP.Pin_OutputInitial, new ForceOptionText("-", new OnTextEqual(OptionItem.Pin_OutDefault, "N/A")));

            // A single rule instance is shared by both columns. It matches a pin of any one of the
            // four OTP pin types.
            IRuleCondition condType = CondOr.Build(new OnPinTableType(PinType.OTPType1), new OnPinTableType(PinType.OTPType2), new OnPinTableType(PinType.OTPType3), new OnPinTableType(PinType.OTPType4));
            IRule rule = new ForceOptionText("-", condType);
            Set(DP.Pin_InputMode_NotHide, rule);
            Set(DP.Pin_OutputInitial, rule);
        }

        protected override void InternalItem(IConfig config)
        {
        }

        protected override void NonInternalItem(IConfig config)
        {
        }
    }
}
