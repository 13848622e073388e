/*
 * Registers the NY3 BA rule set. The global pass adds to the base rules: it hides the I/O mode,
 * null-space and output-type options for pins of type None. It attaches BA-specific rules for
 * output type, max step count and the sentence O1 signal, and renames both ROM size options. The
 * non-internal pass forces input-only pin options to N/A on output pins, and the output type to
 * N/A on input pins.
 */
using Op = Quaneno.Bin.Core.OptionItem;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.Rules.Ny3;

namespace Quaneno.Bin.Html.Maps
{
    internal class NY3BA_RuleMap : NY3RuleMapBase
    {
        protected override void GlobalItem(ConfigData config)
        {
            base.GlobalItem(config);

            var cond_PinType_None = When.PinType(PinType.None);
            Set(DP.Pin_IoMode, Rule.Hide(cond_PinType_None));
            Set(DP.Pin_NullSpace, Rule.Hide(cond_PinType_None));
            Set(DP.Pin_OutputType, Rule.Hide(cond_PinType_None));

            Set(DP.Pin_OutputType, new Ny3BaOutputTypeRule());
            Set(DP.VoiceRomSize, Rule.ChangeOptionName("Rom Size (Mask)"));
            Set(DP.VoiceRomSizeInternal, Rule.ChangeOptionName("Rom Size (Mask)"));
            Set(DP.Misc_MaxStepCount, new Ny3BaMaxStepRule());
            Set(DP.Sent_O1, new Ny3BaSentenceIo1SignalRule());
        }

        /// <summary>
        /// Empty override, so the base InternalItem is skipped.
        /// </summary>
        protected override void InternalItem(ConfigData config)
        {
        }

        protected override void NonInternalItem(ConfigData config)
        {
            var cond_Pin_Input = When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Input);
            var cond_Pin_Output = When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output);

            Set(DP.Pin_TriggerMode, Rule.ForceNa(cond_Pin_Output));
            Set(DP.Pin_Debounce, Rule.ForceNa(cond_Pin_Output));
            Set(DP.Pin_InputType, Rule.ForceNa(cond_Pin_Output));

            Set(DP.Pin_OutputType, Rule.ForceNa(cond_Pin_Input));
        }
    }
}
