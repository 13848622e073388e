/*
 * Defines the NY4 series rules, all built around the one project passed into the table. The
 * constructor registers rules for IC body, demo chip series and demo voltage supply, and a
 * NullRule covers any other item. Changing the IC body switches the project's rule table and
 * rebuilds commands, body lists, mix control, sentences and information in order, ending with
 * status clearing and a ROM size recalculation. Changing the demo chip series only updates mix
 * control.
 */
using Quaneno.Core;
using Quaneno.Common;

namespace Quaneno.VoiceEncoder.Core.Rules
{
    class RuleTable_NY4 : RulesTable
    {
        public RuleTable_NY4(VoiceEncoderProject project) : base(project)
        {
            // Nothing is added to the before-change dictionary, so every before-change lookup on
            // this table returns a NullRule.
            InitializeRule = new NY4Rule_Initialize(project);
            RuleTable_OnValueChange[ItemType.ICBody] = new NY4Rule_ICBodyChange(project);
            RuleTable_OnValueChange[ItemType.DemoChipSeries] = new NY4Rule_DemoChipSeriesChange(project);
            RuleTable_OnValueChange[ItemType.DemoVoltageSupply] = new NY4Rule_DemoVoltageSupplyChanged(project);
        }

        public sealed override IRule InitializeRule { get; protected set; }
    }

    class NY4Rule_Initialize : IRule
    {
        protected VoiceEncoderProject Project { get; }
        public NY4Rule_Initialize(VoiceEncoderProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            Project.Info.Initialize();
        }
    }

    class NY4Rule_ICBodyChange : AbstractRule<ChipSeries>
    {
        public NY4Rule_ICBodyChange(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The table is switched before the rebuild so that later changes are dispatched to the
            // new series. The ordering places ModifySentences after ModifyCommandList, whose
            // output it reads, and leaves ClearStatus and the ROM size calculation for last.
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

    class NY4Rule_DemoChipSeriesChange : AbstractRule<Quaneno.Core.ChipSeries>
    {
        public NY4Rule_DemoChipSeriesChange(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Only mix control depends on the demo series under NY4; the chip from Project.Info is
            // paired with the new Value.
            GlobalRule.ModifyMixCtrlList(Project.Info.Chip.Value, Value, Project.Sentences);
        }
    }

    class NY4Rule_DemoVoltageSupplyChanged : AbstractRule<VoltageType>
    {
        public NY4Rule_DemoVoltageSupplyChanged(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // This only forwards the new voltage.
            GlobalRule.ModifyRegistryVoltage(Value);
        }
    }
}
