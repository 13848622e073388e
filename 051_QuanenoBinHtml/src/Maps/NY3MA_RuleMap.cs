/*
 * Registers the NY3-MA display rules, building on the shared NY3 global rules. GlobalItem runs the
 * base rules first, then relabels sentence options and the Sensing pin's name, and hides IO range
 * for SC pins. InternalItem adds the anti-noise debounce rule and makes motor items N/A when IMMO
 * is enabled. NonInternalItem ties pin items to pin type and the Pin1IoMode option, and makes
 * second-set debounce and trigger items N/A when mode-switch combination is enabled.
 */
using OP = Quaneno.Bin.Core.OptionItem;
namespace Quaneno.Bin.Html.Maps
{
    using Quaneno.Bin.Core;
    using ConfigData = Quaneno.Bin.Html.ConfigData;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Bin.Html.Rules;
    using Quaneno.Bin.Html.Rules.Ny3;
    using Quaneno.Bin.Html.RuleCondition;
    using Quaneno.Core;
    using Quaneno.Util;

    /// <summary>
    /// Rules of NY3-MA
    /// </summary>
    /// <remarks>
    /// Rule of NY3-MA is same as NY3-PD except listed below.
    ///   - OTP Generation is Rule X
    ///   - ONE_WIRE is not found
    /// </remarks>
    internal class NY3MA_RuleMap:NY3RuleMapBase
    {
        #region Methods

        /// <see cref="Rules.IRuleMap.GlobalItem"/>
        protected override void GlobalItem(ConfigData config)
        {
            // The base rules go in first, so the shared LVR and PWM anti-noise rules are
            // registered ahead of the MA-specific ones below.
            base.GlobalItem(config);

            // The three sentence options get MA labels: Sent_O3 shows as OUT3, Sent_Oky2 as OUT4
            // and Sent_Oky1 as O5.
            Set(DP.Sent_O3, Rule.ChangeOptionName("OUT3"));
            Set(DP.Sent_Oky2, Rule.ChangeOptionName("OUT4"));
            Set(DP.Sent_Oky1, Rule.ChangeOptionName("O5"));

            // Only Sensing pins are renamed to O5, which matches the Sent_Oky1 label above; pins
            // of other types keep their names for these two items.
            Set(DP.Pin_SinkCurrent, new ChangePinName("O5", When.PinType(PinType.Sensing)));
            Set(DP.Pin_OutputType, new ChangePinName("O5", When.PinType(PinType.Sensing)));

            Set(DP.Oky1Debounce2nd, Rule.ChangeOptionName("OKY Debounce"));
            Set(DP.Oky1TriggerMode2nd, Rule.ChangeOptionName("OKY Trigger Mode"));

            Set(DP.Sent_IoRange, Rule.Hide(When.PinType(PinType.SC)));
            Set(DP.Sent_IoRange_2nd, Rule.Hide(When.PinType(PinType.SC)));

            Set(DP.Misc_OKY1_MaxSentenceLength, new Ny3DbMaxSentenceRule());
            Set(DP.Misc_OKY2_MaxSentenceLength, new Ny3DbMaxSentenceRule());
        }

        /// <see cref="Rules.IRuleMap.InternalItem"/>
        protected override void InternalItem(ConfigData config)
        {
            Set(DP.AntiNoiseDebounce, new Ny3AntiNoiseDebounceRule());

            // One condition instance is shared by all three motor items, so they become N/A
            // together whenever the global IMMOEn option is Enable.
            IRuleCondition cond = When.GlobalOptionEqual(OP.IMMOEn, SwitchType.Enable);
            Set(DP.MotorOutput, Rule.ForceNa(cond));
            Set(DP.MotorSensorInput, Rule.ForceNa(cond));
            Set(DP.MotorRecoveringSignal, Rule.ForceNa(cond));
        }

