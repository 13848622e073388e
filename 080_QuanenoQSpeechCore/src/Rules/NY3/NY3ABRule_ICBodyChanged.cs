/*
 * Reacts to a change of IC body by looking up the ROM size for the new body and re-running the PWM
 * anti-noise rule and pin A's output type rule. It then recomputes the ROM size of every section
 * whose file exists, and only after that the project total. Sections with missing files keep the
 * size they already had.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using System.IO;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3ABRule_ICBodyChanged : AbstractRule<ICBody>
    {
        public NY3ABRule_ICBodyChanged(QSpeechProject project) : base(project) { }

        public override void Excuse()
        {
            Project.Chip.RomSize = NY3ABRule.ROMS.GetROMSize(Value, true);

            NY3ABRule.OPTION_PWMAntiNoiseRule(Project);

            if (OptionFactory.TryGetPin(Project.Pins, PinType.A, out NY3Pin aPin))
            {
                NY3ABRule.OutputTypeRule(aPin, Project.Chip.Value);
            }

            foreach (NY3Section section in Project.VoiceSection.Items.Where(item => File.Exists(item.Path.Value)))
            {
                Project.CalculateVoiceRomSize(section);
            }

            Project.CaculateTotalRomSize();
        }
    }
}
