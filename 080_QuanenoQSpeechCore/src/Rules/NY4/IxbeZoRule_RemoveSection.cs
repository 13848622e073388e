/*
 * Forwards removal of the given section to GlobalRule_NY4B.RemoveSection together with the
 * project; this rule adds no checks of its own.
 */
namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// Reference:<see cref="GlobalRule_NY4B.RemoveSection(QSpeechProject, NY3Section)"/>
    /// </summary>
    class IxbeZoRule_RemoveSection : AbstractSectionRule<NY3Section>
    {
        public IxbeZoRule_RemoveSection(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            GlobalRule_NY4B.RemoveSection(Project, Section);
        }
    }
}
