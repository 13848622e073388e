using Quaneno.Bin.Core.Options;
using System.Linq;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    class NY3ABRule_ModifyRecommedIC : IRule
    {
        /// <summary>
        /// Project
        /// </summary>
        protected QSpeechProject Project
        { get; }

        public NY3ABRule_ModifyRecommedIC(QSpeechProject project)
        {
            Project = project;
        }

        /// <summary>
        /// Recalculates section sizes only when the recommendation method returns false, that is
        /// when it reports no update.
        /// </summary>
        public void Excuse()
        {
            // Updates recommended NY-IC.
            if (GlobalRule_NY3B.ModifyRecommedIC(Project.Chip, Project.Chip.List.Keys.ToList(), NY3ABRule.ROMS.GetROMSize) == false)
            {
                // Recalculate voice section rom-size.
                foreach (var section in Project.VoiceSection.Items)
                {
                    // Recalculates the capacity of the Quaneno Speech IC.
                    NY3ABRule.CalculateRomSize(Project, section);
                }
            }
        }
    }
}
