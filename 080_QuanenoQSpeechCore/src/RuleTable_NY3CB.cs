/*
 * Registers the rules for a chip family that reports two section tables rather than one. It fills
 * the four fixed slots, value-change rules for nineteen item types including POPInterrupt,
 * OneWire, LVR, PIN_Debounce and TriggerFunction, and a before-change rule for VoiceSectionPath.
 * PlaySpeed, PowerOnLoop and SectionMute have no entry and resolve to a NullRule. NewRule keeps
 * the NullRule set by the base constructor.
 */
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY3;

namespace Quaneno.QSpeech.Core
{
    class RuleTable_NY3CB : RulesTable
    {
        public sealed override IRule InitializeRule { get; protected set; }

        public sealed override IRule ModifyRecommedIC { get; protected set; }

        public sealed override IRule VoiceSectionReloadRule { get; protected set; }

        /// <summary>
        /// Two section tables, against one in the other tables shown.
        /// </summary>
        public override int SectionTableCount => 2;

        public sealed override IRule NewRule { get; protected set; }

        public sealed override IRule RunAllRule { get; protected set; }

        public RuleTable_NY3CB(QSpeechProject project) : base(project)
        {
            this.InitializeRule = new NY3CBRule_Initialize(project);
            this.ModifyRecommedIC = new NY3CBRule_ModifyRecommedIC(project);
            this.VoiceSectionReloadRule = new NY3CBRule_ReloadSection(project);
            // RunAllRule is handed this table along with the project.
            this.RunAllRule = new NY3CBRule_RunAllRule(project, this);

            this.RuleTable_OnValueChange[ItemType.ICBody] = new NY3CBRule_ICBodyChange(project);

            this.RuleTable_OnValueChange[ItemType.PinIOMode] = new NY3CBRule_IOModeChanged(project);
            this.RuleTable_OnValueChange[ItemType.PinOutputType] = new NY3CBRule_OutputTypeChanged(project);
            this.RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY3CBRule_SectionPathChanged(project);
            this.RuleTable_OnValueChange[ItemType.Factor] = new NY3CBRule_SectionFactroChanged(project);
            // Indexer assignment overwrites the VoiceSectionPath entry stored above, so the
            // dictionary still holds one rule per item type.
            this.RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY3CBRule_SectionPathChanged(project);
            this.RuleTable_OnValueChange[ItemType.PowerOnPlay] = new NY3CBRule_PowerOnPlayChanged(project);
            this.RuleTable_OnValueChange[ItemType.StepSection] = new NY3CBRule_StepSectionChanged(project);
            this.RuleTable_OnValueChange[ItemType.InternlFeedback] = new NY3CBRule_InternalFeedbackChanged(project);

            this.RuleTable_OnValueChange[ItemType.Sentence] = new NY3CBRule_SentenceChange(project);
            this.RuleTable_OnValueChange[ItemType.POPInterrupt] = new NY3CBRule_POPInterrupt(project);
            this.RuleTable_OnValueChange[ItemType.Toggle] = new NY3CBRule_ToggleOnOffChanged(project);
            this.RuleTable_OnValueChange[ItemType.OneWire] = new NY3CBRule_OneWireChanged(project);
            this.RuleTable_OnValueChange[ItemType.LVR] = new NY3CBRule_LVRChanged(project);
            this.RuleTable_OnValueChange[ItemType.PIN_Debounce] = new NY3CBRule_DebounceChanged(project);
            this.RuleTable_OnValueChange[ItemType.UH] = new NY3CBRule_UHChanged(project);
            this.RuleTable_OnValueChange[ItemType.RI] = new NY3CBRule_RIChanged(project);
            
            this.RuleTable_OnValueChange[ItemType.TriggerFunction] = new NY3CBRule_TriggerFunctionChanged(project);
            this.RuleTable_OnValueChange[ItemType.RemoveSection] = new NY3CBRule_RemoveSection(project);
            this.RuleTable_OnValueChange[ItemType.SectionPlaySpeed] = new NY3CBRule_SectionPlaySpeedChanged(project);

            // The sole before-change entry; all other items fall back to a NullRule.
            this.RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new NY3CBRule_BeforeSectionPathChanged(project);
        }
    }
}
