/*
 * Handles a change of the IC body. It sets the chip's ROM size from the NY2CA ROM table for the
 * new value. It then recomputes the ROM size of each NY2 voice and MIDI item and recomputes the
 * project total last, so the total uses the refreshed sizes.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2CARule_ICBody_Changed : AbstractRule<ICBody>
    {
        public NY2CARule_ICBody_Changed(QToneProject project) 
            : base(project)
        { }

        public override void Excuse()
        {
            this.Project.Chip.RomSize = NY2CARule.ROMS.GetROMSize(Value);

            // Items whose file path does not exist on disk are skipped and keep their previous ROM
            // size.
            foreach (var item in this.Project.VoiceSection.Items.OfType<NY2VoiceSection>().Where(item => System.IO.File.Exists(item.Path.Value)))
            {
                this.Project.CalculateVoiceRomSize(item);
            }

            foreach (var item in this.Project.MidiSection.Items.OfType<NY2MidiSection>().Where(item => System.IO.File.Exists(item.Path.Value)))
            {
                this.Project.CalculateVoiceRomSize(item);
            }

            this.Project.CaculateTotalRomSize();
        }
    }
}
