/*
 * Only for RAW sections, a play speed change sets the sample rate to the PlaySpeed enum's integer
 * value; other sections are unaffected.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
    {
        public NY3ABRule_SectionPlaySpeedChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            if (Section.AudionType == FileType.RAW)
            {
                Section.SampleRate = (int)Value;
            }
        }
    }
}
