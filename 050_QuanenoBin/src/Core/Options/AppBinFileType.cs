/*
 * Uses uint as its base type, with EmbeddedFlash set to 0 and EmbeddedFlashUpdateableResources set
 * to 1, each with a readable label.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum AppBinFileType : uint
    {
        [Description("Embedded Flash")]
        EmbeddedFlash = 0x00,
        [Description("Embedded Flash Updateable Resources")]
        EmbeddedFlashUpdateableResources = 0x01,
    }
}
