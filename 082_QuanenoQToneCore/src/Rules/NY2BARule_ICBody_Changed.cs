/*
 * Responds to a change of IC body. It sets the chip's ROM size from the NY2BA lookup for the new
 * body, recomputes the ROM use of each NY2 voice and MIDI section whose file exists, then
 * recomputes the project total, which must come last.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using System.IO;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    class NY2BARule_ICBody_Changed : AbstractRule<ICBody>
    {
        public NY2BARule_ICBody_Changed(QToneProject project) : base(project)
        {
        }

        public override void Excuse()
        {
            Project.Chip.RomSize = NY2BARule.ROMS.GetROMSize(Value);

            var voiceCfgs = Project.VoiceSection.Items.OfType<NY2VoiceSection>().Where(item => File.Exists(item.Path.Value));
            foreach (var item in voiceCfgs)
            {
                Project.CalculateVoiceRomSize(item);
            }

            // MIDI sections use the same CalculateVoiceRomSize call as voice sections. In both
            // loops, sections without a file on disk are skipped.
            var midiCfgs = Project.MidiSection.Items.OfType<NY2MidiSection>().Where(item => File.Exists(item.Path.Value));
            foreach (var item in midiCfgs)
            {
                Project.CalculateVoiceRomSize(item);
            }

            Project.CaculateTotalRomSize();
        }
    }
}
