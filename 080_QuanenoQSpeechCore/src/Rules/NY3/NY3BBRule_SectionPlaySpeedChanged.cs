/*
 * For voice sections, a new play speed sets SampleRate to the numeric value of the PlaySpeed enum
 * member. Other section types keep their rate.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_SectionPlaySpeedChanged : AbstractSectionRule<PlaySpeed>
    {
        public NY3BBRule_SectionPlaySpeedChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            if (Section.SectionType == SectionType.Voice)
                Section.SampleRate = (int)Value;
        }
    }
}
