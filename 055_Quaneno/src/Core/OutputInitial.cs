using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// UNKNWON is implicitly 2, not -1, and is labelled "-".
    /// </summary>
    public enum OutputInitial
    {
        [Description("high")]
        HIGH,
        [Description("low")]
        LOW,
        [Description("-")]
        UNKNWON,
        Undefined = UNKNWON
    }
}
