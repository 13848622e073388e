/*
 * Copies a new project-wide play speed onto every non-null voice section, overwriting any speed
 * set for a single section.
 */
using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_PlaySpeedChanged : AbstractRule<PlaySpeed>
    {
        public NY3ABRule_PlaySpeedChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            foreach (NY3Section section in Project.VoiceSection.Items.Where(section => section != null))
            {
                section.PlaySpeed.Value = Value;
            }
        }
    }
}
