/*
 * Sets up the rules for the NY3PD variant, which reports two section tables. The base constructor
 * runs first. Then each rule is created once for the project: four fixed slots, ItemType-keyed
 * after-change rules, and a before-change rule for the section path. Its item kinds are close to
 * those in the NY3DB table. It adds OneWireInput, maps only one debounce kind and one sentence
 * page, and has no ModeSwitch rules.
 */
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY3;

namespace Quaneno.QSpeech.Core
{
    internal class RuleTable_NY3PD : RulesTable
    {
        /// <summary>
        /// A sealed override with a protected setter, assigned in the constructor. The other fixed
        /// slots follow the same pattern.
        /// </summary>
        public sealed override IRule InitializeRule { get; protected set; }

        public sealed override IRule ModifyRecommedIC { get; protected set; }

        public sealed override IRule VoiceSectionReloadRule { get; protected set; }

        /// <summary>
        /// A constant 2 for every project of this variant.
        /// </summary>
        public override int SectionTableCount => 2;

        public sealed override IRule NewRule { get; protected set; }
        public sealed override IRule RunAllRule { get; protected set; }


        /// <summary>
        /// By the time this body runs, the base constructor has run, so the indexed rule tables
        /// must already exist. All rules share this project.
        /// </summary>
        public RuleTable_NY3PD(QSpeechProject project) : base(project)
        {
            InitializeRule = new NY3PDRule_Initialize(project);
            ModifyRecommedIC = new NY3PDRule_ModifyRecommedIC(project);
            VoiceSectionReloadRule = new NY3PDRule_ReloadSection(project);
            // RunAllRule also receives this table. It is constructed before the value-change
            // entries below exist, so at that moment the table has none of them.
            RunAllRule = new NY3PDRule_RunAllRule(project, this);

            // Each key is the kind of item whose value changed, and the rule runs after the
            // change. Kinds not listed have no after-change rule here.
            RuleTable_OnValueChange[ItemType.ICBody] = new NY3PDRule_ICBodyChange(project);
            RuleTable_OnValueChange[ItemType.PinIOMode] = new NY3PDRule_PIN_IOModeChanged(project);
            RuleTable_OnValueChange[ItemType.Factor] = new NY3PDRule_SectionFactorChanged(project);
            RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY3PDRule_SectionPathChanged(project);
            RuleTable_OnValueChange[ItemType.PowerOnPlay] = new NY3PDRule_PowerOnPlayChanged(project);

            // MotorRecover and its sensor-input kind are separate keys with separate rules. SC and
            // SCInput below follow the same split.
            RuleTable_OnValueChange[ItemType.MotorRecover] = new NY3PDRule_MotorRecoverChanged(project);
            RuleTable_OnValueChange[ItemType.MotorRecover_SeneorInput] = new NY3PDRule_MotorRecoverInputChanged(project);

            RuleTable_OnValueChange[ItemType.SC] = new NY3PDRule_SpecialSCChanged(project);
            RuleTable_OnValueChange[ItemType.SCInput] = new NY3PDRule_SpecialSCInputChanged(project);

            RuleTable_OnValueChange[ItemType.Toggle] = new NY3PDRule_ToggleOnOffChanged(project);
            RuleTable_OnValueChange[ItemType.LVR] = new NY3PDRule_LVRChanged(project);
            RuleTable_OnValueChange[ItemType.PauseResume] = new NY3PDRule_PauseResumeChanged(project);
            RuleTable_OnValueChange[ItemType.TableRandom] = new NY3PDRule_TableRandomChanged(project);
            RuleTable_OnValueChange[ItemType.InternlFeedback] = new NY3PDRule_InternlFeedbackChanged(project);
            RuleTable_OnValueChange[ItemType.OKY1Sentence] = new NY3PDRule_OKY1SentenceChanged(project);
            RuleTable_OnValueChange[ItemType.OneWire] = new NY3PDRule_OneWireChanged(project);
            // OneWireInput has its own rule next to OneWire. The NY3DB table maps only OneWire.
            RuleTable_OnValueChange[ItemType.OneWireInput] = new NY3PDRule_OneWireInputChanged(project);

            RuleTable_OnValueChange[ItemType.UH] = new NY3PDRule_PIN_UHChanged(project);
            RuleTable_OnValueChange[ItemType.RI] = new NY3PDRule_PIN_RIChanged(project);
            // Only the first PIN_Debounce kind is mapped. PIN_Debounce_2nd has no entry in this
            // table.
            RuleTable_OnValueChange[ItemType.PIN_Debounce] = new NY3PDRule_PIN_DebounceChanged(project);
            RuleTable_OnValueChange[ItemType.PinOutputType] = new NY3PDRule_PIN_OutputTypeChanged(project);
            RuleTable_OnValueChange[ItemType.TriggerFunction] = new NY3PDRule_PIN_TriggerFunctionChanged(project);

            // Sentence and SentenceType are mapped for one page only, with no _2nd kinds.
            RuleTable_OnValueChange[ItemType.Sentence] = new NY3PDRule_SentenceChange(project);
            RuleTable_OnValueChange[ItemType.SentenceType] = new NY3PDRule_SentenceTypeChange(project);

            RuleTable_OnValueChange[ItemType.StepSection] = new NY3PDRule_StepSectionChanged(project);
            RuleTable_OnValueChange[ItemType.StepOutputSignal] = new NY3PDRule_StepOutputSignal(project);
            // Section removal goes through the value-change table under ItemType.RemoveSection.
            RuleTable_OnValueChange[ItemType.RemoveSection] = new NY3PDRule_RemoveSection(project);
            RuleTable_OnValueChange[ItemType.SectionPlaySpeed] = new NY3PDRule_SectionPlaySpeedChanged(project);

            //before
            RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new NY3PDRule_BeforeSectionPathChanged(project);
        }
    }
}
