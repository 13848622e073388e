/*
 * When a section's mute changes, its play speed is reset to the project-wide play speed, provided
 * the project option is an NY3Option.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_SectionMuteChanged : AbstractSectionRule<int>
    {
        public NY3ABRule_SectionMuteChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            if (Project.Option is NY3Option option)
            {
                Section.PlaySpeed.Value = option.PlaySpeed.Value;
            }
        }
    }
}
