/*
 * Registers the NY3 DA rule set, with extra limits for targets whose OTP ID is GPL21A, GPL21M or
 * GPL21H. Globally it renames the ROM size options and names Sent_Oky2 and Output4 pins "O4". It
 * hides I/O mode and null space for pins of type None, adds DA max-sentence and
 * play-speed-as-frequency rules, then calls Add3P010Rule. The non-internal pass adds
 * direction-based pin N/A rules and switch-driven N/A rules for SC input, the motor options, the
 * toggle key and key press. It also hides Sent_O3 and Sent_Oky2 on GPL21 targets.
 */
using Op = Quaneno.Bin.Core.OptionItem;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.Rules.Ny3;
using Quaneno.Core;

namespace Quaneno.Bin.Html.Maps
{
    internal class NY3DA_RuleMap : NY3RuleMapBase
    {
        protected override void GlobalItem(ConfigData config)
        {
            base.GlobalItem(config);

            Set(DP.VoiceRomSize, Rule.ChangeOptionName("Rom Size (Mask)"));
            Set(DP.VoiceRomSizeInternal, Rule.ChangeOptionName("Rom Size (Mask)"));

            Set(DP.Sent_Oky2, Rule.ChangeOptionName("O4"));
            // Only pins of type Output4 are renamed, matching the "O4" name given to Sent_Oky2
            // just above.
            Set(DP.Pin_OutputType, new ChangePinName("O4", When.PinType(PinType.Output4)));

            var cond_PinType_None = When.PinType(PinType.None);
            Set(DP.Pin_IoMode, Rule.Hide(cond_PinType_None));
            Set(DP.Pin_NullSpace, Rule.Hide(cond_PinType_None));

            Set(DP.Misc_OKY1_MaxSentenceLength, new Ny3DaMaxSentenceRule());
            Set(DP.Misc_OKY2_MaxSentenceLength, new Ny3DaMaxSentenceRule());

            Set(DP.VoicePlaySpeed, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.VoiceTime, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.MutePlaySpeed, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.MuteTime, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.Sent_PlaySpeed, new Ny3PlaySpeedAsFrequencyRule());
            Set(DP.Sent_TotalTime, new Ny3PlaySpeedAsFrequencyRule());

            // Add3P010Rule receives the same config, so its conditions follow this configuration's
            // target OTP ID.
            Add3P010Rule(config);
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

            // The three motor options share one condition and become N/A together when the global
            // ESD switch is On.
            var cond_Esd_On = When.GlobalOptionEqual(Op.Misc_Esd, SwitchType.On);
            Set(DP.MotorOutput, Rule.ForceNa(cond_Esd_On));
            Set(DP.MotorSensorInput, Rule.ForceNa(cond_Esd_On));
            Set(DP.MotorRecoveringSignal, Rule.ForceNa(cond_Esd_On));

            var cond_Key_On = When.GlobalOptionEqual(Op.Misc_OnOffKey, SwitchType.On);
            Set(DP.ToggleOnOffKey, Rule.ForceNa(cond_Key_On));

            var cond_KeyPressed_On = When.GlobalOptionEqual(Op.Misc_KeyPress, SwitchType.On);
            Set(DP.KeyPressed, Rule.ForceNa(cond_KeyPressed_On));

            // The .OR chain makes the condition true when the config's target OTP ID matches any
            // of the three GPL21 variants; Add3P010Rule builds the same chain for its own
            // condition.
            var approproate21seriesTarget = When.TargetOtpId(config, OtpId.GPL21A).OR.TargetOtpId(config, OtpId.GPL21M).OR.TargetOtpId(config, OtpId.GPL21H);
            Set(DP.Sent_O3, Rule.Hide(approproate21seriesTarget));
            Set(DP.Sent_Oky2, Rule.Hide(approproate21seriesTarget));
        }

        /// <summary>
        /// Builds one condition: a GPL21 target together with a pin of type Output4 or Input4. The
        /// I/O mode option gets it through a Ny3P010NaPinRule and a HideOptionName rule. The pin
        /// trigger, debounce, input, reset, output, sink-current and QIO options and the sentence
        /// I/O range get it through hide rules. For example, an Input4 pin on a GPL21M target meets
        /// the condition, while the same pin on a target outside the three GPL21 IDs does not.
        /// </summary>
        private void Add3P010Rule(ConfigData config)
        {
            var cond_targetsAre21Series = When.TargetOtpId(config, OtpId.GPL21A).OR.TargetOtpId(config, OtpId.GPL21M).OR.TargetOtpId(config, OtpId.GPL21H);
            var cond_Pin_IsOutput = When.PinType(PinType.Output4);
            var cond_Pin_IsInput4 = When.PinType(PinType.Input4);

            var invalidCondition = new CondAnd(cond_targetsAre21Series, new CondOr(cond_Pin_IsOutput, cond_Pin_IsInput4));

            Set(DP.Pin_IoMode, new Ny3P010NaPinRule(config, invalidCondition));
            Set(DP.Pin_IoMode, new HideOptionName(invalidCondition));
            Set(DP.Pin_TriggerMode, Rule.Hide(invalidCondition));
            Set(DP.Pin_Debounce, Rule.Hide(invalidCondition));
            Set(DP.Pin_InputType, Rule.Hide(invalidCondition));
            Set(DP.Pin_TriggerFunction, Rule.Hide(invalidCondition));
            Set(DP.Pin_Reset, Rule.Hide(invalidCondition));
            Set(DP.Pin_TriggerMode_2nd, Rule.Hide(invalidCondition));
            Set(DP.Pin_Debounce_2nd, Rule.Hide(invalidCondition));
            Set(DP.Pin_OutputType, Rule.Hide(invalidCondition));
            Set(DP.Pin_SinkCurrent, Rule.Hide(invalidCondition));
            Set(DP.Pin_SinkCurrent, Rule.Hide(invalidCondition));
            Set(DP.Pin_SinkCurrent, Rule.Hide(invalidCondition));
            Set(DP.Pin_QioOutputType, Rule.Hide(invalidCondition));

            Set(DP.Sent_IoRange, Rule.Hide(invalidCondition));
        }
    }
}
