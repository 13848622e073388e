/*
 * Build result with the same OtpRomSize and OtpRomUse fields as the speech result.
 */
using System;

namespace Quaneno.Mp3Like.Core.Build.BuildResult
{
    [Serializable]
    public class QToneBuildResult : AbstractBuildResult
    {
        public int OtpRomSize { get; set; }
        public int OtpRomUse { get; set; }
    }
}
