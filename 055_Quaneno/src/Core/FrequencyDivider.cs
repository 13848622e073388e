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

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>Another name for Div16.</summary>
        D16 = Div16,
        /// <summary>Another name for Div2.</summary>
        D2 = Div2,
        /// <summary>Another name for Div4.</summary>
        D4 = Div4,
        /// <summary>Another name for Div8.</summary>
        D8 = Div8,
        /// <summary>Another name for Div1.</summary>
        FREQ_DIVIDE_1 = Div1,
        /// <summary>Another name for Div16.</summary>
        FREQ_DIVIDE_16 = Div16,
        /// <summary>Another name for Div2.</summary>
        FREQ_DIVIDE_2 = Div2,
        /// <summary>Another name for Div4.</summary>
        FREQ_DIVIDE_4 = Div4,
        /// <summary>Another name for Div8.</summary>
        FREQ_DIVIDE_8 = Div8,
        /// <summary>None</summary>
        [Description("None")]
        None = 5,
        /// <summary>Another name for Div1.</summary>
        RcDividedBy1 = Div1,
        /// <summary>Another name for Div16.</summary>
        RcDividedBy16 = Div16,
        /// <summary>Another name for Div2.</summary>
        RcDividedBy2 = Div2,
        /// <summary>Another name for Div4.</summary>
        RcDividedBy4 = Div4,
        /// <summary>Another name for Div8.</summary>
        RcDividedBy8 = Div8,
        /// <summary>Another name for Div1.</summary>
        SourceDevide_1 = Div1,
        /// <summary>Another name for Div16.</summary>
        SourceDevide_16 = Div16,
        /// <summary>Another name for Div2.</summary>
        SourceDevide_2 = Div2,
        /// <summary>Another name for Div4.</summary>
        SourceDevide_4 = Div4,
        /// <summary>Another name for Div8.</summary>
        SourceDevide_8 = Div8
    }
}
