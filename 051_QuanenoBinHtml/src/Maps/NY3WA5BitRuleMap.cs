/*
 * Builds the NY3WA5 rule table by overriding three hooks of NY3RuleMapBase, each of which
 * registers rules against DP item keys through Set. GlobalItem keeps the base's global rules and
 * then adds renames to O3 and maximum-sentence rules. InternalItem adds only an anti-noise
 * debounce rule. NonInternalItem attaches conditional rules, mostly ForceNa, whose conditions read
 * global options, the current pin's IO mode, or a named pin's IO mode.
 */
using Quaneno.Bin.Html.OptionFields.Ny3;
using Quaneno.Bin.Html.Rules.Ny3;
using Quaneno.Bin.Html.RuleCondition.details;
using Quaneno.Bin.Html.Rules;
using Quaneno.Util;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Tools;

namespace Quaneno.Bin.Html.Maps
{
    class NY3WA5BitRuleMap : NY3RuleMapBase
    {
        protected override void GlobalItem(ConfigData config)
        {
            // The base call comes first, so the base's global rules are registered before the
            // renames and sentence-length rules below.
            base.GlobalItem(config);
            Set(DP.Sent_Oky1, Rule.ChangeOptionName("O3"));
            Set(DP.Oky1TriggerMode2nd, Rule.ChangeOptionName("OKY Trigger Mode"));
            Set(DP.Oky1Debounce2nd, Rule.ChangeOptionName("OKY Debounce"));
            // ChangePinName applies only when the pin type is OKY1, so other pins keep their names
            // for these two items.
            Set(DP.Pin_OutputType, new ChangePinName("O3", When.PinType(PinType.OKY1)));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O3", When.PinType(PinType.OKY1)));
            Set(DP.Misc_OKY1_MaxSentenceLength, new Ny3DbMaxSentenceRule());
            Set(DP.Misc_OKY2_MaxSentenceLength, new Ny3DbMaxSentenceRule());
        }

        protected override void InternalItem(ConfigData config)
        {
            Set(DP.AntiNoiseDebounce, new Ny3AntiNoiseDebounceRule());
        }

        protected override void NonInternalItem(ConfigData config)
        {
            // All three motor items share one condition, which is true when the global
            // WriteProtection option equals On.
            var woaFormat = When.GlobalOptionEqual(OptionItem.WriteProtection, SwitchType.On);
            Set(DP.MotorOutput, Rule.ForceNa(woaFormat));
            Set(DP.MotorSensorInput, Rule.ForceNa(woaFormat));
            Set(DP.MotorRecoveringSignal, Rule.ForceNa(woaFormat));

            // The condition holds if either side is true. For example, with ToggleOnOffFunction
            // Off and SlowThreeLevelPlay Off, it holds because of the second test.
            var toggleOnOffEnable = new CondOr(
                When.GlobalOptionEqual(OptionItem.ToggleOnOffFunction, SwitchType.On),
                When.GlobalOptionEqual(OptionItem.SlowThreeLevelPlay, SwitchType.Off));
            Set(DP.ToggleOnOffKey, Rule.ForceNa(toggleOnOffEnable));
            // The forced text is the enum description of SwitchType.On, not a fixed literal, so it
            // follows that description. It uses the same SlowThreeLevelPlay Off test that appears
            // in the condition above.
            Set(DP.ToggleOnOff,
                new ForceOptionText(EnumEx.GetDescription(SwitchType.On),
                    When.GlobalOptionEqual(OptionItem.SlowThreeLevelPlay, SwitchType.Off)));
            Set(DP.ScInput, Rule.ForceNa(When.GlobalOptionEqual(OptionItem.ScFunction, SwitchType.On)));


            // This condition covers the input-side items. The output-side items below test for
            // PinIoMode Output instead.
            var pinModeInactive = When.OptionEqual(OptionItem.PinIoMode, PinIoModeType.Input);
            Set(DP.Pin_TriggerMode, Rule.ForceNa(pinModeInactive));
            Set(DP.Pin_Debounce, Rule.ForceNa(pinModeInactive));
            Set(DP.Pin_InputType, Rule.ForceNa(pinModeInactive));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(pinModeInactive));
            Set(DP.Pin_Reset, Rule.ForceNa(pinModeInactive));
            Set(DP.Pin_OutputType, Rule.ForceNa(When.OptionEqual(OptionItem.PinIoMode, PinIoModeType.Output)));
            Set(DP.Pin_SinkCurrent, Rule.ForceNa(When.OptionEqual(OptionItem.PinIoMode, PinIoModeType.Output)));
            Set(DP.Pin_QioOutputType, Rule.ForceNa(When.OptionEqual(OptionItem.PinIoMode, PinIoModeType.Output)));
            Set(DP.Pin_SinkCurrent, new Ny3SinkCurrentRule());

            // One condition, MultipleSettingAnalyze equal to On, is shared by the mode-switch
            // items and every second-setting debounce and trigger item.
            var mSaOff = When.GlobalOptionEqual(OptionItem.MultipleSettingAnalyze, SwitchType.On);
            Set(DP.ModeSwitchAs, Rule.ForceNa(mSaOff));
            Set(DP.ModeSwitchKey, Rule.ForceNa(mSaOff));
            Set(DP.Oky1Debounce2nd, Rule.ForceNa(mSaOff));
            Set(DP.Oky2Debounce2nd, Rule.ForceNa(mSaOff));
            Set(DP.IO1Debounce2nd, Rule.ForceNa(mSaOff));
            Set(DP.IO2Debounce2nd, Rule.ForceNa(mSaOff));
            Set(DP.Oky1TriggerMode2nd, Rule.ForceNa(mSaOff));
            Set(DP.Oky2TriggerMode2nd, Rule.ForceNa(mSaOff));
            Set(DP.IO1TriggerMode2nd, Rule.ForceNa(mSaOff));
            Set(DP.IO2TriggerMode2nd, Rule.ForceNa(mSaOff));
            Set(DP.PopInturrupt2nd, Rule.ForceNa(mSaOff));

            // Unlike pinModeInactive, these conditions read the IO mode of one named pin, so the
            // second settings of OKY1, IO1 and IO2 each depend on that pin's own mode.
            Set(DP.Oky1Debounce2nd, Rule.ForceNa(When.PinOptionEqual(PinType.OKY1, OptionItem.PinIoMode, PinIoModeType.Input)));
            Set(DP.Oky1TriggerMode2nd, Rule.ForceNa(When.PinOptionEqual(PinType.OKY1, OptionItem.PinIoMode, PinIoModeType.Input)));

            Set(DP.IO1Debounce2nd, Rule.ForceNa(When.PinOptionEqual(PinType.IO1, OptionItem.PinIoMode, PinIoModeType.Input)));
            Set(DP.IO1TriggerMode2nd, Rule.ForceNa(When.PinOptionEqual(PinType.IO1, OptionItem.PinIoMode, PinIoModeType.Input)));

            Set(DP.IO2Debounce2nd, Rule.ForceNa(When.PinOptionEqual(PinType.IO2, OptionItem.PinIoMode, PinIoModeType.Input)));
            Set(DP.IO2TriggerMode2nd, Rule.ForceNa(When.PinOptionEqual(PinType.IO2, OptionItem.PinIoMode, PinIoModeType.Input)));
        }
    }
}
