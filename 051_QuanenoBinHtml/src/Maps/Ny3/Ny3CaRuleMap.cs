/*
 * Registers display rules for a Ny3 variant. Its global rules relabel both ROM size columns, hide
 * the null-space and I/O mode pin columns for Input pins, and route every speed and time column
 * through a frequency-based play speed rule. NonInternalItem adds forced N/A rules keyed either on
 * bin-file switches or on the pin-table I/O mode. InternalItem adds nothing.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.Rules.Ny3;

namespace Quaneno.Bin.Html.Maps.Ny3
{
    class Ny3CaRuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            Set(DP.VoiceRomSize, new ChangeOpName("Rom Size (Mask)"));
            Set(DP.VoiceRomSizeInternal, new ChangeOpName("Rom Size (Mask)"));

            IRuleCondition isInput = new OnPinTableType(PinType.Input);
            Set(DP.Pin_NullSpace, new HideRule(isInput));
            Set(DP.Pin_IoMode, new HideRule(isInput));

            // Six columns, covering speed and time for the voice, mute and sentence tables, each
            // get their own Ny3PlaySpeedAsFrequencyRule instance.
            Set(DP.VoicePlaySpeed, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.VoiceTime, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.MutePlaySpeed, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.MuteTime, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.Sent_PlaySpeed, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.Sent_TotalTime, new Ny3PlaySpeedAsFrequencyRule());
        }

        protected override void NonInternalItem(IConfig config)
        {
            // These two conditions read bin-file switches instead of the pin table: ToggleOnOffKey
            // depends on Switch01 and ScInput on Switch17, both at setting B.
            IRuleCondition isBinDiscrete = new OnBinfileSwitch(OptionItem.Switch01, SwitchType.B);
            Set(DP.ToggleOnOffKey, new ForceOptionNa(isBinDiscrete));
            Set(DP.ScInput, new ForceOptionNa(new OnBinfileSwitch(OptionItem.Switch17, SwitchType.B)));
            Set(DP.Pin_TriggerMode, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_Debounce, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_InputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_TriggerFunction, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            // Besides the usual pin columns, reset is tied to the input mode, while sink current
            // and QIO output type are tied to the output mode.
            Set(DP.Pin_Reset, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_OutputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_SinkCurrent, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
            Set(DP.Pin_QioOutputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
        }

        protected override void InternalItem(IConfig config) { }
    }
}
