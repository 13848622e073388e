/*
 * After the IC body changes, this rule refreshes the chip's ROM sizes and reapplies the PIN2
 * output-type rule. It then recalculates the ROM use of each voice section whose file exists, and
 * ends with the project total.
 */
using System.Linq;
using System.IO;
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Audio.Encode.NY3;
using Quaneno.QSpeech.Core.Collection;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PDRule_ICBodyChange : AbstractRule<ICBody>
    {
        public NY3PDRule_ICBodyChange(QSpeechProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            // The same lookup runs twice: the result for true becomes RomSize and the result for
            // false becomes RomSize_OTP_Byte.
            Project.Chip.RomSize = NY3PDRule.ROMS.GetROMSize(Project.Chip.Value, true);
            Project.Chip.RomSize_OTP_Byte = NY3PDRule.ROMS.GetROMSize(Project.Chip.Value, false);

            if (OptionFactory.TryGetPin<NY3Pin>(Project.Pins, PinType.PIN2, out NY3Pin pin))
            {
                NY3PDRule.PIN_OutputTypeRule(pin,Project);
            }

            foreach (var section in Project.VoiceSection.Items.Where(item => File.Exists(item.Path.Value)))
            {
                Project.CalculateVoiceRomSize(section);
            }
            Project.CaculateTotalRomSize();
        }
    }
}
