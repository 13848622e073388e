/*
 * Exposes a NAudio WaveFormat and reads bytes into a caller buffer.
 */
using NAudio.Wave;
namespace Quaneno.Audio.Wave
{
    public interface IWaveProvider
    {
        WaveFormat WaveFormat { get; }
        int Read(byte[] buffer, int offset, int count);
    }
}
