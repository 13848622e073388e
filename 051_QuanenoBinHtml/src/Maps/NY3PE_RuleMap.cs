/*
 * Registers the NY3 PE rule set. Globally it shows Sent_Oky1 as "O5" and Sent_Oky2 as "O4", and
 * renames the output-type and sink-current pin options to match: O5 for pins of type None, O4 for
 * Output4 pins. It hides Sent_Oky2 when no Output4 pin exists and adds the mask anti-noise and PE
 * max-sentence rules. It also renames the ROM size options and forces the one-wire key N/A when
 * the one-wire switch is On. The non-internal pass registers the same rules as NY3CB_RuleMap's.
 */
using Op = Quaneno.Bin.Core.OptionItem;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.Rules.Ny3;

namespace Quaneno.Bin.Html.Maps
{
    internal class NY3PE_RuleMap : NY3RuleMapBase
    {
        protected override void GlobalItem(ConfigData config)
        {
            base.GlobalItem(config);

            Set(DP.Sent_Oky1, Rule.ChangeOptionName("O5"));
            Set(DP.Pin_OutputType, new ChangePinName("O5", When.PinType(PinType.None)));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O5", When.PinType(PinType.None)));

            Set(DP.Sent_Oky2, Rule.ChangeOptionName("O4"));
            Set(DP.Pin_OutputType, new ChangePinName("O4", When.PinType(PinType.Output4)));
            Set(DP.Pin_SinkCurrent, new ChangePinName("O4", When.PinType(PinType.Output4)));
            // When.Not inverts PinExist, so Sent_Oky2 stays visible only when some pin of type
            // Output4 exists.
            Set(DP.Sent_Oky2, Rule.Hide(When.Not.PinExist(PinType.Output4)));

            Set(DP.AntiNoiseDebounce, new Ny3MaskAntiNoiseRule(config));
            // Only the OKY2 max sentence length gets a PE rule; no OKY1 rule is set in this map.
            Set(DP.Misc_OKY2_MaxSentenceLength, new Ny3PEMaxSentenceRule());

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

            // Either the global on/off key switch being On or the sensor option switch being Off
            // is enough to make the toggle key N/A.
            var cond_Key_On = new CondOr(
                When.GlobalOptionEqual(Op.Misc_OnOffKey, SwitchType.On),
                When.GlobalOptionEqual(Op.Switch_SensorOption, SwitchType.Off));

            Set(DP.ToggleOnOffKey, Rule.ForceNa(cond_Key_On));
        }
    }
}
