/*
 * Registers a further chip family's rules in the shared RulesTable. Besides the four fixed slots,
 * it maps eighteen item types to value-change rules, including Toggle, SentenceSeq,
 * InternlFeedback, EL and RI. Sentence has no entry and resolves to a NullRule. NewRule is left as
 * the NullRule from the base constructor, and one section table is reported.
 */
using Quaneno.QSpeech.Core.Rules;
using Quaneno.QSpeech.Core.Rules.NY3;

namespace Quaneno.QSpeech.Core
{
    class RuleTable_NY3BB : RulesTable
    {
        public sealed override IRule InitializeRule { get; protected set; }

        public sealed override IRule ModifyRecommedIC { get; protected set; }

        public sealed override IRule VoiceSectionReloadRule { get; protected set; }

        public override int SectionTableCount => 1;

        public sealed override IRule NewRule { get; protected set; }
        public sealed override IRule RunAllRule { get; protected set; }

        /// <summary>
        /// The base constructor has already created both dictionaries and set NewRule, so this
        /// constructor only stores entries.
        /// </summary>
        public RuleTable_NY3BB(QSpeechProject project) : base(project)
        {
            this.InitializeRule = new NY3BBRule_Initialize(project);
            this.ModifyRecommedIC = new NY3BBRule_ModifyRecommedIC(project);
            this.VoiceSectionReloadRule = new NY3BBRule_ReloadSection(project);
            // RunAllRule gets this table in addition to the project, unlike the other rules.
            this.RunAllRule = new NY3BBRule_RunAllRule(project, this);

            // Each assignment goes through the dictionary indexer, so storing a key again replaces
            // its rule instead of throwing.
            this.RuleTable_OnValueChange[ItemType.ICBody] = new NY3BBRule_ICBodyChanged(project);
            this.RuleTable_OnValueChange[ItemType.PowerOnPlay] = new NY3BBRule_PowerOnPlayChanged(project);
            this.RuleTable_OnValueChange[ItemType.PowerOnLoop] = new NY3BBRule_PowerOnLoopChanged(project);
            this.RuleTable_OnValueChange[ItemType.Toggle] = new NY3BBRule_ToggleOnOffChanged(project);
            this.RuleTable_OnValueChange[ItemType.SentenceSeq] = new NY3BBRule_OKYSentenceSeqChanged(project);
            this.RuleTable_OnValueChange[ItemType.InternlFeedback] = new NY3BBRule_InterFeedbackChanged(project);
            this.RuleTable_OnValueChange[ItemType.PinIOMode] = new NY3BBRule_IOModeChanged(project);
            this.RuleTable_OnValueChange[ItemType.VoiceSectionPath] = new NY3BBRule_SectionPathChanged(project);
            this.RuleTable_OnValueChange[ItemType.SectionPlaySpeed] = new NY3BBRule_SectionPlaySpeedChanged(project);
            this.RuleTable_OnValueChange[ItemType.SectionMute] = new NY3BBRule_SectionMuteChanged(project);
            this.RuleTable_OnValueChange[ItemType.Factor] = new NY3BBRule_SectionFactorChanged(project);
            this.RuleTable_OnValueChange[ItemType.StepSection] = new NY3BBRule_StepSectionChanged(project);
            this.RuleTable_OnValueChange[ItemType.PinOutputType] = new NY3BBRule_OutputTypeChanged(project);
            this.RuleTable_OnValueChange[ItemType.PlaySpeed] = new NY3BBRule_PlaySpeedChanged(project);
            this.RuleTable_OnValueChange[ItemType.EL] = new NY3BBRule_ELChanged(project);
            this.RuleTable_OnValueChange[ItemType.UH] = new NY3BBRule_UHChanged(project);
            this.RuleTable_OnValueChange[ItemType.RI] = new NY3BBRule_RIChanged(project);
            this.RuleTable_OnValueChange[ItemType.RemoveSection] = new NY3BBRule_RemoveSection(project);

            // The only before-change entry; GetBeforeValueChangeRule answers any other item with a
            // NullRule.
            this.RuleTable_BeforeValueChange[ItemType.VoiceSectionPath] = new NY3BBRule_BeforeSectionPathChanged(project);
        }
    }
}
