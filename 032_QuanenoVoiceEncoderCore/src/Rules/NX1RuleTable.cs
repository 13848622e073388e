/*
 * Registers the NX1 series rules: an initializer, the shared IC body rebuild sequence, and three
 * demo-setting rules for body, voice output and voltage supply. The demo body and demo voice
 * output rules both read the NX1 entry of Project.Info.Options and pass that option's fields to
 * GlobalRule helpers. Within the body rule, later calls read option.VoiceOutput after an earlier
 * call has been handed that same item. Every rule holds the project given to the table's
 * constructor.
 */
using Quaneno.Common;
using Quaneno.Core;
using Quaneno.VoiceEncoder.Core;

namespace Quaneno.VoiceEncoder.Core.Rules
{
    class RuleTable_NX1 : RulesTable
    {
        public RuleTable_NX1(VoiceEncoderProject project) : base(project)
        {
            // No BeforeValueChange entries are added, so every before-change lookup on this table
            // returns a NullRule.
            InitializeRule = new NX1Rule_Initialize(project);
            RuleTable_OnValueChange[ItemType.ICBody] = new NX1Rule_ICBodyChange(project);
            RuleTable_OnValueChange[ItemType.DemoBody] = new NX1Rule_DemoBodyChange(project);
            RuleTable_OnValueChange[ItemType.DemoVoiceOutput] = new NX1Rule_DemoVoiceOutputChanged(project);
            RuleTable_OnValueChange[ItemType.DemoVoltageSupply] = new NX1Rule_DemoVoltageSupplyChanged(project);
        }

        public sealed override IRule InitializeRule { get; protected set; }
    }

    class NX1Rule_Initialize : IRule
    {
        protected VoiceEncoderProject Project { get; }

        public NX1Rule_Initialize(VoiceEncoderProject project)
        {
            Project = project;
        }
        public void Excuse()
        {
            Project.Info.Initialize();
        }
    }

    class NX1Rule_ICBodyChange : AbstractRule<ChipSeries>
    {
        public NX1Rule_ICBodyChange(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The rule table changes first, and the remaining steps rebuild data that depends on
            // the new series. ModifySentences uses the command list that ModifyCommandList has
            // just processed. Status clearing and the ROM size calculation run last.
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

    class NX1Rule_DemoBodyChange : AbstractRule<MaskRomId>
    {
        public NX1Rule_DemoBodyChange(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Both guards return silently, so nothing is changed when there is no NX1 option or
            // when the stored option is not an NX1InformationOption.
            if (!Project.Info.Options.ContainsKey(ChipSeries.NX1)) return;
            var option = Project.Info.Options[ChipSeries.NX1] as NX1InformationOption;
            if (option == null) return;
            // When MaskRomManager gives no body for Value, x falls back to the default ChipSeries
            // and a null body is passed on to ModifyVoiceOutput.
            var body = MaskRomManager.GetBody(Value);
            var x = (body == null) ? default(Quaneno.Core.ChipSeries) : body.Series;
            GlobalRule.ModifyHighClockFrequency(Project.Info.Chip.Value, Value, option.HighClockFrequency);
            GlobalRule.ModifyVoiceOutput(Project.Info.Chip.Value, body, x, option.VoiceOutput);
            // This reads option.VoiceOutput.Value after ModifyVoiceOutput has been handed that
            // item, so it has to stay below that call.
            GlobalRule.ModifySpeaker(Value, option.VoiceOutput.Value, option.Speaker);
            GlobalRule.ModifyInterpolation(Value, Project.Info.Chip.Value, x, option.Interpolation);
        }
    }

    class NX1Rule_DemoVoiceOutputChanged : AbstractRule<VoiceOutputTypes>
    {
        public NX1Rule_DemoVoiceOutputChanged(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Unlike the demo body rule, this has no guard: the direct cast throws if the NX1
            // option is missing or is of another type.
            var option = (NX1InformationOption)Project.Info.Options[ChipSeries.NX1];
            GlobalRule.ModifyPpGain(Project.Info.Chip.Value, Value, option.PpGain);
            GlobalRule.ModifyPwmCurrent(Project.Info.Chip.Value, Value, option.PWM);
            // The speaker is keyed here by the OTP body's value, while the demo body rule passes
            // its own MaskRomId Value in the same position.
            GlobalRule.ModifySpeaker(Project.Info.OtpBody.Value, Value, option.Speaker);
        }
    }

    class NX1Rule_DemoVoltageSupplyChanged : AbstractRule<VoltageType>
    {
        public NX1Rule_DemoVoltageSupplyChanged(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // Voltage changes only forward Value; no project data is read.
            GlobalRule.ModifyRegistryVoltage(Value);
        }
    }
}
