/*
 * Build result that adds the used program and data ROM sizes and the IsNyAsmError flag.
 */
using System;

namespace Quaneno.Mp3Like.Core.Build.BuildResult
{
    [Serializable]
    public class QCodeBuildResult : AbstractBuildResult
    {
        public int UsedProgramRomSize { get; set; }
        public int UsedDataRomSize { get; set; }
        public bool IsNyAsmError { get; set; }
    }
}
