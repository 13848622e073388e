/*
 * Registers display rules for another Ny3 variant. GlobalItem puts conditional rules on the
 * trigger-pin range and pop range columns and relabels the O1 column and both ROM size columns.
 * NonInternalItem ties the trigger, debounce, input type and output type columns to the pin-table
 * I/O mode, and InternalItem adds nothing.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;

namespace Quaneno.Bin.Html.Maps.Ny3
{
    class Ny3AbRuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            // Both conditions test PinType.Input and differ only in I/O mode, so the trigger-pin
            // range and pop range columns are governed by opposite modes of the same pin type.
            IRuleCondition isInput = new OnPinIo(PinType.Input, PinIoModeType.Input);
            Set(DP.Sent_TriggerPinRange,    new HideRule(isInput));

            IRuleCondition isOutput = new OnPinIo(PinType.Input, PinIoModeType.Output);
            Set(DP.Sent_PopRange,           new HideRule(isOutput));

            Set(DP.Sent_Oky1,               new ChangeOpName("O1"));
            Set(DP.VoiceRomSize,            new ChangeOpName("Rom Size (Mask)"));
            Set(DP.VoiceRomSizeInternal,    new ChangeOpName("Rom Size (Mask)"));
        }

        protected override void NonInternalItem(IConfig config)
        {
            // A separate OnPinTableIo is created for each column here rather than shared, but each
            // instance still checks the same I/O mode.
            Set(DP.Pin_TriggerMode,     new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_Debounce,         new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_InputType,       new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_TriggerFunction, new ForceOptionNa(new OnPinTableIo(PinIoModeType.Input)));
            Set(DP.Pin_OutputType,      new ForceOptionNa(new OnPinTableIo(PinIoModeType.Output)));
        }

        protected override void InternalItem(IConfig config) { }
    }
}
