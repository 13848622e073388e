/*
 * Registers the IxbeZo family's rules on top of the base rules table. The constructor installs
 * lifecycle rules for initialization, new projects, section reload and a run-all pass. It then
 * fills the after-change table keyed by ItemType and adds a single before-change entry. Paired
 * item types such as Oky1 and Oky2, MotorRecover1 and MotorRecover2, and PowerOnPlay and its
 * second-page variant get separate instances of the same rule class. Every rule is built with the
 * project passed to the constructor, and the run-all rule also receives the table itself.
 */
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY4;

namespace Quaneno.QSpeech.Core
{
    /// <summary>
    /// Rule table for the IxbeZo family. Each entry maps an item type to the rule that runs when
    /// an option of that type changes; the table has two section tables.
    /// </summary>
    internal class RuleTable_IxbeZo : RulesTable
    {
        /// <summary>
        /// Sealed overrides with protected setters let this constructor assign the lifecycle rules
        /// while stopping subclasses from overriding these properties again.
        /// </summary>
        public sealed override IRule RunAllRule { get; protected set; }
        /// <summary>
        /// The base constructor runs first with the same project, before any rule is assigned here.
        /// </summary>
        public RuleTable_IxbeZo(QSpeechProject project) 
            : base(project) 
        {
            InitializeRule = new IxbeZoRule_Initialize(project);
            NewRule = new IxbeZoRule_New(project);
            // This family assigns a NullRule here rather than a family-specific rule class.
            ModifyRecommedIC = new NullRule();
            VoiceSectionReloadRule = new IxbeZoRule_ReloadSection(project);
            // Receives this table before any change rules are registered below, so it holds a
            // reference to a table that is still being filled during construction.
            RunAllRule = new IxbeZoRule_RunAllRule(project, this);

            // Edit relationship
            // Section part
            RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new IxbeZoRule_SectionPathChanged(project);
            RuleTable_OnValueChange[ItemType.Factor] = new IxbeZoRule_SectionFactorChanged(project);
            RuleTable_OnValueChange[ItemType.ICBody] = new IxbeZoRule_ICBodyChanged(project);

            // I/O part
            RuleTable_OnValueChange[ItemType.PinIOMode] = new IxbeZoRule_PIN_IOModeChanged(project);
            RuleTable_OnValueChange[ItemType.Oky1Select] = new IxbeZoRule_OkySelectChanged(project);
            RuleTable_OnValueChange[ItemType.Oky1Input] = new IxbeZoRule_OkySelectInputChanged(project);
            // Oky2 reuses the Oky1 rule classes as fresh instances, so both selects follow the
            // same logic.
            RuleTable_OnValueChange[ItemType.Oky2Select] = new IxbeZoRule_OkySelectChanged(project);
            RuleTable_OnValueChange[ItemType.Oky2Input] = new IxbeZoRule_OkySelectInputChanged(project);
            RuleTable_OnValueChange[ItemType.ModeSwitch] = new IxbeZoRule_ModeSwitchChanged(project);
            RuleTable_OnValueChange[ItemType.ModeSwitchInput] = new IxbeZoRule_ModeSwitchInputChanged(project);
            RuleTable_OnValueChange[ItemType.MotorRecover1] = new IxbeZoRule_MotorRecoverChanged(project);
            RuleTable_OnValueChange[ItemType.MotorRecover1_SeneorInput] = new IxbeZoRule_MotorRecoverInputChanged(project);
            RuleTable_OnValueChange[ItemType.MotorRecover1_MotorOutput] = new IxbeZoRule_MotorRecoverOutputChanged(project);
            // The second motor-recover channel gets new instances of the same three rule classes
            // as the first.
            RuleTable_OnValueChange[ItemType.MotorRecover2] = new IxbeZoRule_MotorRecoverChanged(project);
            RuleTable_OnValueChange[ItemType.MotorRecover2_SeneorInput] = new IxbeZoRule_MotorRecoverInputChanged(project);
            RuleTable_OnValueChange[ItemType.MotorRecover2_MotorOutput] = new IxbeZoRule_MotorRecoverOutputChanged(project);
            RuleTable_OnValueChange[ItemType.PowerOnPlay] = new IxbeZoRule_PowerOnPlayChanged(project);
            RuleTable_OnValueChange[ItemType.PowerOnPlay_2nd] = new IxbeZoRule_PowerOnPlayChanged(project);//Same method
            RuleTable_OnValueChange[ItemType.PauseResume] = new IxbeZoRule_PauseResumeChanged(project);
            RuleTable_OnValueChange[ItemType.PauseResumeInput] = new IxbeZoRule_PauseResumeInputChanged(project);
            RuleTable_OnValueChange[ItemType.TestMode] = new IxbeZoRule_TestModeChanged(project);
            RuleTable_OnValueChange[ItemType.TestMode_Output] = new IxbeZoRule_TestModeOutputChanged(project);
            RuleTable_OnValueChange[ItemType.Reset] = new IxbeZoRule_ResetChanged(project);
            RuleTable_OnValueChange[ItemType.VolumeSelect] = new IxbeZoRule_VolumeSelectChanged(project);
            RuleTable_OnValueChange[ItemType.VolumeSelectInput] = new IxbeZoRule_VolumeSelectInputChanged(project);
            RuleTable_OnValueChange[ItemType.EdgeLoop] = new IxbeZoRule_PIN_EdgeLoopChanged(project);
            RuleTable_OnValueChange[ItemType.LoopEnd] = new IxbeZoRule_PIN_LoopEndChanged(project);
            RuleTable_OnValueChange[ItemType.LoopOnOff] = new IxbeZoRule_PIN_LoopOnOffChanged(project);
            RuleTable_OnValueChange[ItemType.Toggle] = new IxbeZoRule_PIN_ToggleOnOffChanged(project);
            RuleTable_OnValueChange[ItemType.SentenceSeq] = new IxbeZoRule_PIN_LevelSequentialChanged(project);
            RuleTable_OnValueChange[ItemType.TriggerFunction] = new IxbeZoRule_PIN_TriggerFunctionChanged(project);
            RuleTable_OnValueChange[ItemType.MatrixCombination] = new IxbeZoRule_MatrixCombinationChanged(project);
            RuleTable_OnValueChange[ItemType.MatrixGnd] = new IxbeZoRule_MatrixGndChanged(project);
            RuleTable_OnValueChange[ItemType.RemoveSection] = new IxbeZoRule_RemoveSection(project);
            RuleTable_OnValueChange[ItemType.SectionPlaySpeed] = new IxbeZoRule_SectionPlaySpeedChanged(project);
            RuleTable_OnValueChange[ItemType.KeyTrigger] = new IxbeZoRule_KeyTriggerChanged(project);

            // Sentence part
            RuleTable_OnValueChange[ItemType.Sentence] = new IxbeZoRule_SentenceChange(project);
            // Unlike the I/O pairs above, which share one class, the second page has its own
            // sentence rule classes.
            RuleTable_OnValueChange[ItemType.Sentence_Page2] = new IxbeZoRule_SentenceChange_2nd(project);
            RuleTable_OnValueChange[ItemType.SentenceType] = new IxbeZoRule_SentenceTypeChange(project);
            RuleTable_OnValueChange[ItemType.SentenceType_2nd] = new IxbeZoRule_SentenceTypeChange_2nd(project);

            // Step Section
            RuleTable_OnValueChange[ItemType.StepSection] = new IxbeZoRule_StepSectionChanged(project);
            RuleTable_OnValueChange[ItemType.StepOutputSignal] = new IxbeZoRule_StepOutputSignal(project);

            // VoiceSectionPath is the only item type with a before-change rule, so it is handled
            // both before and after its value changes.
            RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new IxbeZoRule_BeforeSectionPathChanged(project);
        }
        public sealed override IRule NewRule { get; protected set; }
        public sealed override IRule InitializeRule { get; protected set; }
        public sealed override IRule VoiceSectionReloadRule { get; protected set; }
        /// <summary>
        /// Constant 2 for every instance; this override has no setter.
        /// </summary>
        public override int SectionTableCount => 2;
        public sealed override IRule ModifyRecommedIC { get; protected set; }
    }
}
