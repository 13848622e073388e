/*
 * Copies the new global play speed into every voice section, so section speeds follow the project
 * option. Null slots in the section list are skipped.
 */
using System.Linq;
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3LARule_PlaySpeedChanged : AbstractRule<PlaySpeed>
    {
        public NY3LARule_PlaySpeedChanged(QSpeechProject project)
            : base(project) { }
        public override void Excuse()
        {
            foreach (var section in this.Project.VoiceSection.Items.Where(section => section != null))
            {
                section.PlaySpeed.Value = Value;
            }
        }           
    }
}
