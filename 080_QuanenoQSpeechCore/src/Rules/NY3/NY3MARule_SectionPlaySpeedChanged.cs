/*
 * Applies a changed play speed for one NY3 voice section by passing the project and the section to
 * GlobalRule_NY3B.SectionPlaySpeeeSection.
 */
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Audio;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3MARule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
    {
        public NY3MARule_SectionPlaySpeedChanged(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            GlobalRule_NY3B.SectionPlaySpeeeSection(this.Project, this.Section);
        }
    }
}
