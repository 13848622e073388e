/*
 * Supplies the rules shared by the Ny2 maps, and subclasses build on top of them. GlobalItem
 * renames several options and hides null pins. It swaps in the Ny2 section-ID and voice-zero
 * rules, and shows "-" for sentence values whose text is "0". It forces N/A on properties whose
 * switch conditions hold, or whose pin direction makes them irrelevant. InternalItem adds only the
 * sentence index rule, and NonInternalItem registers nothing.
 */
namespace Quaneno.Bin.Html.Maps.Ny2
{
    using Quaneno.Bin.Html.Core;
    using Quaneno.Bin.Html.Core.Rules.Ny2;
    using Quaneno.Bin.Html.Core.Rules;
    using Quaneno.Bin.Html.Core.RuleCondition;
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;

    internal abstract class Ny2RuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(IConfig config)
        {
            Set(DP.PowerOnPlay, new ChangeOpName("Power-On-Play (POP)"));
            Set(DP.LVR, new ChangeOpName("Low-Voltage-Reset"));
            Set(DP.PWM, new ChangeOpName("PWM Current"));
            Set(DP.LvrAlwaysOn, new ChangeOpName("OPALVRB"));

            // Rows whose pin-table type is Null have their null-space property hidden.
            Set(
                DP.Pin_NullSpace,
                new HideRule(new OnPinTableType(PinType.Null)));

            // 20130507: section id name should be changed
            Set(DP.MLD_SectionId, new Ny2SectionIdRule());
            Set(DP.VoiceSectionId, new Ny2SectionIdRule());

            // 20130510: voice_sr, voice_factor, u0
            Set(DP.VoiceSr, new ForceOptionText("", new Ny2VoiceZero()));
            Set(DP.VoiceFactor, new ForceOptionText("", new Ny2VoiceZero()));

            //  has function?
            Set(DP.Sent_Tempo, new ForceOptionText("-", new OnTextEqual(OptionItem.MsgSpeed, "0")));
            Set(DP.Sent_EnvLength, new ForceOptionText("-", new OnTextEqual(OptionItem.MsgEnvelopeLength, "0")));
            Set(DP.Sent_PlaySpeed, new ForceOptionText("-", new OnTextEqual(OptionItem.MsgPlaySpeed, "0")));
            Set(DP.Sent_PlaySpeedNy2Internal, new ForceOptionText("-", new OnTextEqual(OptionItem.MsgPlaySpeed, "0")));

            Set(DP.Sent_Oky2, new ChangeOpName("O5"));
            Set(DP.Sent_SectionId, new ChangeOpName("Section ID"));

            Set(DP.AlarmInput, new ForceOptionNa(new OnSwitch(OptionItem.AlarmOutput, SwitchType.On)));

            IRuleCondition onForward = new OnSwitch(OptionItem.DriverMode, SwitchType.On);
            IRuleCondition on2Channel = new OnSwitch(OptionItem.DriverOutput, SwitchType.On);
            IRuleCondition onPV = new OnSwitch(OptionItem.ExternalModuleEnabled, SwitchType.On);
            // CondAnd requires all three switches to be On. For example, DriverMode On,
            // DriverOutput On and ExternalModuleEnabled Off leaves ToggleOnOffKey1 unforced.
            IRuleCondition on2channelWithPv = new CondAnd(new[] { onForward, on2Channel, onPV });
            Set(DP.ToggleOnOffKey1, new ForceOptionNa(on2channelWithPv));
            IRuleCondition onReverse3Channel = new OnSwitch(OptionItem.DriverMode2, SwitchType.On);
            IRuleCondition on3Channel = new OnSwitch(OptionItem.DriverOutput2, SwitchType.On);
            IRuleCondition onPV2 = new OnSwitch(OptionItem.ExternalModuleEnabled2, SwitchType.On);
            // This is the same three-switch AND pattern, built from the second set of option
            // items, for the second toggle key.
            IRuleCondition on3ChannelWithPv = new CondAnd(new[] { onReverse3Channel, on3Channel, onPV2 });
            Set(DP.ToggleOnOffKey2, new ForceOptionNa(on3ChannelWithPv));

            // Each internal feedback path shows N/A while its matching external feedback switch is
            // On.
            Set(DP.InternalFeedbackPath1, new ForceOptionNa(new OnSwitch(OptionItem.ExternalFeedbackPath1, SwitchType.On)));
            Set(DP.InternalFeedbackPath2, new ForceOptionNa(new OnSwitch(OptionItem.ExternalFeedbackPath2, SwitchType.On)));

            // io mode
            var onInput = new OnPinTableIo(PinIoModeType.Input);
            // The rules work in both directions. Input-side settings show N/A on output rows, and
            // output-side settings show N/A on input rows.
            var onOutput = new OnPinTableIo(PinIoModeType.Output);
            Set(DP.Pin_TriggerMode, new ForceOptionNa(onOutput));
            Set(DP.Pin_Debounce, new ForceOptionNa(onOutput));
            Set(DP.Pin_InputType, new ForceOptionNa(onOutput));
            Set(DP.Pin_TriggerFunction, new ForceOptionNa(onOutput));

            Set(DP.Pin_OutputType, new ForceOptionNa(onInput));
            Set(DP.Pin_ConnectedType, new ForceOptionNa(onInput));
        }

        protected override void InternalItem(IConfig config)
        {
            // In internal mode, the hex step index of a sentence is handled by the Ny2-specific
            // index rule.
            Set(DP.Sent_StepIndexHex, new Ny2SentenceIndexRule());
        }

        /// <summary>
        /// This registers no rules, so subclasses that do not override it add nothing for
        /// non-internal items.
        /// </summary>
        protected override void NonInternalItem(IConfig config)
        {
        }
    }
}
