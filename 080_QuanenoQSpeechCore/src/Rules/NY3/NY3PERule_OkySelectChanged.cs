namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QSpeech.Core.Factory;

    /// <summary>
    /// OKY2 on or off: key priority, the internal feedback choices, the one-wire text, the pins
    /// and the TAB2 ranges follow it, and the recommended body changes with the builder it
    /// selects.
    /// </summary>
    internal class NY3PERule_OkySelectChanged : AbstractRule<SwitchType>
    {
        public NY3PERule_OkySelectChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = (NY3Option)this.Project.Option;

            NY3PERule.OPTION_KeyPriorityRule(option);
            NY3PERule.OPTION_InternalFeedbackRule(option);
            NY3PERule.OPTION_OneWireRule(this.Project);
            NY3PERule.PIN_Rule(this.Project, this.Project.Chip.Value);
            NY3PERule.SENTENCE_MaxSentenceCountRule(this.Project);

            new NY3PERule_SentenceChange(this.Project).Excuse();

            this.Project.RuleTable.ModifyRecommedIC.Excuse();
            this.Project.CaculateTotalRomSize();
        }
    }
}
