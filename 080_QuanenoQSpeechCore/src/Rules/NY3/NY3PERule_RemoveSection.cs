namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PERule_RemoveSection : AbstractSectionRule<NY3Section>
    {
        public NY3PERule_RemoveSection(QSpeechProject project) : base(project)
        {
        }

        /// <summary>
        /// Removing the section and the updates that follow from it are handled by GlobalRule_NY3B.
        /// </summary>
        public override void Excuse()
        {
            GlobalRule_NY3B.RemoveSection(this.Project, this.Section);
        }
    }
}
