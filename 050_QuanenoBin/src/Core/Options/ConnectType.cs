using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    /// Explicit values 0 to 2 keep each choice's number fixed if members are reordered.
    /// </summary>
    public enum ConnectType
    {
        [Description("Sink")]
        Sink = 0x00,
        [Description("Constant Sink")]
        Constant_Sink = 0x01,
        [Description("Drive")]
        Drive = 0x02
    }
}
