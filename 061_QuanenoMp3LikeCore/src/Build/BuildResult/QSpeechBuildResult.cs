/*
 * Build result adding the OtpRomSize and OtpRomUse integers to the shared result.
 */
using System;

namespace Quaneno.Mp3Like.Core.Build.BuildResult
{
    [Serializable]
    public class QSpeechBuildResult : AbstractBuildResult
    {
        public int OtpRomSize { get; set; }
        public int OtpRomUse { get; set; }
    }
}
