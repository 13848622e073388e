/*
 * Sets up the rules for the NY3DB variant. The base constructor runs first. The constructor then
 * builds each rule once for the given project. It fills four fixed slots: initialize,
 * recommended-IC change, section reload and run-all. It also fills two tables keyed by ItemType:
 * one for rules run after a value changes and one for rules run before it changes. This class only
 * wires these rules in and holds no other logic.
 */
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY3;

namespace Quaneno.QSpeech.Core
{
    internal class RuleTable_NY3DB : RulesTable
    {
        /// <summary>
        /// Each is a sealed override with a protected setter. It is filled in the constructor
        /// below, and no subclass can override it again.
        /// </summary>
        public sealed override IRule InitializeRule { get; protected set; }
        public sealed override IRule ModifyRecommedIC { get; protected set; }
        public sealed override IRule VoiceSectionReloadRule { get; protected set; }

        /// <summary>
        /// An expression body returning a constant, so every project gives 2 for this variant. The
        /// NY3LA table gives 1.
        /// </summary>
        public override int SectionTableCount => 2;

        public sealed override IRule NewRule { get; protected set; }
        public sealed override IRule RunAllRule { get; protected set; }
        /// <summary>
        /// The base constructor has already run, so the two rule tables indexed below must exist by
        /// this point. Every rule receives the same project instance.
        /// </summary>
        public RuleTable_NY3DB(QSpeechProject project) : base(project)
        {
            InitializeRule = new NY3DBRule_Initialize(project);
            ModifyRecommedIC = new NY3DBRule_ModifyRecommedIC(project);
            VoiceSectionReloadRule = new NY3DBRule_ReloadSection(project);
            // RunAllRule is the only rule that also gets this table. The value-change entries are
            // not added until after this line. Any lookup it made into the table while being
            // constructed would therefore find them missing.
            RunAllRule = new NY3DBRule_RunAllRule(project, this);

            // Each entry maps the kind of item whose value changed to the rule that reacts after
            // the change. An item kind with no line here has no after-change rule in this table.
            RuleTable_OnValueChange[ItemType.ICBody] = new NY3DBRule_ICBodyChange(project);
            RuleTable_OnValueChange[ItemType.PinIOMode] = new NY3DBRule_PIN_IOModeChanged(project);
            RuleTable_OnValueChange[ItemType.Factor] = new NY3DBRule_SectionFactorChanged(project);
            RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY3DBRule_SectionPathChanged(project);
            RuleTable_OnValueChange[ItemType.PowerOnPlay] = new NY3DBRule_PowerOnPlayChanged(project);

            // MotorRecover and its sensor-input kind are separate keys with separate rules. SC,
            // SCInput and the two ModeSwitch kinds below are split the same way.
            RuleTable_OnValueChange[ItemType.MotorRecover] = new NY3DBRule_MotorRecoverChanged(project);
            RuleTable_OnValueChange[ItemType.MotorRecover_SeneorInput] = new NY3DBRule_MotorRecoverInputChanged(project);

            RuleTable_OnValueChange[ItemType.SC] = new NY3DBRule_SpecialSCChanged(project);
            RuleTable_OnValueChange[ItemType.SCInput] = new NY3DBRule_SpecialSCInputChanged(project);

            RuleTable_OnValueChange[ItemType.ModeSwitch] = new NY3DBRule_ModeSwitchChanged(project);
            RuleTable_OnValueChange[ItemType.ModeSwitchInput] = new NY3DBRule_ModeSwitchInputChanged(project);


            RuleTable_OnValueChange[ItemType.Toggle] = new NY3DBRule_ToggleOnOffChanged(project);
            RuleTable_OnValueChange[ItemType.LVR] = new NY3DBRule_LVRChanged(project);
            RuleTable_OnValueChange[ItemType.PauseResume] = new NY3DBRule_PauseResumeChanged(project);
            RuleTable_OnValueChange[ItemType.TableRandom] = new NY3DBRule_TableRandomChanged(project);
            RuleTable_OnValueChange[ItemType.InternlFeedback] = new NY3DBRule_InternalFeedbackChanged(project);
            RuleTable_OnValueChange[ItemType.OKY1Sentence] = new NY3DBRule_OKY1SentenceChanged(project);
            RuleTable_OnValueChange[ItemType.OneWire] = new NY3DBRule_OneWireChanged(project);

            RuleTable_OnValueChange[ItemType.UH] = new NY3DBRule_PIN_UHChanged(project);
            RuleTable_OnValueChange[ItemType.RI] = new NY3DBRule_PIN_RIChanged(project);
            RuleTable_OnValueChange[ItemType.PIN_Debounce] = new NY3DBRule_PIN_DebounceChanged(project);
            // PIN_Debounce and PIN_Debounce_2nd use the same rule class. Each key gets its own
            // instance, so both debounce settings are handled by identical logic.
            RuleTable_OnValueChange[ItemType.PIN_Debounce_2nd] = new NY3DBRule_PIN_DebounceChanged(project);
            RuleTable_OnValueChange[ItemType.PinOutputType] = new NY3DBRule_PIN_OutputTypeChanged(project);
            RuleTable_OnValueChange[ItemType.TriggerFunction] = new NY3DBRule_PIN_TriggerFunctionChanged(project);

            RuleTable_OnValueChange[ItemType.Sentence] = new NY3DBRule_SentenceChange(project);
            // Unlike the debounce pair, the second-page sentence kinds get their own _2nd rule
            // classes rather than reusing the first-page ones.
            RuleTable_OnValueChange[ItemType.Sentence_Page2] = new NY3DBRule_SentenceChange_2nd(project);
            RuleTable_OnValueChange[ItemType.SentenceType] = new NY3DBRule_SentenceTypeChange(project);
            RuleTable_OnValueChange[ItemType.SentenceType_2nd] = new NY3DBRule_SentenceTypeChange_2nd(project);

            RuleTable_OnValueChange[ItemType.StepSection] = new NY3DBRule_StepSectionChanged(project);
            RuleTable_OnValueChange[ItemType.StepOutputSignal] = new NY3DBRule_StepOutputSignal(project);
            // Removing a section also goes through the value-change table, under
            // ItemType.RemoveSection.
            RuleTable_OnValueChange[ItemType.RemoveSection] = new NY3DBRule_RemoveSection(project);

            // SectionPlaySpeed has an after-change rule in each of the four tables in this
            // document.
            RuleTable_OnValueChange[ItemType.SectionPlaySpeed] = new NY3DBRule_SectionPlaySpeedChanged(project);

            //before
            RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new NY3DBRule_BeforeSectionPathChanged(project);
        }
    }
}
