using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// The labels are tolerance key names, not text for users. The values are implicit, from 0 to
    /// 3.
    /// </summary>
    public enum TrimType
    {
        [Description("IHRC_TRIM_TOLERANCE")]
        IHRC,
        [Description("ILRC_TRIM_TOLERANCE")]
        ILRC,
        [Description("VHRC_TRIM_TOLERANCE")]
        VHRC,
        [Description("MTP_CLKIN_TOLERANCE")]
        MTP_CLKIN,
    }
}
