namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// The play speed of a converted recording changed; GlobalRule_NY3B handles it.
    /// </summary>
    internal class NY3PERule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
    {
        public NY3PERule_SectionPlaySpeedChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            GlobalRule_NY3B.SectionPlaySpeeeSection(this.Project, this.Section);
        }
    }
}
