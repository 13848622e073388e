/*
 * Base rule map for NY2 parts. GlobalItem renames shared items and hides BootOnly null space. It
 * blanks or disables voice and sentence columns whose value is zero, and forces toggle keys and
 * feedback paths to N/A when their options are Off. It also splits pin settings by I/O mode and
 * shares one ROM size rule. InternalItem adds only the step index rule.
 */
using SP = Quaneno.Bin.Core.OptionItem;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html.RuleCondition;
using Quaneno.Bin.Html.Rules;
using Quaneno.Bin.Html.Rules.Ny2;


namespace Quaneno.Bin.Html.Maps
{
    abstract class NY2RuleMap : AbstractRuleMap
    {
        protected override void GlobalItem(ConfigData config)
        {
            //NY2共通
            Set(DP.PWM, Rule.ChangeOptionName("PWM Current", null));
            Set(DP.LvrAlwaysOn, Rule.ChangeOptionName("OPALVRB", null));
            Set(DP.Pin_NullSpace, Rule.Hide(When.PinType(PinType.BootOnly)));

            // MLD and voice section IDs use the same rule type, each with its own instance.
            Set(DP.MLD_SectionId, new Ny2SectionIdRule());
            Set(DP.VoiceSectionId, new Ny2SectionIdRule());

            //0の値の時は空白でいい。
            Set(DP.VoiceSr, Rule.ForceText("", new Ny2VoiceZero()));
            Set(DP.VoiceFactor, Rule.ForceText("", new Ny2VoiceZero()));

            // テンポの値がゼロのとき - フィールドが無効化される
            Set(DP.Sent_Tempo, Rule.DisableColumn(
                When.Text(SP.Tempo).IsEqual("0")
                ));
            Set(DP.Sent_EnvLength, Rule.DisableColumn(
                When.Text(SP.EnvLength).IsEqual("0")
                ));
            // Play speed and its internal variant both read PlaySpeedNY2, so a 0 there disables
            // both columns.
            Set(DP.Sent_PlaySpeed, Rule.DisableColumn(
                When.Text(SP.PlaySpeedNY2).IsEqual("0")
                ));
            Set(DP.Sent_PlaySpeedNy2Internal, Rule.DisableColumn(
                When.Text(SP.PlaySpeedNY2).IsEqual("0")
                ));

            Set(DP.Sent_Oky2, Rule.ChangeOptionName("O5", null));
            Set(DP.Sent_SectionId, Rule.ChangeOptionName("Section ID", null));


            // Alarm input becomes N/A when its own option is Off.
            IRuleCondition condAlarm = When.OptionEqual(SP.AlarmInput, SwitchType.Off);
            Set(DP.AlarmInput, Rule.ForceNa(condAlarm));

            // lsw type AND feedback AND path = NA
            
            IRuleCondition n0 = When.OptionEqual(SP.SwitchType1, SwitchType.Off);
            IRuleCondition n1 = When.OptionEqual(SP.InternalFeedback1, SwitchType.Off);
            IRuleCondition n2 = When.OptionEqual(SP.InternalFeedbackPath1,SwitchType.Off);
            IRuleCondition n = new CondAnd(new IRuleCondition[] { n0, n1, n2 });

            // The toggle key stays usable if any of the three options is On. For example,
            // SwitchType1 On with both feedback options Off keeps it.
            Set(DP.ToggleOnOffKey1, Rule.ForceNa(n));

            // lsw type AND feedback AND path = NA
            IRuleCondition m0 = When.OptionEqual(SP.SwitchType2, SwitchType.Off);
            IRuleCondition m1 = When.OptionEqual(SP.InternalFeedback2, SwitchType.Off);
            IRuleCondition m2 = When.OptionEqual(SP.InternalFeedbackPath2,SwitchType.Off);
            IRuleCondition m = new CondAnd(new IRuleCondition[] { m0, m1, m2 });

            Set(DP.ToggleOnOffKey2, Rule.ForceNa(m));

            // Each feedback path is N/A when its service option is Off.
            Set(DP.InternalFeedbackPath1, Rule.ForceNa(
                When.OptionEqual(SP.InternalFeedbackPath1Service, SwitchType.Off)
                ));
            Set(DP.InternalFeedbackPath2, Rule.ForceNa(
                When.OptionEqual(SP.InternalFeedbackPath2Service, SwitchType.Off)
                ));


            //Io condition
            IRuleCondition mtrMode = When.OptionEqual(SP.Pin_IoMode, PinIoModeType.Switch);
            IRuleCondition mtrMode2 = When.OptionEqual(SP.Pin_IoMode, PinIoModeType.Io);

            // Io mode makes the input-side items N/A, and Switch mode makes output type and
            // connect type N/A. Output current is not covered here.
            Set(DP.Pin_TriggerMode, Rule.ForceNa(mtrMode2));
            Set(DP.Pin_Debounce, Rule.ForceNa(mtrMode2));

            Set(DP.Pin_InputType, Rule.ForceNa(mtrMode2));
            Set(DP.Pin_TriggerFunction, Rule.ForceNa(mtrMode2));
            Set(DP.Pin_OutputType, Rule.ForceNa(mtrMode));
            Set(DP.Pin_ConnectType, Rule.ForceNa(mtrMode));

            //ROMサイズの特化処理
            IRule voiceRomSizeRule = new Ny2VoiceRomsizeRule(When.TargetOTP(config));
            // One rule instance, built with the OTP-target condition from config, is shared by all
            // four ROM size items.
            Set(DP.VoiceRomSize, voiceRomSizeRule);
            Set(DP.VoiceRomSizeInternal, voiceRomSizeRule);
            Set(DP.MLD_RomSize, voiceRomSizeRule);
            Set(DP.MLD_RomSizeInternal, voiceRomSizeRule);
        }

        protected override void InternalItem(ConfigData config)
        {
            // Internal items get only the step index rule; NonInternalItem adds nothing.
            Set(DP.Sent_StepIndexHex, new Ny2SentenceIndexRule());
        }

        protected override void NonInternalItem(ConfigData config)
        {
        }

    }
}
