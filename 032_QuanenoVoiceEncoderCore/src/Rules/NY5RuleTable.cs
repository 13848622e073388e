/*
 * Defines the NY5 series rules for IC body, demo chip series and demo voltage supply changes, with
 * a NullRule for anything else. The IC body rule runs the same table swap and rebuild sequence
 * used by the other series. The demo chip series rule first rebuilds mix control for the chosen
 * series. It then sets the PWM item in the NY5 option according to whether the demo series is
 * IxbeZoB.
 */
using Quaneno.Core;
using Quaneno.Common;

namespace Quaneno.VoiceEncoder.Core.Rules
{
    class RuleTable_NY5 : RulesTable
    {
        public RuleTable_NY5(VoiceEncoderProject project) : base(project)
        {
            // The table registers no demo voice output rule. Under NY5 the PWM setting is changed
            // only from the demo chip series rule.
            InitializeRule = new NY5Rule_Initialize(project);
            RuleTable_OnValueChange[ItemType.ICBody] = new NY5Rule_ICBodyChange(project);
            RuleTable_OnValueChange[ItemType.DemoChipSeries] = new NY5Rule_DemoChipSeriesChange(project);
            RuleTable_OnValueChange[ItemType.DemoVoltageSupply] = new NY5Rule_DemoVoltageSupplyChanged(project);
        }

        public sealed override IRule InitializeRule { get; protected set; }
    }

    class NY5Rule_Initialize : IRule
    {
        protected VoiceEncoderProject Project { get; }
        public NY5Rule_Initialize(VoiceEncoderProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            Project.Info.Initialize();
        }
    }

    class NY5Rule_ICBodyChange : AbstractRule<ChipSeries>
    {
        public NY5Rule_ICBodyChange(VoiceEncoderProject project) : base(project)
        {
        }
        public override void Excuse()
        {
            // The rule table is swapped first, so any later change goes through the new series'
            // rules. ModifySentences uses the command list that ModifyCommandList has just
            // processed, and status and ROM size are handled after every list has been rebuilt.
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

    class NY5Rule_DemoChipSeriesChange : AbstractRule<Quaneno.Core.ChipSeries>
    {
        public NY5Rule_DemoChipSeriesChange(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Mix control is rebuilt for the current chip and the new demo series before the PWM
            // item is changed.
            GlobalRule.ModifyMixCtrlList(Project.Info.Chip.Value, Value, Project.Sentences);
            // Only the IxbeZoB demo series maps to the push-pull speaker output; every other
            // series maps to PWM. A
            // missing NY5 option throws here.
            GlobalRule.ModifyPwm(((NY5InformationOption)Project.Info.Options[ChipSeries.NY5]).PWM, (Value != Quaneno.Core.ChipSeries.IxbeZoB) ? VoiceOutputTypes.PWM : VoiceOutputTypes.Push_Pull);
        }
    }

    class NY5Rule_DemoVoltageSupplyChanged : AbstractRule<VoltageType>
    {
        public NY5Rule_DemoVoltageSupplyChanged(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // This only forwards the new voltage.
            GlobalRule.ModifyRegistryVoltage(Value);
        }
    }
}
