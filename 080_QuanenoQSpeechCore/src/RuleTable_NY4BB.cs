/*
 * Builds the NY4BB rule set the same way as the NY4AB table, slot for slot, with NY4BB rule
 * classes. One shared QSpeechProject is given to a fresh rule object for each lifecycle property
 * and for each ItemType entry in the base's value-change tables. The run-all rule also gets this
 * table, and the section count is fixed at 2.
 */
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY4;

namespace Quaneno.QSpeech.Core
{
    /// <summary>
    /// 根（rule） 表（table）
    /// </summary>
    internal class RuleTable_NY4BB : RulesTable
    {

        /// <summary>
        /// Sealed so no deriving class can override it again; the protected setter is used only by
        /// the constructor.
        /// </summary>
        public override sealed IRule RunAllRule { get; protected set; }

        /// <summary>
        /// The base constructor runs before these assignments, so the rule properties are null for
        /// the whole of the base's construction.
        /// </summary>
        public RuleTable_NY4BB(QSpeechProject project) : base(project)
        {
            this.InitializeRule = new NY4BBRule_Initialize(project);
            this.NewRule = new NY4BBRule_New(project);
            // Filled with a NullRule object, so no lifecycle slot is left null after construction.
            this.ModifyRecommedIC = new NullRule();
            this.VoiceSectionReloadRule = new NY4BBRule_ReloadSection(project);
            // Gets this table before any value-change entry is assigned; reading the entries
            // during its own construction finds them unset, while reads after the constructor
            // returns see all of them.
            this.RunAllRule = new NY4BBRule_RunAllRule(project, this);
            // Indexer assignment keyed by ItemType; a repeated key would keep only the later rule.
            this.RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY4BBRule_SectionPathChanged(project);
            this.RuleTable_OnValueChange[ItemType.Factor] = new NY4BBRule_SectionFactorChanged(project);
            this.RuleTable_OnValueChange[ItemType.ICBody] = new NY4BBRule_ICBodyChanged(project);
            this.RuleTable_OnValueChange[ItemType.PinIOMode] = new NY4BBRule_PIN_IOModeChanged(project);
            this.RuleTable_OnValueChange[ItemType.Oky1Select] = new NY4BBRule_OkySelectChanged(project);
            this.RuleTable_OnValueChange[ItemType.Oky1Input] = new NY4BBRule_OkySelectInputChanged(project);
            // Reuses the Oky1 selection class with a new object, so the two channels share no
            // instance state.
            this.RuleTable_OnValueChange[ItemType.Oky2Select] = new NY4BBRule_OkySelectChanged(project);
            this.RuleTable_OnValueChange[ItemType.Oky2Input] = new NY4BBRule_OkySelectInputChanged(project);
            this.RuleTable_OnValueChange[ItemType.ModeSwitch] = new NY4BBRule_ModeSwitchChanged(project);
            this.RuleTable_OnValueChange[ItemType.ModeSwitchInput] = new NY4BBRule_ModeSwitchInputChanged(project);
            this.RuleTable_OnValueChange[ItemType.MotorRecover1] = new NY4BBRule_MotorRecoverChanged(project);
            this.RuleTable_OnValueChange[ItemType.MotorRecover1_SeneorInput] = new NY4BBRule_MotorRecoverInputChanged(project);
            this.RuleTable_OnValueChange[ItemType.MotorRecover1_MotorOutput] = new NY4BBRule_MotorRecoverOutputChanged(project);
            // The second motor-recover group uses the first group's classes again, each as a new
            // object.
            this.RuleTable_OnValueChange[ItemType.MotorRecover2] = new NY4BBRule_MotorRecoverChanged(project);
            this.RuleTable_OnValueChange[ItemType.MotorRecover2_SeneorInput] = new NY4BBRule_MotorRecoverInputChanged(project);
            this.RuleTable_OnValueChange[ItemType.MotorRecover2_MotorOutput] = new NY4BBRule_MotorRecoverOutputChanged(project);
            this.RuleTable_OnValueChange[ItemType.PowerOnPlay] = new NY4BBRule_PowerOnPlayChanged(project);
            // One class serves both power-on-play items, each through its own object.
            this.RuleTable_OnValueChange[ItemType.PowerOnPlay_2nd] = new NY4BBRule_PowerOnPlayChanged(project);
            this.RuleTable_OnValueChange[ItemType.PauseResume] = new NY4BBRule_PauseResumeChanged(project);
            this.RuleTable_OnValueChange[ItemType.PauseResumeInput] = new NY4BBRule_PauseResumeInputChanged(project);
            this.RuleTable_OnValueChange[ItemType.TestMode] = new NY4BBRule_TestModeChanged(project);
            this.RuleTable_OnValueChange[ItemType.TestMode_Output] = new NY4BBRule_TestModeOutputChanged(project);
            this.RuleTable_OnValueChange[ItemType.Reset] = new NY4BBRule_ResetChanged(project);
            this.RuleTable_OnValueChange[ItemType.EdgeLoop] = new NY4BBRule_PIN_EdgeLoopChanged(project);
            this.RuleTable_OnValueChange[ItemType.LoopEnd] = new NY4BBRule_PIN_LoopEndChanged(project);
            this.RuleTable_OnValueChange[ItemType.LoopOnOff] = new NY4BBRule_PIN_LoopOnOffChanged(project);
            this.RuleTable_OnValueChange[ItemType.Toggle] = new NY4BBRule_PIN_ToggleOnOffChanged(project);
            this.RuleTable_OnValueChange[ItemType.SentenceSeq] = new NY4BBRule_PIN_LevelSequentialChanged(project);
            this.RuleTable_OnValueChange[ItemType.TriggerFunction] = new NY4BBRule_PIN_TriggerFunctionChanged(project);
            this.RuleTable_OnValueChange[ItemType.MatrixCombination] = new NY4BBRule_MatrixCombinationChanged(project);
            this.RuleTable_OnValueChange[ItemType.MatrixGnd] = new NY4BBRule_MatrixGndChanged(project);
            this.RuleTable_OnValueChange[ItemType.RemoveSection] = new NY4BBRule_RemoveSection(project);
            this.RuleTable_OnValueChange[ItemType.SectionPlaySpeed] = new NY4BBRule_SectionPlaySpeedChanged(project);
            this.RuleTable_OnValueChange[ItemType.Sentence] = new NY4BBRule_SentenceChange(project);
            // The second sentence page gets a class of its own rather than the first page's class.
            this.RuleTable_OnValueChange[ItemType.Sentence_Page2] = new NY4BBRule_SentenceChange_2nd(project);
            this.RuleTable_OnValueChange[ItemType.StepSection] = new NY4BBRule_StepSectionChanged(project);
            this.RuleTable_OnValueChange[ItemType.StepOutputSignal] = new NY4BBRule_StepOutputSignal(project);
            // The only before-change entry set here, for the same item type that also has an
            // on-change rule above.
            this.RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new NY4BBRule_BeforeSectionPathChanged(project);
        }

        /// <summary>
        /// These auto-properties are declared after the constructor, which does not matter: their
        /// fields exist before the constructor body runs.
        /// </summary>
        public override sealed IRule NewRule { get; protected set; }
        public override sealed IRule InitializeRule { get; protected set; }
        public override sealed IRule VoiceSectionReloadRule { get; protected set; }
        /// <summary>
        /// Returns the constant 2 on every read, with no field or setter behind it.
        /// </summary>
        public override int SectionTableCount => 2;
        public override sealed IRule ModifyRecommedIC { get; protected set; }
    }
}
