/*
 * Defines the rule table keyed by ChipSeries.VALRATRA, using the NY7-named rule classes. Every
 * option lookup in these rules casts the VALRATRA entry of Project.Info.Options to
 * NY7InformationOption. A demo chip series change rebuilds mix control and then updates voice
 * output and push-pull gain in that order, with both updates sharing the option's VoiceOutput
 * item. A demo voice output change updates push-pull gain and then PWM. The IC body and voltage
 * rules follow the same pattern as the other series.
 */
using Quaneno.Core;
using Quaneno.Common;

namespace Quaneno.VoiceEncoder.Core.Rules
{
    /// <summary>
    /// VALRATRA is the only table here that handles both demo series and voice output changes.
    /// </summary>
    class RuleTable_VALRATRA : RulesTable
    {
        public RuleTable_VALRATRA(VoiceEncoderProject project) : base(project)
        {
            // No before-change entries are added, so this table returns a NullRule for every
            // before-change lookup.
            InitializeRule = new NY7Rule_Initialize(project);
            RuleTable_OnValueChange[ItemType.ICBody] = new NY7Rule_ICBodyChange(project);
            RuleTable_OnValueChange[ItemType.DemoChipSeries] = new NY7Rule_DemoChipSeriesChange(project);
            RuleTable_OnValueChange[ItemType.DemoVoiceOutput] = new NY7Rule_DemoVoiceOutputChanged(project);
            RuleTable_OnValueChange[ItemType.DemoVoltageSupply] = new NY7Rule_DemoVoltageSupplyChanged(project);
        }

        public sealed override IRule InitializeRule { get; protected set; }
    }

    class NY7Rule_Initialize : IRule
    {
        protected VoiceEncoderProject Project { get; }

        public NY7Rule_Initialize(VoiceEncoderProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            Project.Info.Initialize();
        }
    }

    class NY7Rule_ICBodyChange : AbstractRule<ChipSeries>
    {
        public NY7Rule_ICBodyChange(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The rule table is swapped before the rebuild so that later changes use the new
            // series' rules. ModifySentences reads the command list processed just above. Status
            // clearing and the ROM size calculation finish the sequence.
            Project.ChangeRuleTable(Value);
            GlobalRule.ModifyCommandList(Value, Project.Command);
            GlobalRule.ModifyDemoICBodyList(Value, Project.Info.ICBody);
            GlobalRule.ModifyDemoOtpBodyList(Value, Project.Info.OtpBody);
            GlobalRule.ModifyMixCtrlList(Value, Project.Info.ICBody.Value, Project.Sentences);
            GlobalRule.ModifySentences(Project.Sentences, Project.Command);
            GlobalRule.Info_Rule(Project.VoiceSection, Value, Project.Info.Options, Project.Info);
            GlobalRule.ClearStatus(Project.VoiceSection);
            Project.CaculateTotalRomSize();
        }
    }

    class NY7Rule_DemoChipSeriesChange : AbstractRule<Quaneno.Core.ChipSeries>
    {
        public NY7Rule_DemoChipSeriesChange(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            GlobalRule.ModifyMixCtrlList(Project.Info.Chip.Value, Value, Project.Sentences);
            // NX1 passes the mask ROM body it looked up, but this call passes null for the body
            // and uses the new demo series as the series argument.
            GlobalRule.ModifyVoiceOutput(Project.Info.Chip.Value, null, Value, ((NY7InformationOption)Project.Info.Options[ChipSeries.VALRATRA]).VoiceOutput);
            // ModifyPpGain runs after ModifyVoiceOutput and receives the same VoiceOutput item, so
            // the two calls must keep this order. Any cast throws if the VALRATRA option is
            // missing or is of another type.
            GlobalRule.ModifyPpGain(Project.Info.Chip.Value, Value, ((NY7InformationOption)Project.Info.Options[ChipSeries.VALRATRA]).PpGain, ((NY7InformationOption)Project.Info.Options[ChipSeries.VALRATRA]).VoiceOutput);
        }
    }

    class NY7Rule_DemoVoiceOutputChanged : AbstractRule<VoiceOutputTypes>
    {
        public NY7Rule_DemoVoiceOutputChanged(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The second argument here is Project.Info.ICBody.Value, in the position where the
            // demo series rule passes its new demo series.
            GlobalRule.ModifyPpGain(Project.Info.Chip.Value, Project.Info.ICBody.Value, ((NY7InformationOption)Project.Info.Options[ChipSeries.VALRATRA]).PpGain, ((NY7InformationOption)Project.Info.Options[ChipSeries.VALRATRA]).VoiceOutput);
            // Both calls take the output type from the stored VALRATRA option rather than from Value.
            GlobalRule.ModifyPwm(((NY7InformationOption)Project.Info.Options[ChipSeries.VALRATRA]).PWM, ((NY7InformationOption)Project.Info.Options[ChipSeries.VALRATRA]).VoiceOutput.Value);
        }
    }

    class NY7Rule_DemoVoltageSupplyChanged : AbstractRule<VoltageType>
    {
        public NY7Rule_DemoVoltageSupplyChanged(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // This only forwards the new voltage.
            GlobalRule.ModifyRegistryVoltage(Value);
        }
    }
}
