/*
 * Registers display rules for a Ny3 variant that uses its own rule classes for output type,
 * maximum step count and the sentence O1 signal. Several pin columns also carry hide rules keyed
 * on the Input pin type. NonInternalItem adds forced N/A rules keyed on the pin-table I/O mode,
 * and InternalItem adds nothing.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.Rules.Ny3;
namespace Quaneno.Bin.Html.Maps.Ny3
{
    class Ny3BaRuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            IRuleCondition isInput = new OnPinTableType(PinType.Input);
            Set(DP.Pin_IoMode, new HideRule(isInput));
            Set(DP.Pin_NullSpace, new HideRule(isInput));
            // Pin_OutputType is passed to Set three times in this map: twice here and once in
            // NonInternalItem. How the hide rule, the chip-specific rule and the forced N/A rule
            // combine is decided by Set.
            Set(DP.Pin_OutputType, new HideRule(isInput));
            Set(DP.Pin_OutputType, new Ny3BaOutputTypeRule());
            Set(DP.VoiceRomSize, new ChangeOpName("Rom Size (Mask)"));
            Set(DP.VoiceRomSizeInternal, new ChangeOpName("Rom Size (Mask)"));
            Set(DP.Misc_MaxStepCount, new Ny3BaMaxStepRule());
            Set(DP.Sent_O1, new Ny3BaSentenceIo1SignalRule());
        }

        protected override void NonInternalItem(IConfig config)
        {
            IRuleCondition isOutput = new OnPinTableIo(PinIoModeType.Output);
            IRuleCondition isInput  = new OnPinTableIo(PinIoModeType.Input);

            Set(DP.Pin_TriggerMode,     new ForceOptionNa(isInput));
            Set(DP.Pin_Debounce,        new ForceOptionNa(isInput));
            Set(DP.Pin_InputType,       new ForceOptionNa(isInput));
            Set(DP.Pin_OutputType,      new ForceOptionNa(isOutput));
        }

        protected override void InternalItem(IConfig config) { }
    }
}
