/*
 * When GlobalRule_NY3B.ModifyRecommedIC returns false for the chip, its list keys and the NY3
 * ROM-size lookup, the ROM size of every voice section is recalculated; when it returns true,
 * nothing else happens.
 */
using Quaneno.Bin.Core;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3DBRule_ModifyRecommedIC : IRule
    {
        protected QSpeechProject Project { get; }
        public NY3DBRule_ModifyRecommedIC(QSpeechProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            if (!GlobalRule_NY3B.ModifyRecommedIC(Project.Chip, Project.Chip.List.Keys.ToList(), NY3DBRule.ROMS.GetROMSize))
            {
                foreach (NY3Section item in Project.VoiceSection.Items)
                {
                    NY3DBRule.CalculateRomSize(Project, item);
                }
            }
        }
    }
}
