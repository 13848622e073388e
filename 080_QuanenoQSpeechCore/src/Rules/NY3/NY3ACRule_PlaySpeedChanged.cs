/*
 * Propagates the option-level play speed to the voice sections. When the option changes, each
 * non-null section's PlaySpeed takes the new value, so the sections match the project setting
 * afterwards.
 */
using System.Linq;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3 {
    internal class NY3ACRule_PlaySpeedChanged : AbstractRule<PlaySpeed> {
        public NY3ACRule_PlaySpeedChanged(QSpeechProject project) : base(project) { }

        /// <summary>
        /// Option 화면의 PlaySpeed Combobox Changed
        /// Section의 PlaySpeed를 변경
        /// </summary>
        public override void Excuse() {
            foreach (var section in Project.VoiceSection.Items.Where(section => section != null)) {
                section.PlaySpeed.Value = Value;
            }
        }
    }
}
