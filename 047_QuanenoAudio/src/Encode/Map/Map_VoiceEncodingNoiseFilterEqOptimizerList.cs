using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Audio.Encode.Map
{
    /// <summary>
    /// Noise filter EQ optimizer lists per chip series; a series with no entry supports none. It
    /// starts with no entries, like the bandwidth lists.
    /// </summary>
    internal class Map_VoiceEncodingNoiseFilterEqOptimizerList : Dictionary<ChipSeries, NoiseFilterEqOptimizerType[]>
    {
        public Map_VoiceEncodingNoiseFilterEqOptimizerList()
        {
            // NY4, NY6, IxbeZo and VALRATRA: the optimizers the section grid (049) offers them;
            // NY4 also those the NY4 Q-Code compiler hands its voices (068 NY4ResourceFactory);
            // NX1: the grid's NX1 list.
            this[ChipSeries.Daltaza3] = this[ChipSeries.CWM8836] = this[ChipSeries.Daltaza3_Plus] = new[] { NoiseFilterEqOptimizerType.Optimizer2, NoiseFilterEqOptimizerType.Optimizer3, NoiseFilterEqOptimizerType.Optimizer4 };
            this[ChipSeries.CWM8833] = new[] {
                NoiseFilterEqOptimizerType.Optimizer2, NoiseFilterEqOptimizerType.Optimizer3, NoiseFilterEqOptimizerType.Optimizer4,
                NoiseFilterEqOptimizerType.AllHigh, NoiseFilterEqOptimizerType.Best, NoiseFilterEqOptimizerType.AllLow };
            this[CoreConstant.VNX_SERIES] = new[] {
                NoiseFilterEqOptimizerType.Optimizer0, NoiseFilterEqOptimizerType.Optimizer1, NoiseFilterEqOptimizerType.Optimizer2, NoiseFilterEqOptimizerType.Optimizer3,
                NoiseFilterEqOptimizerType.Optimizer4, NoiseFilterEqOptimizerType.Optimizer5, NoiseFilterEqOptimizerType.Optimizer6 };
        }
    }
}
