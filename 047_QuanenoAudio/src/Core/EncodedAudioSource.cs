using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Audio.Core
{
    public interface IEncodedSource : IAudioSource
    {
        byte[] GetData();
        long RomSizeInByte { get; }
        List<IExternalRiffSerializable> ExternChunk { get; }
    }

    public interface IEncodedAudioSource : IEncodedSource, IAudioSource
    {
        /// <summary>
        /// With no argument, this asks for ScaleType.Default.
        /// </summary>
        Scale GetScale(ScaleType scaleType = ScaleType.Default);
    }

    /// <summary>
    /// Values are explicit, so they stay the same as ints when members are added.
    /// </summary>
    public enum ScaleType : int
    {
        Default = 0,
        Bit4 = 1,
        Bit5 = 2,
        Bit6 = 3,
        Non_Differential = 4,
        Differential = 5,
        /// <summary>
        /// Other names of the 4-bit and 5-bit scales.
        /// </summary>
        Scale4bit = Bit4,
        Scale5bit = Bit5,
    }
}
