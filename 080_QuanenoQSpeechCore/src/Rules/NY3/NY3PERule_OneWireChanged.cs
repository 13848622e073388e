namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QSpeech.Core.Factory;

    /// <summary>
    /// One wire fixes the sizes of the step tables and the slots of KEY1 and power-on play, and
    /// takes its key pin from the toggle and the internal feedback.
    /// </summary>
    internal class NY3PERule_OneWireChanged : AbstractRule<SwitchType>
    {
        public NY3PERule_OneWireChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            var option = (NY3Option)this.Project.Option;

            // Option rules run before the sentence rules, so the count and range limits use the
            // new one-wire state.
            NY3PERule.OPTION_OneWireRule(this.Project);
            NY3PERule.OPTION_OneWire_InputRule(this.Project);
            NY3PERule.OPTION_ToggleOnOffRule(this.Project);
            NY3PERule.OPTION_InternalFeedbackRule(option);
            NY3PERule.SENTENCE_MaxSentenceCountRule(this.Project);

            new NY3PERule_SentenceChange(this.Project).Excuse();

            this.Project.CaculateTotalRomSize();
        }
    }
}
