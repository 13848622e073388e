/*
 * Passes the chip, its list keys and the NY2CA ROM-size lookup to GlobalRule.ModifyRecommedIC.
 * Only when that call returns false does it recompute each voice section's ROM size and then the
 * project total.
 */
using System.Linq;

namespace Quaneno.QTone.Core.Rules
{
    internal class NY2CARule_ModifyRecommedIC : IRule
    {
        protected QToneProject Project
        { get; }

        public NY2CARule_ModifyRecommedIC(QToneProject project)
        {
            this.Project = project;
        }

        public void Excuse()
        {
            if (!GlobalRule.ModifyRecommedIC(this.Project.Chip, this.Project.Chip.List.Keys.ToList(), NY2CARule.ROMS.GetROMSize))
            {
                // Declaring the loop variable as NY2Section casts each item, so an item of any
                // other type throws an InvalidCastException.
                foreach (NY2Section voiceSection in this.Project.VoiceSection.Items)
                {
                    this.Project.CalculateVoiceRomSize(voiceSection);
                }

                this.Project.CaculateTotalRomSize();
            }
        }
    }
}
