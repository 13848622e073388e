/*
 * Passes the chip, the keys of its list and the NY2BA ROM-size lookup to
 * GlobalRule.ModifyRecommedIC. When that call returns false, the ROM size of each voice section
 * and the project total are recomputed.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    class NY2BARule_ModifyRecommedIC : IRule
    {
        protected QToneProject Project { get; }

        public NY2BARule_ModifyRecommedIC(QToneProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            // Every voice section item is recalculated here, with no file check and no MIDI
            // sections, unlike the IC body rule.
            if (!GlobalRule.ModifyRecommedIC(Project.Chip, Project.Chip.List.Keys.ToList(), NY2BARule.ROMS.GetROMSize))
            {
                foreach (var section in Project.VoiceSection.Items)
                {
                    Project.CalculateVoiceRomSize(section);
                }
                Project.CaculateTotalRomSize();
            }
        }

    }

}
