#region


#endregion

namespace Quaneno.Audio.Encode.NY5
{
    /// <summary>
    ///   Used in private api.
    /// </summary>
    internal enum QIOLastSample
    {
        /// <summary>
        ///   Sample total count is 1.
        /// </summary>
        SampleCount1 = 0,

        /// <summary>
        ///   Sample total count is 3.
        /// </summary>
        SampleCount3 = 1,

        /// <summary>
        ///   Invalid value.
        /// </summary>
        Null = 2
    }
}
