/*
 * Registers the NY3 BB rule set. Globally it hides the sentence I/O range for output pins, shows
 * Sent_Oky1 as "OKY" and uses the BB max-step rule. It hides the sentence and order options when
 * the global Misc_System switch is On, and renames both ROM size options. The non-internal pass
 * marks trigger, debounce and input-type options N/A on output pins, and the output type N/A on
 * input pins.
 */
using Op = Quaneno.Bin.Core.OptionItem;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.Rules.Ny3;

namespace Quaneno.Bin.Html.Maps
{
    internal class NY3BB_RuleMap : NY3RuleMapBase
    {
        protected override void GlobalItem(ConfigData config)
        {
            base.GlobalItem(config);

            Set(DP.Sent_IoRange, Rule.Hide(When.PinType(PinType.Output)));
            Set(DP.Sent_Oky1, Rule.ChangeOptionName("OKY"));
            Set(DP.Misc_MaxStepCount, new Ny3BbMaxStepRule());

            var cond_NoSentenceSystem_None = When.GlobalOptionEqual(Op.Misc_System, SwitchType.On);
            Set(DP.Sent_Sentence, Rule.Hide(cond_NoSentenceSystem_None));
            Set(DP.Sent_Order, Rule.Hide(cond_NoSentenceSystem_None));
            Set(DP.VoiceRomSize, Rule.ChangeOptionName("Rom Size (Mask)"));
            Set(DP.VoiceRomSizeInternal, Rule.ChangeOptionName("Rom Size (Mask)"));
        }

        /// <summary>
        /// Empty override; the base InternalItem does not run.
        /// </summary>
        protected override void InternalItem(ConfigData config)
        {
        }

        protected override void NonInternalItem(ConfigData config)
        {
            Set(DP.Pin_TriggerMode, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));
            Set(DP.Pin_Debounce, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));
            Set(DP.Pin_InputType, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));

            Set(DP.Pin_OutputType, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Input)));
        }
    }
}
