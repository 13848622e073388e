/*
 * Reacts to a new IC body by setting the chip's ROM size from ROMS for that body, then reapplies
 * the PWM anti-noise rule and the PIN0 output type rule.
 */
using System.IO;
using System.Linq;
using static Quaneno.QSpeech.Core.Rules.NY3.NY3BBRule;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_ICBodyChanged : AbstractRule<ICBody>
    {
        public NY3BBRule_ICBodyChanged(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            Project.Chip.RomSize = ROMS.GetROMSize(Value);

            NY3BBRule.OPTION_PWMAntiNoiseRule(Project);

            NY3BBRule.PIN_OutputTypeRule(Bin.Core.Options.PinType.PIN0, Project);
            // Only sections whose file exists get their voice ROM size recalculated. The total is
            // computed after this loop, so it uses the sizes just updated.
            foreach (NY3Section item in Project.VoiceSection.Items.Where(item => File.Exists(item.Path.Value)))
                Project.CalculateVoiceRomSize(item);
            Project.CaculateTotalRomSize();
        }
    }
}
