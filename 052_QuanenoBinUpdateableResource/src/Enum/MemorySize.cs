/*
 * Lists memory size choices as long values.
 */
namespace Quaneno.Bin.UpdateableResource.Enum
{
    using System.ComponentModel;

    public enum MemorySize:long
    {
        /// <summary>
        /// Unlimited is long.MaxValue, and each sized member is 1024 times its number, so M8 is
        /// 8192.
        /// </summary>
        [Description("Unlimited")]
        Unlimited = long.MaxValue,
        [Description("8Mb")]
        M8 = 1024 * 8,
        [Description("4Mb")]
        M4 = 1024 * 4,
        [Description("2Mb")]
        M2 = 1024 * 2,
        [Description("1Mb")]
        M1 = 1024 * 1
    }
}