        /// <see cref="Rules.IRuleMap.NonInternalItem"/>
        protected override void NonInternalItem(ConfigData config)
        {
            // True when mode switch is enabled or debounce type is disabled. For example,
            // Modeswitch Disable with DbncType Disable still gives true, so the toggle key shows
            // N/A.
            var keySwitchCond = new CondOr(
                When.GlobalOptionEqual(OP.Modeswitch, SwitchType.Enable),
                When.GlobalOptionEqual(OP.DbncType, SwitchType.Disable));
            Set(DP.ToggleOnOffKey, Rule.ForceNa(keySwitchCond));
            // With DbncType Disable both rules fire together: the toggle key is N/A and the toggle
            // itself reads as the Enable description.
            Set(DP.ToggleOnOff, new ForceOptionText(SwitchType.Enable.GetDescription(), 
                When.GlobalOptionEqual(OP.DbncType, SwitchType.Disable)));

            // SC and Capacitance pins hide their trigger, debounce, input, reset, sink and QIO
            // rows, and their output type is shown as fixed text instead.
            var otherInputs = new CondOr(
                When.PinType(PinType.SC),
                When.PinType(PinType.Capacitance));
            Set(DP.Pin_TriggerMode, Rule.Hide(otherInputs));
            Set(DP.Pin_Debounce, Rule.Hide(otherInputs));
            Set(DP.Pin_InputMode, Rule.Hide(otherInputs));
            Set(DP.Pin_InputType, Rule.Hide(otherInputs));
            Set(DP.Pin_TriggerFunction, Rule.Hide(otherInputs));
            Set(DP.Pin_Reset, Rule.Hide(otherInputs));
            Set(DP.Pin_SinkCurrent, Rule.Hide(otherInputs));
            Set(DP.Pin_QioOutputType, Rule.Hide(otherInputs));
            Set(DP.Pin_OutputType, new ForceOptionText("Busy - Low Active", otherInputs));

            Set(DP.ScInput, Rule.ForceNa(When.GlobalOptionEqual(OP.ClsType, SwitchType.Enable)));
            // Input-side rows become N/A when Pin1IoMode is Output, and output-side rows become
            // N/A when it is Input. These rules are registered in addition to the Hide rules above
            // for the same items.
            Set(DP.Pin_TriggerMode, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Output)));
            Set(DP.Pin_Debounce, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Output)));
            Set(DP.Pin_InputType, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Output)));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Output)));
            Set(DP.Pin_Reset, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Output)));
            Set(DP.Pin_OutputType, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Input)));
            Set(DP.Pin_SinkCurrent, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Input)));
            Set(DP.Pin_QioOutputType, Rule.ForceNa(When.OptionEqual(OP.Pin1IoMode, PinIoModeType.Input)));
            // Registered after the input-mode N/A rule on purpose, so sink current is governed by
            // this rule in modes where the N/A rule would otherwise apply.
            Set(DP.Pin_SinkCurrent, new Ny3SinkCurrentRule());// sink current laws over riding force na rule in disabled modes

            // With mode-switch combination enabled, the mode-switch items, the second pop
            // interrupt and every second-set debounce and trigger item for OKY1, OKY2 and IO1 to
            // IO4 become N/A.
            var switchCombinationKey = When.GlobalOptionEqual(OP.ModeSwCombin, SwitchType.Enable);
            Set(DP.ModeSwitchAs, Rule.ForceNa(switchCombinationKey));
            Set(DP.ModeSwitchKey, Rule.ForceNa(switchCombinationKey));
            Set(DP.Oky1Debounce2nd, Rule.ForceNa(switchCombinationKey));
            Set(DP.Oky2Debounce2nd, Rule.ForceNa(switchCombinationKey));
            Set(DP.IO1Debounce2nd, Rule.ForceNa(switchCombinationKey));
            Set(DP.IO2Debounce2nd, Rule.ForceNa(switchCombinationKey));
            Set(DP.IO3Debounce2nd, Rule.ForceNa(switchCombinationKey));
            Set(DP.IO4Debounce2nd, Rule.ForceNa(switchCombinationKey));
            Set(DP.Oky1TriggerMode2nd, Rule.ForceNa(switchCombinationKey));
            Set(DP.Oky2TriggerMode2nd, Rule.ForceNa(switchCombinationKey));
            Set(DP.IO1TriggerMode2nd, Rule.ForceNa(switchCombinationKey));
            Set(DP.IO2TriggerMode2nd, Rule.ForceNa(switchCombinationKey));
            Set(DP.IO3TriggerMode2nd, Rule.ForceNa(switchCombinationKey));
            Set(DP.IO4TriggerMode2nd, Rule.ForceNa(switchCombinationKey));
            Set(DP.PopInturrupt2nd, Rule.ForceNa(switchCombinationKey));

            // IO2 second-set rows also become N/A on a Pin1IoMode of Input tested for the IO pin
            // type, whatever the combination switch is set to.
            Set(DP.IO2Debounce2nd, Rule.ForceNa(When.PinOptionEqual(PinType.IO, OP.Pin1IoMode, PinIoModeType.Input)));
            Set(DP.IO2TriggerMode2nd, Rule.ForceNa(When.PinOptionEqual(PinType.IO, OP.Pin1IoMode, PinIoModeType.Input)));

            // The OKY1 second-set rows get the same extra N/A condition, tested for the Sensing
            // pin type.
            Set(DP.Oky1Debounce2nd, Rule.ForceNa(When.PinOptionEqual(PinType.Sensing, OP.Pin1IoMode, PinIoModeType.Input)));
            Set(DP.Oky1TriggerMode2nd, Rule.ForceNa(When.PinOptionEqual(PinType.Sensing, OP.Pin1IoMode, PinIoModeType.Input)));
        }

        #endregion
    }
}
