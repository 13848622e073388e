/*
 * Adds one fixed option byte on top of the inherited option layout. It builds the bin file for the
 * chip series read from the selected chip's mask ROM body.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.BinFiles.NY3
{
    internal class NY3ADEVGenerater : NY3ACEVGenerater
	{
		protected override void GenerateOption(byte[] data, QSpeechProject project)
		{
			base.GenerateOption(data, project);

			//0x210F: 固定 0xFE
			data[0x210F] = 0xFE;
		}

		public override Quaneno.Bin.Core.NY3BinFile GenerateBinFile(QSpeechProject project,  byte[] ev, byte[] otp)
		{
            var body = MaskRomManager.GetBody(project.Chip.List[project.Chip.Value].Text);
            // Falls back to NY3 when the mask ROM body reports no series.
            var series = body.Series != Quaneno.Core.ChipSeries.NONE ? body.Series : Quaneno.Core.ChipSeries.NY3;

            return this.GenerateBinFile(project, ev, otp, series);
		}
	}
}
