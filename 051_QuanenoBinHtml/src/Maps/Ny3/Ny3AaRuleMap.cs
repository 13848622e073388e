/*
 * Registers display rules for one Ny3 variant. GlobalItem relabels both ROM size columns and gives
 * the trigger-pin range column a range rule with no condition. NonInternalItem pairs each pin
 * column with a pin-table I/O mode condition, and InternalItem registers nothing.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.Rules.Ny3;

namespace Quaneno.Bin.Html.Maps.Ny3
{
    class Ny3AaRuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            Set(DP.Sent_TriggerPinRange, new RangeAllSentenceRule());
            Set(DP.VoiceRomSize, new ChangeOpName("Rom Size (Mask)"));
            Set(DP.VoiceRomSizeInternal, new ChangeOpName("Rom Size (Mask)"));
        }

        protected override void NonInternalItem(IConfig config)
        {
            // Both conditions are built once and shared: the four input-related pin columns take
            // isInput, and only the output type column takes isOutput.
            IRuleCondition isOutput = new OnPinTableIo(PinIoModeType.Output);
            IRuleCondition isInput  = new OnPinTableIo(PinIoModeType.Input);

            Set(DP.Pin_TriggerMode,             new ForceOptionNa(isInput));
            Set(DP.Pin_TriggerFunction,         new ForceOptionNa(isInput));
            Set(DP.Pin_Debounce,                new ForceOptionNa(isInput));
            Set(DP.Pin_InputType,               new ForceOptionNa(isInput));
            Set(DP.Pin_OutputType,              new ForceOptionNa(isOutput));
        }

        protected override void InternalItem(IConfig config) { }
    }
}
