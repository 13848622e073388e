
/*
 * When a section's mute value changes, resets the section's play speed to the global speed,
 * provided the project option is an NY3Option.
 */
namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_SectionMuteChanged : AbstractSectionRule<int>
    {
        public NY3LARule_SectionMuteChanged(QSpeechProject project)
            : base(project) { }

        public override void Excuse()
        {
            var option = this.Project.Option as NY3Option;
            if (option != null)
            {
                this.Section.PlaySpeed.Value = option.PlaySpeed.Value;
            }
        }
    }
}
