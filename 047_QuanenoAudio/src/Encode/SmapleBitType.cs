#region

using Quaneno.Audio.Encode.NXP;
using Quaneno.Core.New;

#endregion

namespace Quaneno.Audio.Encode
{
    /// <summary>
    ///   Available sample bit modes.
    /// </summary>
    public enum SmapleBitType
    {
        /// <summary>
        ///   4 bit.
        /// </summary>
        Bit4 = 4,

        /// <summary>
        ///   5 bit.
        /// </summary>
        Bit5 = 5,
    }
}
