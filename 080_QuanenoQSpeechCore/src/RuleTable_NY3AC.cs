/*
 * Registers another chip family's rules in the shared RulesTable. It fills the same four fixed
 * slots and twelve value-change entries, plus one before-change entry for VoiceSectionPath.
 * PinOutputType and Factor have no entry here, so changes to them resolve to a NullRule. NewRule
 * stays the NullRule set by the base constructor.
 */
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY3;

namespace Quaneno.QSpeech.Core
{
    internal class RuleTable_NY3AC : RulesTable
    {
        public sealed override IRule InitializeRule { get; protected set; }

        public sealed override IRule ModifyRecommedIC { get; protected set; }

        public sealed override IRule VoiceSectionReloadRule { get; protected set; }

        /// <summary>
        /// Reports a single section table.
        /// </summary>
        public override int SectionTableCount => 1;

        public sealed override IRule RunAllRule { get; protected set; }

        public sealed override IRule NewRule { get; protected set; }

        public RuleTable_NY3AC(QSpeechProject project):base(project)
        {
            this.InitializeRule = new NY3ACRule_Initialize(project);
            this.ModifyRecommedIC = new NY3ACRule_ModifyRecommedIC(project);
            this.VoiceSectionReloadRule = new NY3ACRule_ReloadSection(project);
            // Only RunAllRule receives this table as well as the project.
            this.RunAllRule = new NY3ACRule_RunAllRule(project,this);

            this.RuleTable_OnValueChange[ItemType.ICBody] = new NY3ACRule_ICBodyChanged(project);
            this.RuleTable_OnValueChange[ItemType.PlaySpeed] = new NY3ACRule_PlaySpeedChanged(project);
            this.RuleTable_OnValueChange[ItemType.PinIOMode] = new NY3ACRule_IOModeChanged(project);
            this.RuleTable_OnValueChange[ItemType.UH] = new NY3ACRule_UHChanged(project);
            this.RuleTable_OnValueChange[ItemType.PowerOnPlay] = new NY3ACRule_PowerOnPlay(project);
            this.RuleTable_OnValueChange[ItemType.PowerOnLoop] = new NY3ACRule_PowerOnLoop(project);
            this.RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY3ACRule_SectionPathChanged(project);
            this.RuleTable_OnValueChange[ItemType.SectionPlaySpeed] = new NY3ACRule_SectionPlaySpeedChanged(project);
            this.RuleTable_OnValueChange[ItemType.SectionMute] = new NY3ACRule_SectionMuteChanged(project);
            this.RuleTable_OnValueChange[ItemType.Sentence] = new NY3ACRule_SentenceChange(project);
            this.RuleTable_OnValueChange[ItemType.RemoveSection] = new NY3ACRule_RemoveSection(project);
            this.RuleTable_OnValueChange[ItemType.StepSection] = new NY3ACRule_StepSectionChanged(project);

            // VoiceSectionPath is the only item checked before its value changes; every other item
            // falls back to a NullRule.
            this.RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new NY3ACRule_BeforeSectionPathChanged(project);
        }
    }
}
