/*
 * Settings shared across encoding: the chip family, plus a noise-filter EQ switch with its
 * optimizer type and a cancellation token.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Encode
{
    public interface IGlobalVoiceEncodingConfigure
    {
        ChipFamily ChipFamily { get; }
    }

    public interface INoiseFilterConfigure
    {
        bool NoiseFilterEq { get; }
        NoiseFilterEqOptimizerType NoiseFilterEqValue { get; }
        System.Threading.CancellationToken Token { get; }
    }
}
