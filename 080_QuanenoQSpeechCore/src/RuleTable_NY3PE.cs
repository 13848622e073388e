/*
 * Sets up the rules for the NY3PE variant, which reports two section tables. The constructor fills
 * the four fixed rule slots, then the ItemType-keyed after-change rules, then the before-change
 * rule for the section path. All rules are built once for the same project. Among the four tables
 * in this document, it is the only one with an Oky2Select rule. It also shares POPInterrupt with
 * the NY3LA table.
 */
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY3;

namespace Quaneno.QSpeech.Core
{
    internal class RuleTable_NY3PE : RulesTable
    {
        /// <summary>
        /// A sealed override with a protected setter, filled in the constructor. The other fixed
        /// slots here follow the same pattern.
        /// </summary>
        public sealed override IRule InitializeRule { get; protected set; }

        public sealed override IRule ModifyRecommedIC { get; protected set; }

        public sealed override IRule VoiceSectionReloadRule { get; protected set; }

        /// <summary>
        /// A constant 2, the same for every project of this variant.
        /// </summary>
        public override int SectionTableCount => 2;

        public sealed override IRule NewRule { get; protected set; }
        public sealed override IRule RunAllRule { get; protected set; }

        /// <summary>
        /// The base constructor has already run, so the indexed rule tables exist before this body
        /// fills them. Every rule receives the same project.
        /// </summary>
        public RuleTable_NY3PE(QSpeechProject project) : base(project)
        {


            InitializeRule = new NY3PERule_Initialize(project);
            ModifyRecommedIC = new NY3PERule_ModifyRecommedIC(project);
            VoiceSectionReloadRule = new NY3PERule_ReloadSection(project);
            // RunAllRule gets this table while none of the value-change entries below have been
            // added yet. Any lookup during its own construction would find them absent.
            RunAllRule = new NY3PERule_RunAllRule(project, this);

            // Each key is the kind of item whose value changed, and the rule runs after that
            // change. Kinds with no line have no after-change rule here.
            RuleTable_OnValueChange[ItemType.ICBody] = new NY3PERule_ICBodyChange(project);
            RuleTable_OnValueChange[ItemType.PinIOMode] = new NY3PERule_PIN_IOModeChanged(project);
            RuleTable_OnValueChange[ItemType.PinOutputType] = new NY3PERule_OutputTypeChanged(project);
            RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY3PERule_SectionPathChanged(project);

            RuleTable_OnValueChange[ItemType.Factor] = new NY3PERule_SectionFactroChanged(project);
            RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY3PERule_SectionPathChanged(project);
            RuleTable_OnValueChange[ItemType.PowerOnPlay] = new NY3PERule_PowerOnPlayChanged(project);
            RuleTable_OnValueChange[ItemType.StepSection] = new NY3PERule_StepSectionChanged(project);
            RuleTable_OnValueChange[ItemType.InternlFeedback] = new NY3PERule_InternalFeedbackChanged(project);


            RuleTable_OnValueChange[ItemType.Sentence] = new NY3PERule_SentenceChange(project);
            RuleTable_OnValueChange[ItemType.SentenceType] = new NY3PERule_SentenceTypeChange(project);

            // POPInterrupt appears here and in the NY3LA table, but not in the NY3DB or NY3PD
            // tables.
            RuleTable_OnValueChange[ItemType.POPInterrupt] = new NY3PERule_POPInterrupt(project);
            RuleTable_OnValueChange[ItemType.Toggle] = new NY3PERule_ToggleOnOffChanged(project);
            RuleTable_OnValueChange[ItemType.OneWire] = new NY3PERule_OneWireChanged(project);
            RuleTable_OnValueChange[ItemType.OneWireInput] = new NY3PERule_OneWireInputChanged(project);
            RuleTable_OnValueChange[ItemType.LVR] = new NY3PERule_LVRChanged(project);
            // Oky2Select is a key mapped only in this table among the four in this document.
            RuleTable_OnValueChange[ItemType.Oky2Select] = new NY3PERule_OkySelectChanged(project);
            RuleTable_OnValueChange[ItemType.PIN_Debounce] = new NY3PERule_DebounceChanged(project);
            RuleTable_OnValueChange[ItemType.UH] = new NY3PERule_UHChanged(project);
            RuleTable_OnValueChange[ItemType.RI] = new NY3PERule_RIChanged(project);
            RuleTable_OnValueChange[ItemType.TriggerFunction] = new NY3PERule_TriggerFunctionChanged(project);

            // Section removal is handled through the value-change table under
            // ItemType.RemoveSection.
            RuleTable_OnValueChange[ItemType.RemoveSection] = new NY3PERule_RemoveSection(project);

            // SectionPlaySpeed has an after-change rule in every table in this document.
            RuleTable_OnValueChange[ItemType.SectionPlaySpeed] = new NY3PERule_SectionPlaySpeedChanged(project);

            //before
            RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new NY3PERule_BeforeSectionPathChanged(project);
        }
    }
}
