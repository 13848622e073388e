using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// IHRC frequency, IHRC/x.
    /// </summary>
    public enum FrequencyDivider
    {
        /// <summary>
        /// Div 1.
        /// </summary>
        [Description("Div 1")]
        Div1 = 0,
        /// <summary>
        /// Div 2.
        /// </summary>
        [Description("Div 2")]
        Div2 = 1,
        /// <summary>
        /// Div 4.
        /// </summary>
        [Description("Div 4")]
        Div4 = 2,
        /// <summary>
        /// Div 8.
        /// </summary>
        [Description("Div 8")]
        Div8 = 3,
        /// <summary>
        /// Div 16.
        /// </summary>
        [Description("Div 16")]
        Div16 = 4,
        /// <summary>
        /// Unknown.
        /// </summary>
        [Description("Unknown")]
        UNKNOWN = -1,
    }
}
