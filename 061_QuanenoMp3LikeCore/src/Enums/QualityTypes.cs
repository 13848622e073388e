/*
 * Quality levels numbered 1 to 3. Zero is undefined, which is why AudioFile sets High explicitly.
 */
using System.ComponentModel;

namespace Quaneno.Mp3Like.Core.Enums
{
    public enum QualityTypes
    {
        [Description("High")]
        High = 1,
        [Description("Middle")]
        Middle = 2,
        [Description("Low")]
        Low = 3
    }
}
