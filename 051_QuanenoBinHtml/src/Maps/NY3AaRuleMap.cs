/*
 * Adds NY3Aa rules over the NY3 base. GlobalItem runs the base version, then gives the trigger-pin
 * range sentence a range-all rule and renames both voice ROM size items. InternalItem and
 * NonInternalItem do not call the base.
 */
using SP = Quaneno.Bin.Core.OptionItem;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.Rules.Ny3;


namespace Quaneno.Bin.Html.Maps
{
    class NY3AaRuleMap : NY3RuleMapBase 
    {
        protected override void GlobalItem(ConfigData config)
        {
            base.GlobalItem(config);

            //特化項目。
            Set(DP.Sent_TriggerPinRange, new RangeAllSentenceRule());
            Set(DP.VoiceRomSize, Rule.ChangeOptionName("Rom Size (Mask)", null));
            Set(DP.VoiceRomSizeInternal, Rule.ChangeOptionName("Rom Size (Mask)", null));
        }

        protected override void InternalItem(ConfigData config)
        {
        }

        protected override void NonInternalItem(ConfigData config)
        {
            // The names are swapped against what they test. condOutputTypeSw is Io mode and makes
            // the input-side items N/A; condOutputTypeIo is Switch mode and makes output type N/A.
            IRuleCondition condOutputTypeSw = When.OptionEqual(SP.Pin_IoMode, PinIoModeType.Io);
            IRuleCondition condOutputTypeIo = When.OptionEqual(SP.Pin_IoMode, PinIoModeType.Switch);

            Set(DP.Pin_TriggerMode, Rule.ForceNa(condOutputTypeSw));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(condOutputTypeSw));
            Set(DP.Pin_Debounce, Rule.ForceNa(condOutputTypeSw));
            Set(DP.Pin_InputType, Rule.ForceNa(condOutputTypeSw));
            Set(DP.Pin_OutputType, Rule.ForceNa(condOutputTypeIo));
        }
    }
}
