/*
 * When a section's mute value changes, the section's play speed is reset to the global NY3 play
 * speed. If the project's option set is not an NY3Option, nothing changes.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_SectionMuteChanged : AbstractSectionRule<int>
    {
        public NY3BBRule_SectionMuteChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            if (Project.Option is NY3Option option)
                Section.PlaySpeed.Value = option.PlaySpeed.Value;
        }
    }
}
