/*
 * After the IC body changes, recomputes the chip ROM size from the NY3CB ROM table and reapplies
 * the PWM anti-noise rule and PinA3's output-type rule. It then rebuilds ROM usage: the voice ROM
 * size is recalculated for each voice section whose file exists, and then the total is summed.
 */
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// IC Body改變法規
    /// </summary>
    internal class NY3CBRule_ICBodyChange : AbstractRule<ICBody>
    {
        public NY3CBRule_ICBodyChange(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            Project.Chip.RomSize = NY3CBRule.ROMS.GetROMSize(Project.Chip.Value, true);
            NY3CBRule.OPTION_PWMAntiNoiseRule(Project);

            NY3Pin pinA3;
            if(OptionFactory.TryGetPin(Project.Pins, PinType.PinA3, out pinA3))
            {
                NY3CBRule.PIN_OutputTypeRule(pinA3, Project);
            }

            // Sections whose file is missing are skipped, so their stored sizes stay as they were
            // before the total is taken.
            foreach (NY3Section section in Project.VoiceSection.Items.Where((item) =>
            {
                return File.Exists(item.Path.Value);
            }))
            {
                Project.CalculateVoiceRomSize(section);
            }

            Project.CaculateTotalRomSize();
        }
    }
}
