/*
 * SPI bin file info tied to the NXP family and the Nxp_Gladiator series. It carries an
 * NXPSPIOption set from the constructor's arguments.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Core.New;

namespace Quaneno.Bin.Core
{
    //20161006
    // 不可隨意更改 會影響元件相容
    public class NXPSpiBinFileInfo : SpiBinFileInfo
    {
        // 20150220
        public NXPSPIOption Option { get; internal set; }

        // 20161006
        // 不可隨意更改 會影響元件相容
        public NXPSpiBinFileInfo(int channel, int sampleRate, TimbreAlgorithmType timbreAlgorithm)
            : base(ChipFamily.NXP, ChipSeries.Nxp_Gladiator)
        {
            // Option must be created first, because the three assignments below go through it.
            Initialization();
            Option.Channel.Value = channel;
            Option.SampleRate.Value = sampleRate;
            Option.TimbreAlgorithm.Value = timbreAlgorithm;
        }

        // 20150106
        // 初始資料
        private void Initialization()
        {
            Option = new NXPSPIOption();
        }
    }
}
