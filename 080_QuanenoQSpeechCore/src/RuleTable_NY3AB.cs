/*
 * Registers one chip family's rules in the shared RulesTable: fixed slots for initialization,
 * recommended-chip updates, section reload and run-all, plus fourteen rules keyed by the item
 * whose value changed. NewRule is never assigned here. It keeps the NullRule that the base
 * constructor writes through this overriding property.
 */
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY3;

namespace Quaneno.QSpeech.Core
{
    class RuleTable_NY3AB : RulesTable
    {
        public sealed override IRule InitializeRule { get; protected set; }

        public sealed override IRule ModifyRecommedIC { get; protected set; }

        public sealed override IRule VoiceSectionReloadRule { get; protected set; }

        public sealed override IRule RunAllRule { get; protected set; }

        /// <summary>
        /// Reports a single section table.
        /// </summary>
        public override int SectionTableCount => 1;

        public sealed override IRule NewRule { get; protected set; }

        /// <summary>
        /// The base constructor runs first, so both dictionaries exist before the entries below are
        /// stored.
        /// </summary>
        public RuleTable_NY3AB(QSpeechProject project):base(project)
        {
            this.InitializeRule = new NY3ABRule_Initialize(project);
            this.ModifyRecommedIC = new NY3ABRule_ModifyRecommedIC(project);
            this.VoiceSectionReloadRule = new NY3ABRule_ReloadSection(project);
            // RunAllRule is the only rule here that receives this table as well as the project.
            this.RunAllRule = new NY3ABRule_RunAllRule(project, this);

            // Item types with no entry, such as Toggle or EL, resolve to a new NullRule in
            // GetOnValueChangeRule.
            this.RuleTable_OnValueChange[ItemType.ICBody] = new NY3ABRule_ICBodyChanged(project);
            this.RuleTable_OnValueChange[ItemType.PlaySpeed] = new NY3ABRule_PlaySpeedChanged(project);
            this.RuleTable_OnValueChange[ItemType.PinIOMode] = new NY3ABRule_IOModeChanged(project);
            this.RuleTable_OnValueChange[ItemType.UH] = new NY3ABRule_UHChanged(project);
            this.RuleTable_OnValueChange[ItemType.PowerOnPlay] = new NY3ABRule_PowerOnPlay(project);
            this.RuleTable_OnValueChange[ItemType.PowerOnLoop] = new NY3ABRule_PowerOnLoop(project);
            this.RuleTable_OnValueChange[ItemType.PinOutputType] = new NY3ABRule_OutputTypeChanged(project);
            this.RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY3ABRule_SectionPathChanged(project);
            this.RuleTable_OnValueChange[ItemType.SectionPlaySpeed] = new NY3ABRule_SectionPlaySpeedChanged(project);
            this.RuleTable_OnValueChange[ItemType.SectionMute] = new NY3ABRule_SectionMuteChanged(project);
            this.RuleTable_OnValueChange[ItemType.Factor] = new NY3ABRule_SectionFactorChanged(project);
            this.RuleTable_OnValueChange[ItemType.Sentence] = new NY3ABRule_SentenceChange(project);
            this.RuleTable_OnValueChange[ItemType.StepSection] = new NY3ABRule_StepSectionChanged(project);
            this.RuleTable_OnValueChange[ItemType.RemoveSection] = new NY3ABRule_RemoveSection(project);

            // VoiceSectionPath is the only item with a before-change rule; every other item gets a
            // NullRule from GetBeforeValueChangeRule.
            this.RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new NY3ABRule_BeforeSectionPathChanged(project);


        }
    }
}
