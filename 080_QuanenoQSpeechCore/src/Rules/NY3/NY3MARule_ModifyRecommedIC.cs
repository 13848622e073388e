/*
 * Sets the chip's recommended IC to NY3D065B and zeroes both the recommended ROM size and
 * RomSize_EV.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Bin.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Audio;
using Quaneno.Audio.Encode;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    internal class NY3MARule_ModifyRecommedIC : IRule
    {
        readonly QSpeechProject project;

        public NY3MARule_ModifyRecommedIC(QSpeechProject project)
        {
            this.project = project;
        }

        public void Excuse()
        {
            project.Chip.RecommedIC = ICBody.NY3D065B;
            // Chained assignment: RomSize_EV receives 0 and that result is stored in
            // RecommedIC_RomSize.
            project.Chip.RecommedIC_RomSize = project.Chip.RomSize_EV = 0;
        }
    }
}
