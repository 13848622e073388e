/*
 * Adds Ny1A-specific display rules on top of the shared Ny1RuleMap rules. The base GlobalItem runs
 * first, then one combined condition is built and used to hide the per-pin settings. The IO range
 * property is hidden outright, Sent_Oky1 is relabelled "TG", and trigger captions and hide rules
 * are added for the remaining sentence and second-stage pin properties.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Core;
using Quaneno.Bin.Html.Core.Rules;
using Quaneno.Chips.Asics;
using Quaneno.Bin.Html.Core.Rules.Ny1;
using RuleCondition = Quaneno.Bin.Html.Core.RuleCondition;

namespace Quaneno.Bin.Html.Maps.Ny1
{
    internal class Ny1ARuleMap : Ny1RuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            // The shared Ny1 rules are registered before the Ny1A rules below.
            base.GlobalItem(config);

            var input = new RuleCondition.CondOr(
                new RuleCondition.OnPinTableType(PinType.Input1),
                new RuleCondition.OnPinTableType(PinType.Input2));

            // on5 matches a row only if it is an Input1 or Input2 row and it also passes
            // AsicPinIoOnly(2, Output). An Input1 row that fails the ASIC check does not match.
            var on5 = new RuleCondition.CondAnd(input, new RuleCondition.AsicPinIoOnly(2, AsicPortModeType.Output));
            Set(DP.Pin_IoMode, new HideRule(on5));
            Set(DP.Pin_NullSpace, new HideRule(on5));
            Set(DP.Pin_TriggerMode, new HideRule(on5));
            Set(DP.Pin_Debounce, new HideRule(on5));
            Set(DP.Pin_InputType, new HideRule(on5));
            Set(DP.Pin_TriggerMode_2nd, new HideRule(on5));
            Set(DP.Pin_Debounce_2nd, new HideRule(on5));
            // With no condition given, this HideRule is not tied to any pin or switch state.
            Set(DP.Sent_IoRange, new HideRule());
            // Sent_Oky1 receives two rules: a rename to "TG" and a hide on Null rows in Input
            // mode.
            Set(DP.Sent_Oky1, new ChangeOpName("TG"));
            Set(DP.Sent_Oky1, new HideRule(new RuleCondition.OnPinIo(PinType.Null, PinIoModeType.Input)));
            Set(DP.Sent_TriggerPinFunc, new ForceOptionText("TG Sentence:"));
            Set(DP.Sent_TriggerPinFunc_2nd, new ForceOptionText("TG Sentence:"));
            // no trigger function
            Set(DP.Sent_TriggerPinRange, new NoTriggerFunction());
            Set(DP.Sent_TriggerPinRange, new NoTriggerFunction());
            // no Debounce 2nd, no Trigger mode 2nd
            Set(DP.Pin_Debounce_2nd, new HideRule());
            Set(DP.Pin_TriggerMode_2nd, new HideRule());
        }
    }
}
