/*
 * Registers Ny3 display rules in which a single bin-file switch picks between two sentence-table
 * range columns. NonInternalItem ties the pin columns to the pin-table I/O mode. InternalItem adds
 * nothing.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;

namespace Quaneno.Bin.Html.Maps.Ny3
{
    class Ny3AcRuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            // Switch07 drives three rules. Setting A keys the trigger-pin range rule. Setting B
            // keys the pop range rule and also forces the PowerOnLoop text to "Disable", so each
            // setting of the switch affects a different range column.
            IRuleCondition isSentTablePop   = new OnBinfileSwitch(OptionItem.Switch07, SwitchType.A);
            IRuleCondition isSentTableTrig  = new OnBinfileSwitch(OptionItem.Switch07, SwitchType.B);

            Set(DP.Sent_PopRange, new HideRule(isSentTableTrig));
            Set(DP.Sent_TriggerPinRange, new HideRule(isSentTablePop));
            Set(DP.PowerOnLoop, new ForceOptionText("Disable", isSentTableTrig));
            Set(DP.VoiceRomSize, new ChangeOpName("Rom Size (Mask)"));
            Set(DP.VoiceRomSizeInternal, new ChangeOpName("Rom Size (Mask)"));
        }

        protected override void NonInternalItem(IConfig config)
        {
            Set(DP.Pin_TriggerMode, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_Debounce, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_InputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_TriggerFunction, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_OutputType, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
        }

        protected override void InternalItem(IConfig config) { }
    }
}
