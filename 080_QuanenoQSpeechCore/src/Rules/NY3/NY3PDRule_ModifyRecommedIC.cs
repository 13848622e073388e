/*
 * Sets the chip's recommended IC to NY3D065B and zeroes both RecommedIC_RomSize and RomSize_EV
 * through one chained assignment.
 */
using Quaneno.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Audio.Encode.NY3;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3PDRule_ModifyRecommedIC : IRule
    {
        protected QSpeechProject Project { get; }

        public NY3PDRule_ModifyRecommedIC(QSpeechProject project)
        {
            Project = project;
        }

        public void Excuse()
        {
            Project.Chip.RecommedIC = ICBody.NY3D065B;
            Project.Chip.RecommedIC_RomSize = Project.Chip.RomSize_EV = 0;
        }
    }
}
