/*
 * OneByte is 0, and so the default; ContinuousWrite is 1; both values are set explicitly.
 */
using System;
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum EEPROMWriteMode
    {
        [Description("One Byte")]
        OneByte = 0,
        [Description("Continuous Write")]
        ContinuousWrite = 1,
    }
}
