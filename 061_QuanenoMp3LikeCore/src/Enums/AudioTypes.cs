/*
 * Audio formats with display descriptions; Unknow is zero and therefore the default.
 */
using System.ComponentModel;

namespace Quaneno.Mp3Like.Core.Enums
{
    public enum AudioTypes
    {
        [Description("Unknow")]
        Unknow,
        [Description("Wave")]
        Wave,
        [Description("Mp3")]
        Mp3,
    }
}
