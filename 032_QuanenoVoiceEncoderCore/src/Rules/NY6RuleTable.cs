/*
 * Defines the NY6 series rules: IC body, demo voice output and demo voltage supply changes have
 * handlers, and every other item resolves to a NullRule. The IC body rule switches the rule table
 * and then rebuilds series-dependent data in a fixed order. The voice output rule updates the PWM
 * item of the NY6 option, taking the output type from that same option.
 */
using Quaneno.Core;
using Quaneno.Common;

namespace Quaneno.VoiceEncoder.Core.Rules
{
    class RuleTable_NY6 : RulesTable
    {
        public RuleTable_NY6(VoiceEncoderProject project) : base(project)
        {
            // No demo chip series entry is registered, so under NY6 mix control is rebuilt only by
            // the IC body rule.
            InitializeRule = new NY6Rule_Initialize(project);
            RuleTable_OnValueChange[ItemType.ICBody] = new NY6Rule_ICBodyChange(project);
            RuleTable_OnValueChange[ItemType.DemoVoiceOutput] = new NY6Rule_DemoVoiceOutputChanged(project);
            RuleTable_OnValueChange[ItemType.DemoVoltageSupply] = new NY6Rule_DemoVoltageSupplyChanged(project);
        }

        public sealed override IRule InitializeRule { get; protected set; }
    }

    class NY6Rule_Initialize : IRule
    {
        protected VoiceEncoderProject Project { get; }
        public NY6Rule_Initialize(VoiceEncoderProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            Project.Info.Initialize();
        }
    }

    class NY6Rule_ICBodyChange : AbstractRule<ChipSeries>
    {
        public NY6Rule_ICBodyChange(VoiceEncoderProject project) : base(project)
        {
        }
        public override void Excuse()
        {
            // Switching the rule table comes first. Sentences are then rebuilt from the command
            // list processed on the line before, and ClearStatus plus CaculateTotalRomSize run
            // once everything else is in place.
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

    class NY6Rule_DemoVoiceOutputChanged : AbstractRule<VoiceOutputTypes>
    {
        public NY6Rule_DemoVoiceOutputChanged(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Both arguments come from the stored NY6 option, which is read twice. The cast throws
            // if that option is missing or is not an NY6InformationOption.
            GlobalRule.ModifyPwm(((NY6InformationOption)Project.Info.Options[ChipSeries.NY6]).PWM, ((NY6InformationOption)Project.Info.Options[ChipSeries.NY6]).VoiceOutput.Value);
        }
    }

    class NY6Rule_DemoVoltageSupplyChanged : AbstractRule<VoltageType>
    {
        public NY6Rule_DemoVoltageSupplyChanged(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // This only passes the new voltage on.
            GlobalRule.ModifyRegistryVoltage(Value);
        }
    }
}
