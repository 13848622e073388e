using System.ComponentModel;

namespace Quaneno.QCode
{
    /// <summary>
    /// Zero value UNKNOWN displays as "not set", which the script may also write explicitly.
    /// </summary>
    internal enum PinOutputBusy
    {
        /// <summary>
        /// not set
        /// </summary>
        [Description("not set")]
        UNKNOWN,
        /// <summary>
        /// low
        /// </summary>
        [Description("low")]
        LOW,
        /// <summary>
        /// high
        /// </summary>
        [Description("high")]
        HIGH
    }
}
