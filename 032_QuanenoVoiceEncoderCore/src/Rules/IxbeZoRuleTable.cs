/*
 * Builds the rule table for the IxbeZo series. The constructor fills the base class's value-change
 * dictionary with rule objects that all share the one project passed in. Items with no entry get a
 * NullRule from RulesTable.GetOnValueChangeRule. The IC body rule switches the project's rule
 * table and then rebuilds series-dependent data in a fixed order. The voltage rule only forwards
 * the new voltage.
 */
using Quaneno.Core;
using Quaneno.Common;

namespace Quaneno.VoiceEncoder.Core.Rules
{
    /// <summary>
    /// IxbeZo has no demo series or voice output entry, so those changes get a NullRule.
    /// </summary>
    class RuleTable_IxbeZo : RulesTable
    {
        public RuleTable_IxbeZo(VoiceEncoderProject project) : base(project)
        {
            // InitializeRule is assigned here because the sealed override only has a protected
            // setter. No BeforeValueChange entries are added, so every before-change lookup on
            // this table gives a NullRule.
            InitializeRule = new IxbeZoRule_Initialize(project);
            RuleTable_OnValueChange[ItemType.ICBody] = new IxbeZoRule_ICBodyChange(project);
            RuleTable_OnValueChange[ItemType.DemoVoltageSupply] = new IxbeZoRule_DemoVoltageSupplyChanged(project);
        }

        public sealed override IRule InitializeRule { get; protected set; }
    }

    class IxbeZoRule_Initialize : IRule
    {
        protected VoiceEncoderProject Project { get; }
        public IxbeZoRule_Initialize(VoiceEncoderProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            // Only Project.Info is initialized; this rule touches no other project data.
            Project.Info.Initialize();
        }
    }

    class IxbeZoRule_ICBodyChange : AbstractRule<ChipSeries>
    {
        public IxbeZoRule_ICBodyChange(VoiceEncoderProject project) : base(project)
        {
        }
        public override void Excuse()
        {
            // The rule table is switched first, so any later change is looked up in the new
            // series' table. ModifySentences then works on Project.Command after ModifyCommandList
            // has processed it for Value.
            Project.ChangeRuleTable(Value);
            GlobalRule.ModifyCommandList(Value, Project.Command);
            GlobalRule.ModifyDemoICBodyList(Value, Project.Info.ICBody);
            GlobalRule.ModifyDemoOtpBodyList(Value, Project.Info.OtpBody);
            GlobalRule.ModifyMixCtrlList(Value, Project.Info.ICBody.Value, Project.Sentences);
            GlobalRule.ModifySentences(Project.Sentences, Project.Command);
            GlobalRule.Info_Rule(Project.VoiceSection, Value, Project.Info.Options, Project.Info);
            // Clearing status and recomputing ROM size come last, after every list and the voice
            // section have been rewritten.
            GlobalRule.ClearStatus(Project.VoiceSection);
            Project.CaculateTotalRomSize();
        }
    }

    class IxbeZoRule_DemoVoltageSupplyChanged : AbstractRule<VoltageType>
    {
        public IxbeZoRule_DemoVoltageSupplyChanged(VoiceEncoderProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            GlobalRule.ModifyRegistryVoltage(Value);
        }
    }
}
