namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;

    /// <summary>
    /// Another one-wire key pin: the key pin is forced to input, and the table sizes and slots
    /// that depend on the key (OKY1 or OKY2) are set again.
    /// </summary>
    internal class NY3PERule_OneWireInputChanged : AbstractRule<PinType>
    {
        public NY3PERule_OneWireInputChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3PERule.OPTION_OneWire_InputRule(this.Project);
            NY3PERule.OPTION_ToggleOnOffRule(this.Project);
            NY3PERule.SENTENCE_MaxSentenceCountRule(this.Project);

            new NY3PERule_SentenceChange(this.Project).Excuse();

            this.Project.CaculateTotalRomSize();
        }
    }
}
