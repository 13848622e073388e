/*
 * Defines the NY2 series rules. The constructor registers handlers for IC body, demo chip series
 * and demo voltage supply, and any other item falls back to a NullRule. The IC body rule replaces
 * the project's rule table and then rebuilds commands, body lists, mix control, sentences and
 * information in a set order. The demo chip series rule only rebuilds the sentences' mix-control
 * data for the chosen series.
 */
using Quaneno.Core;
using Quaneno.Common;

namespace Quaneno.VoiceEncoder.Core.Rules
{
    class RuleTable_NY2 : RulesTable
    {
        public RuleTable_NY2(VoiceEncoderProject project) : base(project)
        {
            // Only three value-change items are registered, so demo body and demo voice output
            // changes have no effect under NY2.
            InitializeRule = new NY2Rule_Initialize(project);
            RuleTable_OnValueChange[ItemType.ICBody] = new NY2Rule_ICBodyChange(project);
            RuleTable_OnValueChange[ItemType.DemoChipSeries] = new NY2Rule_DemoChipSeriesChange(project);
            RuleTable_OnValueChange[ItemType.DemoVoltageSupply] = new NY2Rule_DemoVoltageSupplyChanged(project);
        }

        public sealed override IRule InitializeRule { get; protected set; }
    }

    class NY2Rule_Initialize : IRule
    {
        protected VoiceEncoderProject Project { get; }
        public NY2Rule_Initialize(VoiceEncoderProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            Project.Info.Initialize();
        }
    }

    class NY2Rule_ICBodyChange : AbstractRule<ChipSeries>
    {
        public NY2Rule_ICBodyChange(VoiceEncoderProject project) : base(project)
        {
        }
        public override void Excuse()
        {
            // The rule table is swapped before anything else, so later lookups use the new series'
            // rules. Sentences are rebuilt from the command list that was processed just above
            // them. Status is cleared and ROM size recomputed only after all the data has been
            // rewritten.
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

    class NY2Rule_DemoChipSeriesChange : AbstractRule<Quaneno.Core.ChipSeries>
    {
        public NY2Rule_DemoChipSeriesChange(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The argument pairing differs from the IC body rule: here the chip comes from
            // Project.Info.Chip and the demo series is the new Value.
            GlobalRule.ModifyMixCtrlList(Project.Info.Chip.Value,Value,Project.Sentences);
        }
    }

    class NY2Rule_DemoVoltageSupplyChanged : AbstractRule<VoltageType>
    {
        public NY2Rule_DemoVoltageSupplyChanged(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // This only forwards the new voltage to the registry helper.
            GlobalRule.ModifyRegistryVoltage(Value);
        }
    }
}
