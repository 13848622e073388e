namespace Quaneno.Audio.Encode.NY5
{
    /// <summary>
    /// Define the method used on encoding or decoding
    /// </summary>
    internal enum EncodedMode : int
    {
        /// <summary>
        /// The member order fixes the int values (PCM = 0 up to FiveNonDiff = 4), so adding or
        /// reordering members changes any stored value.
        /// </summary>
        PCM,
        FourDiff,
        FourNonDiff,
        FiveDiff,
        FiveNonDiff,
    }
}
