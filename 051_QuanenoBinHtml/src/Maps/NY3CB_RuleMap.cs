/*
 * Registers the NY3 CB rule set, which NY3B021DRuleMap extends. Globally it shows Sent_Oky1 as
 * "O3" and renames the output-type and sink-current pin options to "O3" for pins of type None. It
 * attaches CB rules for anti-noise debounce and both OKY max sentence lengths, and renames the ROM
 * size options. It also forces the one-wire key N/A when the global one-wire switch is On. The
 * non-internal pass applies direction-based pin N/A rules, a sink-current rule, and N/A rules for
 * SC input and the toggle key.
 */
using Op = Quaneno.Bin.Core.OptionItem;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.Rules.Ny3;

namespace Quaneno.Bin.Html.Maps
{
    internal class NY3CB_RuleMap : NY3RuleMapBase
    {
        protected override void GlobalItem(ConfigData config)
        {
            base.GlobalItem(config);

            Set(DP.Sent_Oky1, Rule.ChangeOptionName("O3"));
            Set(DP.Pin_OutputType, new ChangePinName("O3", When.PinType(PinType.None)));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O3", When.PinType(PinType.None)));
            // Unlike the other rules registered here, the anti-noise rule receives the ConfigData
            // itself when it is constructed.
            Set(DP.AntiNoiseDebounce, new Ny3MaskAntiNoiseRule(config));

            Set(DP.Misc_OKY1_MaxSentenceLength, new Ny3CbMaxSentenceRule());
            Set(DP.Misc_OKY2_MaxSentenceLength, new Ny3CbMaxSentenceRule());
            Set(DP.VoiceRomSize, Rule.ChangeOptionName("Rom Size (Mask)"));
            Set(DP.VoiceRomSizeInternal, Rule.ChangeOptionName("Rom Size (Mask)"));

            Set(DP.OneWireKey, Rule.ForceNa(When.GlobalOptionEqual(Op.Switch_OneWire, SwitchType.On)));
        }

        protected override void InternalItem(ConfigData config)
        {
        }

        protected override void NonInternalItem(ConfigData config)
        {
            Set(DP.ScInput, Rule.ForceNa(When.GlobalOptionEqual(Op.Switch_ScInput, SwitchType.On)));

            Set(DP.Pin_TriggerMode, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));
            Set(DP.Pin_Debounce, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));
            Set(DP.Pin_InputType, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));
            Set(DP.Pin_Reset, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));

            Set(DP.Pin_OutputType, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Input)));
            Set(DP.Pin_SinkCurrent, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Input)));

            Set(DP.Pin_QioOutputType, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Input)));

            Set(DP.Pin_SinkCurrent, new Ny3SinkCurrentRule());

            // The toggle key becomes N/A if either the global on/off key switch is On or the
            // sensor option switch is Off; only both failing leaves it editable.
            var cond_Key_On = new CondOr(
                When.GlobalOptionEqual(Op.Misc_OnOffKey, SwitchType.On),
                When.GlobalOptionEqual(Op.Switch_SensorOption, SwitchType.Off));

            Set(DP.ToggleOnOffKey, Rule.ForceNa(cond_Key_On));
        }
    }
}
