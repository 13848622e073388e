/*
 * Recomputes the chip's ROM sizes after the IC body changes, then reapplies the table-random and
 * PWM anti-noise option rules to the project.
 */
using Quaneno.QSpeech.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Tools;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3MARule_ICBodyChange : AbstractRule<ICBody>
    {
        public NY3MARule_ICBodyChange(QSpeechProject project)
            : base(project)
        {
        }

        public override void Excuse()
        {
            //設置總Rom Size
            this.Project.Chip.RomSize = this.Project.Chip.RomSize_OTP = NY3MARule.ROMS.GetROMSize(this.Project.Chip.Value, true);
            // The byte-sized OTP value comes from the same lookup on the chip value, called with
            // false instead of true.
            this.Project.Chip.RomSize_OTP_Byte = NY3MARule.ROMS.GetROMSize(this.Project.Chip.Value, false);
            NY3MARule.OPTION_TableRandom(this.Project);
            NY3MARule.OPTION_PWMAntiNoiseRule(this.Project);
        }
    }
}
