#region


#endregion

namespace Quaneno.Audio.Md2
{
    /// <summary>
    ///   Time base.
    /// </summary>
    public enum TimeBase
    {
        /// <summary>
        ///   1.024
        /// </summary>
        Ct1Dot024 = 0,

        /// <summary>
        ///   2.048
        /// </summary>
        Ct2Dot048 = 1,

        /// <summary>
        ///   4.096
        /// </summary>
        Ct4Dot096 = 2
    }
}
