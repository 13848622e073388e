/*
 * Registers the NY3 CA rule set. Globally it renames both ROM size options and hides null space
 * and I/O mode for pins of type None. It gives every play-speed and time option, for voice, mute
 * and sentence alike, a Ny3PlaySpeedAsFrequencyRule. The non-internal pass forces the toggle
 * on/off key and SC input to N/A when their global switches are On. It also sets pin options N/A
 * by direction: trigger, debounce, input type, trigger function and reset on output pins, and
 * output type, sink current and QIO output type on input pins.
 */
using Op = Quaneno.Bin.Core.OptionItem;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.Rules.Ny3;

namespace Quaneno.Bin.Html.Maps
{
    internal class NY3CA_RuleMap : NY3RuleMapBase
    {
        protected override void GlobalItem(ConfigData config)
        {
            base.GlobalItem(config);

            Set(DP.VoiceRomSize, Rule.ChangeOptionName("Rom Size (Mask)"));
            Set(DP.VoiceRomSizeInternal, Rule.ChangeOptionName("Rom Size (Mask)"));

            var cond_PinType_None = When.PinType(PinType.None);
            Set(DP.Pin_NullSpace, Rule.Hide(cond_PinType_None));
            Set(DP.Pin_IoMode, Rule.Hide(cond_PinType_None));

            // Each item gets its own new rule instance, and each speed option and its matching
            // time option share the same rule class.
            Set(DP.VoicePlaySpeed, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.VoiceTime, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.MutePlaySpeed, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.MuteTime, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.Sent_PlaySpeed, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.Sent_TotalTime, new Ny3PlaySpeedAsFrequencyRule());
        }

        protected override void InternalItem(ConfigData config)
        {
        }

        protected override void NonInternalItem(ConfigData config)
        {
            var cond_OnOffKey_On = When.GlobalOptionEqual(Op.Misc_OnOffKey, SwitchType.On);
            Set(DP.ToggleOnOffKey, Rule.ForceNa(cond_OnOffKey_On));
            Set(DP.ScInput, Rule.ForceNa(When.GlobalOptionEqual(Op.Switch_ScInput, SwitchType.On)));

            Set(DP.Pin_TriggerMode, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));
            Set(DP.Pin_Debounce, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));
            Set(DP.Pin_InputType, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));
            Set(DP.Pin_Reset, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Output)));

            Set(DP.Pin_OutputType, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Input)));
            Set(DP.Pin_SinkCurrent, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Input)));

            Set(DP.Pin_QioOutputType, Rule.ForceNa(When.OptionEqual(Op.Pin_IoMode, PinIoModeType.Input)));
        }
    }
}
