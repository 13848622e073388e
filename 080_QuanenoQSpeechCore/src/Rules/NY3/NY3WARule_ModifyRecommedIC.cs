/*
 * Sets the chip's recommended IC to NY3D065B and zeroes both the recommended ROM size and the EV
 * ROM size.
 */
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3WARule_ModifyRecommedIC : IRule
    {
        private readonly QSpeechProject project;
        public NY3WARule_ModifyRecommedIC(QSpeechProject project)
        {
            this.project = project;
        }
        public void Excuse()
        {
            project.Chip.RecommedIC = ICBody.NY3D065B;
            // The chained assignment sets RomSize_EV to 0 first, then copies that same value into
            // RecommedIC_RomSize.
            project.Chip.RecommedIC_RomSize = project.Chip.RomSize_EV = 0;
        }
    }
}
