/*
 * Registers display rules against DP keys through Set in three AbstractRuleMap overrides, and
 * declares no fields of its own. Each rule carries its own condition on the pin table type, the
 * pin's IO mode or a binfile switch.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.Ini;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.Rules.Ny3;


namespace Quaneno.Bin.Html.Maps.Ny3
{
    class Ny3LaRuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            Set(DP.ToggleOnOff, new ChangeOpName("Toggle On/Off (OKY)"));

            // CondOr joins two type checks, so the null-space entry is hidden on both the Io1 and
            // Io2 rows.
            Set(DP.Pin_NullSpace, new HideRule(new CondOr(new OnPinTableType(PinType.Io1), new OnPinTableType(PinType.Io2))));

            Set(DP.Pin_OutputCurrent, new Ny3LaOutputCurrentRule());

            Set(DP.Sent_Oky1, new ChangeOpName("O5"));
            // Sink current, output type and output current all get the label O5 only on the Oky1
            // row, which matches the Sent_Oky1 rename.
            Set(DP.Pin_SinkCurrent, new ChangePinName("O5", new OnPinTableType(PinType.Oky1)));
            Set(DP.Pin_OutputType, new ChangePinName("O5", new OnPinTableType(PinType.Oky1)));
            // Pin_OutputCurrent already received Ny3LaOutputCurrentRule above, so this is a second
            // Set on the same key.
            Set(DP.Pin_OutputCurrent, new ChangePinName("O5", new OnPinTableType(PinType.Oky1)));
        }

        protected override void InternalItem(IConfig config)
        {
        }

        protected override void NonInternalItem(IConfig config)
        {
            // OnPinTableIo gates each ForceOptionNa on the pin's IO mode: Input for the five
            // input-side settings and Output for the three output-side ones.
            Set(DP.Pin_TriggerMode, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_Debounce, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_InputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_TriggerFunction, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_Reset, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_OutputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_SinkCurrent, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_OutputCurrent, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));

            // The three PWM settings share one condition, built from PWM_ENABLE with
            // SwitchType.Disable.
            IRuleCondition condPwm = new OnBinfileSwitch(OptionItem.PWM_ENABLE, SwitchType.Disable);
            Set(DP.PwmOnOffKey, new ForceOptionNa(condPwm));
            Set(DP.PwmKeyDebounce, new ForceOptionNa(condPwm));
            Set(DP.PwmPlayEnd, new ForceOptionNa(condPwm));
        }
    }
}
