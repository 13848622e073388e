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
        /// Other names of the 4-bit, 5-bit and 6-bit scales.
        /// </summary>
        Scale4bit = Bit4,
        Scale5bit = Bit5,
        Bit_4 = Bit4,
        Bit_5 = Bit5,
        R_4BITS = Bit4,
        _5bitsAlignWithPT = Bit5,
        _6bitsAlignWithPT = Bit6,
        /// <summary>
        /// The two scales of an ad5 file: the decrypt (D) scale is the differential one, the
        /// no-decrypt (ND) scale the non-differential one.
        /// </summary>
        Scale5_Decrypt = Differential,
        Scale4_NoDecrypt = Non_Differential,
        /// <summary>
        /// Scale tables of their own that the speech generators read (index, QIO, phoneme tone,
        /// region and unit scales).
        /// </summary>
        IndexScale = 6,
        QIO = 7,
        Tones_Phoneme = 8,
        Region1 = 9,
        Unit2 = 10,
    }
}
