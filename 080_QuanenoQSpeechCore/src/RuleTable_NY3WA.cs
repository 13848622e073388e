/*
 * Fills the NY3WA rule table when it is constructed, in the same shape as RuleTable_NY3MA. It sets
 * the named rules for initialising, NewRule, reloading sections, adjusting the recommended IC and
 * running all rules, then adds ItemType-keyed entries to the base class's on-change and
 * before-change dictionaries. All rules wrap the one project passed in and share it.
 */
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY3;

namespace Quaneno.QSpeech.Core
{
    /// <summary>
    /// Rule table for the NY3WA model: each kind of project setting change is linked to the
    /// NY3WARule_ rule that checks and updates the project. The keys are the ones the run-all rule
    /// re-runs, plus the sentence, step and section edits.
    /// </summary>
    internal class RuleTable_NY3WA : RulesTable
    {
        /// <summary>
        /// These are sealed overrides, so subclasses of this table cannot override them again.
        /// Their protected setters are assigned by the constructor below.
        /// </summary>
        public sealed override IRule InitializeRule { get; protected set; }
        public sealed override IRule ModifyRecommedIC { get; protected set; }
        public sealed override IRule VoiceSectionReloadRule { get; protected set; }

        /// <summary>
        /// Two voice-section tables, matching the separate second-page sentence rule below.
        /// </summary>
        public override int SectionTableCount => 2;

        public sealed override IRule NewRule { get; protected set; }
        public sealed override IRule RunAllRule { get; protected set; }

        public RuleTable_NY3WA(QSpeechProject project) : base(project)
        {
            InitializeRule = new NY3WARule_Initialize(project);
            NewRule = new NY3WARule_New(project);
            ModifyRecommedIC = new NY3WARule_ModifyRecommedIC(project);
            VoiceSectionReloadRule = new NY3WARule_ReloadSection(project);
            // The run-all rule receives this table; it reads the entries below when it runs.
            RunAllRule = new NY3WARule_RunAllRule(project, this);

            // Assigning through the indexer adds or replaces the entry, leaving at most one rule
            // per ItemType; the last assignment for a key wins.
            RuleTable_OnValueChange[ItemType.ICBody] = new NY3WARule_ICBodyChange(project);
            RuleTable_OnValueChange[ItemType.PinIOMode] = new NY3WARule_PIN_IOModeChanged(project);
            RuleTable_OnValueChange[ItemType.Factor] = new NY3WARule_SectionFactorChanged(project);
            RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY3WARule_SectionPathChanged(project);
            RuleTable_OnValueChange[ItemType.PowerOnPlay] = new NY3WARule_PowerOnPlayChanged(project);
            RuleTable_OnValueChange[ItemType.ModeSwitch] = new NY3WARule_ModeSwitchChanged(project);
            RuleTable_OnValueChange[ItemType.ModeSwitchInput] = new NY3WARule_ModeSwitchInputChanged(project);
            RuleTable_OnValueChange[ItemType.Toggle] = new NY3WARule_ToggleOnOffChanged(project);
            RuleTable_OnValueChange[ItemType.PauseResume] = new NY3WARule_PauseResumeChanged(project);
            RuleTable_OnValueChange[ItemType.TableRandom] = new NY3WARule_TableRandomChanged(project);
            RuleTable_OnValueChange[ItemType.InternlFeedback] = new NY3WARule_InternalFeedbackChanged(project);
            // EncodeType has a rule in this table, while this table has no LVR entry, unlike
            // RuleTable_NY3MA.
            RuleTable_OnValueChange[ItemType.EncodeType] = new NY3WARule_EncodeTypeChanged(project);

            RuleTable_OnValueChange[ItemType.UH] = new NY3WARule_PIN_UHChanged(project);
            RuleTable_OnValueChange[ItemType.RI] = new NY3WARule_PIN_RIChanged(project);
            // PIN_Debounce and PIN_Debounce_2nd each get their own NY3WARule_PIN_DebounceChanged
            // instance, so both debounce settings are checked alike without sharing one object.
            RuleTable_OnValueChange[ItemType.PIN_Debounce] = new NY3WARule_PIN_DebounceChanged(project);
            RuleTable_OnValueChange[ItemType.PIN_Debounce_2nd] = new NY3WARule_PIN_DebounceChanged(project);
            RuleTable_OnValueChange[ItemType.PinOutputType] = new NY3WARule_PIN_OutputTypeChanged(project);
            RuleTable_OnValueChange[ItemType.TriggerFunction] = new NY3WARule_PIN_TriggerFunctionChanged(project);

            RuleTable_OnValueChange[ItemType.Sentence] = new NY3WARule_SentenceChange(project);
            RuleTable_OnValueChange[ItemType.Sentence_Page2] = new NY3WARule_SentenceChange_2nd(project);

            RuleTable_OnValueChange[ItemType.StepSection] = new NY3WARule_StepSectionChanged(project);
            RuleTable_OnValueChange[ItemType.StepOutputSignal] = new NY3WARule_StepOutputSignal(project);
            RuleTable_OnValueChange[ItemType.RemoveSection] = new NY3WARule_RemoveSection(project);
            RuleTable_OnValueChange[ItemType.SectionPlaySpeed] = new NY3WARule_SectionPlaySpeedChanged(project);

            // VoiceSectionPath is the only before-change entry, and it also has an on-change rule
            // above, so this item type has rules in both dictionaries.
            RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new NY3WARule_BeforeSectionPathChanged(project);
        }
    }
}
