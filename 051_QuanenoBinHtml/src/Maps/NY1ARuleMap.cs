/*
 * Extends the NY1 rule map with NY1A rules, registered on top of everything the base global pass
 * sets. It hides a group of pin rows for input pins when ASIC pin 2 is output only. It also
 * renames and relabels the trigger sentence rows and attaches NoTriggerFunction to the trigger pin
 * range.
 */
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;


namespace Quaneno.Bin.Html.Maps
{
    class NY1ARuleMap : NY1RuleMap
    {
        protected override void GlobalItem(ConfigData config)
        {
            // The NY1 rules are registered before any of the NY1A rules below.
            base.GlobalItem(config);
            // Matches only pin rows whose type is Input1 or Input2.
            var trigger1 = new CondOr(When.PinType(PinType.Input1), When.PinType(PinType.Input2));
            // These rows are hidden only on an Input1 or Input2 pin row when ASIC pin 2 is set
            // to output only.
            var triggerPin = new CondAnd(trigger1, When.AsicPinIoOnly(2, AsicPortModeType.Output));
            Set(DP.Pin_IoMode, Rule.Hide(triggerPin));
            Set(DP.Pin_NullSpace, Rule.Hide(triggerPin));
            Set(DP.Pin_TriggerMode, Rule.Hide(triggerPin));
            Set(DP.Pin_Debounce, Rule.Hide(triggerPin));
            Set(DP.Pin_InputType, Rule.Hide(triggerPin));
            Set(DP.Pin_TriggerMode_2nd, Rule.Hide(triggerPin));
            Set(DP.Pin_Debounce_2nd, Rule.Hide(triggerPin));

            Set(DP.Sent_IoRange, Rule.Hide(null));

            // Sent_Oky1 gets two rules. The first is a rename to "TG" with no condition. The
            // second hides the row when the PinIOMode option of the Null pin type equals Input.
            Set(DP.Sent_Oky1, Rule.ChangeOptionName("TG", null));
            Set(DP.Sent_Oky1, Rule.Hide(When.PinOptionEqual(PinType.Null, OptionItem.PinIOMode, PinIoModeType.Input)));
            Set(DP.Sent_TriggerPinFunc, new ForceOptionText("TG Sentence:"));
            Set(DP.Sent_TriggerPinFunc_2nd, new ForceOptionText("TG Sentence:"));
            Set(DP.Sent_TriggerPinRange, new Rules.Ny1.NoTriggerFunction());
            Set(DP.Sent_TriggerPinRange, new Rules.Ny1.NoTriggerFunction());

            // The second trigger mode and debounce rows already got the triggerPin hide above.
            // Here they receive a further hide with a null condition.
            Set(DP.Pin_Debounce_2nd, Rule.Hide(null));
            Set(DP.Pin_TriggerMode_2nd, Rule.Hide(null));
        }

    }



}
