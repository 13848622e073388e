/*
 * Builds the display rules for the Valratra chip family. Each rule attaches to a row key from DP
 * and renames the row, forces its option text, or hides it. The rules are guarded by conditions on
 * pin I/O mode, option text or OTP target, and are combined with CondNot. The abstract Ny7RuleMap
 * holds the shared global and internal rules. Ny7ARuleMap and Ny7BRuleMap first call the base
 * GlobalItem and then add their own fixed option text.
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
    /// <summary>
    /// Shared rules for the Valratra family; each subclass adds fixed option text for its own chip after
    /// calling the base rules.
    /// </summary>
    internal abstract class Ny7RuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            Set(DP.PI_ToolVersion, new ChangeOpName("Asm Version"));

            this[DP.PWM] = new ChangeOpName("PWM Current");

            // One condition instance matches input pins without wakeup. It guards "-" text for
            // both the input-mode column and the register pull-high column.
            IRuleCondition cond2 = new OnPinTableIo(PinIoModeType.InputNoWakeup);
            Set(DP.Pin_InputMode, new ForceOptionText("-", cond2));
            Set(DP.Pin_RegisterPullHigh, new ForceOptionText("-", cond2));

            // Output pins get "-" in both sink columns, since this condition is shared by the two
            // rules.
            IRuleCondition cond1 = new OnPinTableIo(PinIoModeType.Output);
            Set(DP.Pin_LargeSink, new ForceOptionText("-", cond1));
            Set(DP.Pin_ConstantSink, new ForceOptionText("-", cond1));

            // The hide rule for the rolling-code row uses the negation of TargetOtp evaluated over
            // this config.
            IRuleCondition cond = new CondNot(new TargetOtp(config));
            Set(DP.PI_SupportRollingCode, new HideRule(cond));
            Set(DP.PI_AsmToolVersion, new HideRule(new OnTextEqual(OptionItem.PI_AsmVersion, "")));
        }

        protected override void InternalItem(IConfig config)
        {
            // Two rules sit on the same row, and each compares the PWM current text with a
            // different exact value. For a given text, at most one of them can match: "Ultra"
            // yields the B'1011' text and "Normal" yields B'0001'.
            Set(DP.MO_PwmCurrent, new ForceOptionText("Ultra (B'1011')", new OnTextEqual(OptionItem.PC_PwmCurrent, "Ultra")));
            Set(DP.MO_PwmCurrent, new ForceOptionText("Normal (B'0001')", new OnTextEqual(OptionItem.PC_PwmCurrent, "Normal")));

            // The row label depends on the wakeup option: "Disable" shows "Wakeup Status" and
            // "Enable" shows "Pull-High Control". GlobalItem also sets "-" on this same row for
            // input-no-wakeup pins.
            Set(DP.Pin_RegisterPullHigh, new ForceOptionText("Wakeup Status", new OnTextEqual(OptionItem.BO_Wakeup, "Disable")));
            Set(DP.Pin_RegisterPullHigh, new ForceOptionText("Pull-High Control", new OnTextEqual(OptionItem.BO_Wakeup, "Enable")));

            // Each of the four volume percentages maps to its own text carrying a binary code. For
            // example, a stored "83%" yields "83% (B'0111')".
            Set(DP.MO_PushPullOutputVolume, new ForceOptionText("50% (B'1101')", new OnTextEqual(OptionItem.MO_PushPullOutputVolume, "50%")));
            Set(DP.MO_PushPullOutputVolume, new ForceOptionText("66% (B'1010')", new OnTextEqual(OptionItem.MO_PushPullOutputVolume, "66%")));
            Set(DP.MO_PushPullOutputVolume, new ForceOptionText("83% (B'0111')", new OnTextEqual(OptionItem.MO_PushPullOutputVolume, "83%")));
            Set(DP.MO_PushPullOutputVolume, new ForceOptionText("100% (B'0010')", new OnTextEqual(OptionItem.MO_PushPullOutputVolume, "100%")));

            // The ramp speed text is keyed on the push-pull output volume option, not on a ramp
            // option. Ny7BRuleMap also sets this row in GlobalItem, with no condition.
            Set(DP.MO_PushPullRampUpDownSpeed, new ForceOptionText("50% (B'1101')", new OnTextEqual(OptionItem.MO_PushPullOutputVolume, "50%")));
        }

        /// <summary>
        /// This family adds no non-internal rules.
        /// </summary>
        protected override void NonInternalItem(IConfig config)
        {
        }
    }

    /// <summary>
    /// Adds two chip-specific texts on top of the shared rules, passing a null condition to each.
    /// </summary>
    internal class Ny7ARuleMap : Ny7RuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            // The base call comes first, so the shared rules are registered before this chip's own
            // rules.
            base.GlobalItem(config);

            Set(DP.MO_OutputSinkCurrent, new ForceOptionText("B'101'", null));
            Set(DP.MO_PwmPseudoBit, new ForceOptionText("12-bit (B'11')", null));
        }
    }

    internal class Ny7BRuleMap : Ny7RuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            base.GlobalItem(config);

            Set(DP.MO_OutputSinkCurrent, new ForceOptionText("B'011'", null));
            Set(DP.MO_PPBuffer, new ForceOptionText("B'11'", null));
            // This row also has a conditional rule in the base InternalItem.
            Set(DP.MO_PushPullRampUpDownSpeed, new ForceOptionText("Slowest(B'00')", null));
        }
    }
}
