/*
 * Each value equals the key count, so Key78 is 78; no member is 0, the default.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum KeyNumber
    {
        [Description("66 key")]
        Key66 = 66,
        [Description("78 key")]
        Key78 = 78,
        [Description("91 key")]
        Key91 = 91
    }
}
