/*
 * After a section's encoding factor changes, rebuilds that section's data through
 * ModifySectionData with true as the third argument, then recomputes the project's total ROM size.
 */
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;

namespace Quaneno.QSpeech.Core.Rules.NY4
{
    class IxbeZoRule_SectionFactorChanged : AbstractSectionRule<VoiceEncodingFactor>
    {
        public IxbeZoRule_SectionFactorChanged(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            IxbeZoRule.ModifySectionData(Project, Section, true);
            Project.CaculateTotalRomSize();
        }
    }
}
