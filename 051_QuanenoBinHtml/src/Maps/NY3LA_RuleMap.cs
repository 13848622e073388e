/*
 * Adjusts the shared NY3 option table for NY3LA parts. GlobalItem runs the base rules, renames the
 * toggle entry, labels OUTPUT1 entries O5, hides null space on PIN5 and PIN6, and adds an
 * output-current rule. NonInternalItem makes input-side pin settings N/A on output pins and
 * output-side settings N/A on input pins, and turns the PWM key entries N/A when Pwm2k is USE.
 * InternalItem adds nothing.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.Rules.Ny3;
using Quaneno.Bin.Html.RuleCondition;

namespace Quaneno.Bin.Html.Maps
{
    class NY3LA_RuleMap : NY3RuleMapBase
    {
        protected override void GlobalItem(ConfigData config)
        {
            base.GlobalItem(config);

            Set(DP.ToggleOnOff, Rule.ChangeOptionName("Toggle On/Off (OKY)"));
            // Null space is hidden only on PIN5 and PIN6.
            Set(DP.Pin_NullSpace, Rule.Hide(new CondOr(When.PinType(PinType.PIN5), When.PinType(PinType.PIN6))));
            Set(DP.Pin_OutputCurrent, new Ny3LaOutputCurrentRule());
            Set(DP.Sent_Oky1, Rule.ChangeOptionName("O5"));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O5", When.PinType(PinType.OUTPUT1)));
            Set(DP.Pin_OutputType, new ChangePinName("O5", When.PinType(PinType.OUTPUT1)));
            Set(DP.Pin_OutputCurrent, new ChangePinName("O5", When.PinType(PinType.OUTPUT1)));
        }

        protected override void InternalItem(ConfigData config)
        {
            //  Nothing to do.   (NY3LA=インターナル品の設定を変更するためのクラスは無いです。)
        }

        protected override void NonInternalItem(ConfigData config)
        {
            // Example: a pin in Output mode has its five input-side entries forced to N/A. A pin
            // in Input mode has its output type, sink current and output current forced to N/A
            // instead.
            Set(DP.Pin_TriggerMode, Rule.ForceNa(When.OptionEqual(OptionItem.ProdPinIoMode, PinIoModeType.Output)));
            Set(DP.Pin_Debounce, Rule.ForceNa(When.OptionEqual(OptionItem.ProdPinIoMode, PinIoModeType.Output)));
            Set(DP.Pin_InputType, Rule.ForceNa(When.OptionEqual(OptionItem.ProdPinIoMode, PinIoModeType.Output)));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(When.OptionEqual(OptionItem.ProdPinIoMode, PinIoModeType.Output)));
            Set(DP.Pin_Reset, Rule.ForceNa(When.OptionEqual(OptionItem.ProdPinIoMode, PinIoModeType.Output)));
            Set(DP.Pin_OutputType, Rule.ForceNa(When.OptionEqual(OptionItem.ProdPinIoMode, PinIoModeType.Input)));
            Set(DP.Pin_SinkCurrent, Rule.ForceNa(When.OptionEqual(OptionItem.ProdPinIoMode, PinIoModeType.Input)));
            Set(DP.Pin_OutputCurrent, Rule.ForceNa(When.OptionEqual(OptionItem.ProdPinIoMode, PinIoModeType.Input)));

            // All three PWM key entries share one condition: the global Pwm2k option being USE.
            IRuleCondition cond1 = When.GlobalOptionEqual(OptionItem.Pwm2k, SwitchType.USE);
            Set(DP.PwmOnOffKey, Rule.ForceNa(cond1));
            Set(DP.PwmKeyDebounce, Rule.ForceNa(cond1));
            Set(DP.PwmPlayEnd, Rule.ForceNa(cond1));
        }
    }
}
