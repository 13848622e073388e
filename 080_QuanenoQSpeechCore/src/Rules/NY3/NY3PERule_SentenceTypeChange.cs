namespace Quaneno.QSpeech.Core.Rules.NY3
{
    using Quaneno.Bin.Core.Options;

    /// <summary>
    /// A range moved to the other step table (TAB1 or TAB2): its list is rebuilt from that table
    /// and the tables in use are decided again.
    /// </summary>
    internal class NY3PERule_SentenceTypeChange : AbstractRule<StepTableType>
    {
        public NY3PERule_SentenceTypeChange(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            new NY3PERule_SentenceChange(this.Project).Excuse();
            this.Project.CaculateTotalRomSize();
        }
    }
}
