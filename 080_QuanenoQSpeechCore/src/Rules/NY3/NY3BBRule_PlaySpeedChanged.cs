/*
 * Pushes a new global play speed into the PlaySpeed of each non-null voice section.
 */
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_PlaySpeedChanged : AbstractRule<PlaySpeed>
    {
        public NY3BBRule_PlaySpeedChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            foreach (NY3Section section in Project.VoiceSection.Items.Where(section => section != null))
                section.PlaySpeed.Value = Value;
        }
    }
}
