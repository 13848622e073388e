/*
 * Resolves the selected chip's series and passes it with the EV and OTP data to the four-argument
 * generator.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    internal class NY3AEEVGenerater : NY3ABEVGenerater
    {
        /// <summary>
        /// create NY3BinFile.
        /// </summary>
        /// <param name="project">project.</param>
        /// <param name="ev">ev data.</param>
        /// <param name="otp">otp data.</param>
        /// <returns>NY3BinFile.</returns>
        public override NY3BinFile GenerateBinFile(QSpeechProject project, byte[] ev, byte[] otp)
        {
            // The chip body is looked up by the text of the list item at the project's selected
            // chip index.
            var chip = MaskRomManager.GetBody(project.Chip.List[project.Chip.Value].Text);
            // An Unknown series falls back to NY3B.
            Quaneno.Core.ChipSeries defaultChipSeries = chip.Series != Quaneno.Core.ChipSeries.Unknown ? chip.Series : Quaneno.Core.ChipSeries.NY3B;

            return this.GenerateBinFile(project, ev, otp, defaultChipSeries);
        }
    }
}
