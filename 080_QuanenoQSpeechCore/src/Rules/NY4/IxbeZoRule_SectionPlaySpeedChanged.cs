/*
 * Passes a section whose play speed changed to GlobalRule_NY4B.SectionPlaySpeeeSection together
 * with the project; the rule itself only forwards the call and keeps no state.
 */
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    /// <summary>
    /// Reference:<see cref="GlobalRule_NY4B.SectionPlaySpeeeSection(QSpeechProject, NY3Section)"/>
    /// </summary>
    class IxbeZoRule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
    {
        public IxbeZoRule_SectionPlaySpeedChanged(QSpeechProject project)
            : base(project)
        { }

        public override void Excuse()
        {
            GlobalRule_NY4B.SectionPlaySpeeeSection(Project, Section);
        }
    }
}
