using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    /// Explicit values 0 to 2; T32 stands for the split 32 + 32 layout.
    /// </summary>
    public enum OKYSentenceType
    {
        [Description("32 + 32")]
        T32 = 0,
        [Description("64")]
        T64 = 1,
        [Description("128")]
        T128 = 2
    }
}
