/*
 * Registers display rules for a Ny3 variant with its own maximum step rule. It also relabels the
 * Oky1 column as "OKY" and both ROM size columns. NonInternalItem ties four pin columns to the
 * pin-table I/O mode, and InternalItem adds nothing.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.RuleCondition;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Bin.Html.Core.Rules.Ny3;

namespace Quaneno.Bin.Html.Maps.Ny3
{
    class Ny3BbRuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            // The IO range column keys on pin type Output, not on the I/O mode.
            Set(DP.Sent_IoRange, new HideRule(new OnPinTableType(PinType.Output)));
            Set(DP.Sent_Oky1, new ChangeOpName("OKY"));
            Set(DP.Misc_MaxStepCount, new Ny3BbMaxStepRule());
            // One condition, Switch66 at setting B, drives the rules on both the sentence column
            // and the order column, so the two columns change together.
            IRuleCondition isTriggerEn = new OnBinfileSwitch(OptionItem.Switch66, SwitchType.B);
            Set(DP.Sent_Sentence, new HideRule(isTriggerEn));
            Set(DP.Sent_Order, new HideRule(isTriggerEn));
            Set(DP.VoiceRomSize, new ChangeOpName("Rom Size (Mask)"));
            Set(DP.VoiceRomSizeInternal, new ChangeOpName("Rom Size (Mask)"));
        }

        protected override void NonInternalItem(IConfig config)
        {
            IRuleCondition isInput  = new OnPinTableIo(PinIoModeType.Input);
            IRuleCondition isOutput = new OnPinTableIo(PinIoModeType.Output);

            Set(DP.Pin_TriggerMode,     new ForceOptionNa(isInput));
            Set(DP.Pin_Debounce,        new ForceOptionNa(isInput));
            Set(DP.Pin_InputType,       new ForceOptionNa(isInput));
            Set(DP.Pin_OutputType,      new ForceOptionNa(isOutput));
        }

        protected override void InternalItem(IConfig config) { }
    }
}
