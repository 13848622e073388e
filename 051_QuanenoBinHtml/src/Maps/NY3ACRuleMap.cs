/*
 * Registers the NY3 AC rule set. On top of the base global rules, it hides one of two sentence
 * ranges depending on the global device-power switch. When that switch is On, it forces
 * PowerOnLoop's text to "Disable". It also renames both ROM size options. The non-internal pass
 * marks pin options N/A when they do not fit the pin's I/O direction.
 */
using Op = Quaneno.Bin.Core.OptionItem;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Bin.Html.Rules;

namespace Quaneno.Bin.Html.Maps
{
    internal class NY3AcRuleMap : NY3RuleMapBase
    {
        protected override void GlobalItem(ConfigData config)
        {
            base.GlobalItem(config);

            // The On and Off conditions are built separately, so Sent_PopRange hides for On and
            // Sent_TriggerPinRange hides for Off. Either value hides exactly one of the two
            // ranges.
            var cond_Switch_DevicePower_On = When.GlobalOptionEqual(Op.Switch_DevicePower, SwitchType.On);
            var cond_Switch_DevicePower_On_Not = When.GlobalOptionEqual(Op.Switch_DevicePower, SwitchType.Off);

            Set(DP.Sent_PopRange, Rule.Hide(cond_Switch_DevicePower_On));
            Set(DP.Sent_TriggerPinRange, Rule.Hide(cond_Switch_DevicePower_On_Not));

            Set(DP.PowerOnLoop, new ForceOptionText("Disable", cond_Switch_DevicePower_On));
            Set(DP.VoiceRomSize, Rule.ChangeOptionName("Rom Size (Mask)"));
            Set(DP.VoiceRomSizeInternal, Rule.ChangeOptionName("Rom Size (Mask)"));
        }

        /// <summary>
        /// Empty override: no internal-only rules are added, and the base InternalItem does not
        /// run.
        /// </summary>
        protected override void InternalItem(ConfigData config)
        {
        }

        protected override void NonInternalItem(ConfigData config)
        {
            Set(DP.Pin_TriggerMode, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));
            Set(DP.Pin_Debounce, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));
            Set(DP.Pin_InputType, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));

            Set(DP.Pin_OutputType, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Input)));
        }
    }
}
