/*
 * When a section's play speed changes, only a mute section's sample rate follows, set to the
 * PlaySpeed value's underlying integer; voice sections keep their rate.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
    {
        public NY3LARule_SectionPlaySpeedChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            if (this.Section.SectionType == SectionType.Mute)
            {
                this.Section.SampleRate = (int)this.Value;
            }
        }
    }
}
