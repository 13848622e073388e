/*
 * Lets GlobalRule_NY3B choose a recommended IC from the keys of the chip's list, using
 * ROMS.GetROMSize to size each candidate. If that call returns true the rule stops. Otherwise the
 * ROM size of each voice section is recalculated.
 */
using System.Linq;
using Quaneno.QSpeech.Core.Factory;
using static Quaneno.QSpeech.Core.Rules.NY3.NY3BBRule;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3BBRule_ModifyRecommedIC : IRule
    {
        protected QSpeechProject Project { get; }
        public NY3BBRule_ModifyRecommedIC(QSpeechProject project)
            => Project = project;

        public void Excuse()
        {
            if (GlobalRule_NY3B.ModifyRecommedIC(Project.Chip, Project.Chip.List.Keys.ToList(), ROMS.GetROMSize))
                return;
            foreach (NY3Section section in Project.VoiceSection.Items)
                NY3BBRule.CalculateRomSize(Project, section);
        }
    }
}
