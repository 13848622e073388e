namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;
    using Quaneno.QSpeech.Core.Factory;

    /// <summary>
    /// The sentences of a table changed: the range lists of OKY1, OKY2, KEY1 and power-on play
    /// are rebuilt, then the range rules run over them.
    /// </summary>
    internal class NY3PERule_SentenceChange : AbstractRule<int>
    {
        public NY3PERule_SentenceChange(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            NY3PERule.ResetRangeList_OKY1(this.Project);
            NY3PERule.ResetRangeList_IO2(this.Project);
            NY3PERule.ResetRangeList_OKY2(this.Project);
            NY3PERule.ResetRangeList_POP(this.Project);

            foreach (PinType pin in OptionFactory.GetList<PinType>(ChipSeries.NY3PE, ItemType.Pins))
            {
                NY3PERule.SENTENCE_PIN_RangeRule(pin, this.Project);
            }
            NY3PERule.SENTENCE_POP_RangeRule(this.Project);
            NY3PERule.OKYStepTableRule(this.Project);
        }
    }
}
