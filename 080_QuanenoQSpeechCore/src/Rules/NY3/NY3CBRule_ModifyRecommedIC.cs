/*
 * Asks the shared NY3B helper to pick a recommended IC from the chip's list, using the NY3CB ROM
 * table for sizes. When the helper returns false, the ROM size is recalculated for every voice
 * section.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    /// <summary>
    /// 改變推薦IC
    /// </summary>
    internal class NY3CBRule_ModifyRecommedIC : IRule
    {
        protected QSpeechProject Project { get; }

        public NY3CBRule_ModifyRecommedIC(QSpeechProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            // Only the chip list's keys are passed, copied into a new list, together with the
            // ROM-size lookup method.
            if(!GlobalRule_NY3B.ModifyRecommedIC(Project.Chip, Project.Chip.List.Keys.ToList(), NY3CBRule.ROMS.GetROMSize))
            {
                foreach (NY3Section item in Project.VoiceSection.Items)
                {
                    NY3CBRule.CalculateRomSize(Project, item);
                }
            }
        }
    }
}
