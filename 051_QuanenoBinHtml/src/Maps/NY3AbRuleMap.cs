/*
 * Adds NY3Ab rules over the NY3 base. GlobalItem hides one range sentence according to the
 * BootOnly pin's mode, renames Oky1 to O1 and renames the voice ROM size items. NonInternalItem
 * splits pin settings by I/O mode without calling the base.
 */
using SP = Quaneno.Bin.Core.OptionItem;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.Rules.Ny3;


namespace Quaneno.Bin.Html.Maps
{
    class NY3AbRuleMap : NY3RuleMapBase 
    {
        protected override void GlobalItem(ConfigData config)
        {
            base.GlobalItem(config);

            //特化項目。
            IRuleCondition a0 = When.PinOptionEqual(PinType.BootOnly, SP.Pin_IoMode, PinIoModeType.Switch);
            IRuleCondition a1 = When.PinOptionEqual(PinType.BootOnly, SP.Pin_IoMode, PinIoModeType.Io);
            // Io mode on the BootOnly pin hides the trigger-pin range, and Switch mode hides the
            // pop range.
            Set(DP.Sent_TriggerPinRange, Rule.Hide(a1));
            Set(DP.Sent_PopRange, Rule.Hide(a0));
            // This rename has no condition.
            Set(DP.Sent_Oky1, Rule.ChangeOptionName("O1", null));

            Set(DP.VoiceRomSize, Rule.ChangeOptionName("Rom Size (Mask)", null));
            Set(DP.VoiceRomSizeInternal, Rule.ChangeOptionName("Rom Size (Mask)", null));

        }

        protected override void InternalItem(ConfigData config)
        {
        }

        protected override void NonInternalItem(ConfigData config)
        {
            IRuleCondition condOutputTypeSw = When.OptionEqual(SP.Pin_IoMode, PinIoModeType.Switch);
            IRuleCondition condOutputTypeIo = When.OptionEqual(SP.Pin_IoMode, PinIoModeType.Io);

            // Here the names match the tested mode: Io makes the four input-side items N/A, and
            // Switch makes output type N/A.
            Set(DP.Pin_TriggerMode, Rule.ForceNa(condOutputTypeIo));
            Set(DP.Pin_Debounce, Rule.ForceNa(condOutputTypeIo));
            Set(DP.Pin_InputType, Rule.ForceNa(condOutputTypeIo));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(condOutputTypeIo));
            Set(DP.Pin_OutputType, Rule.ForceNa(condOutputTypeSw));
        }
    }
}
