/*
 * Builder contract that takes an IC body, a project path and a bin path, and returns a build
 * result.
 */
using Quaneno.Core;
using Quaneno.Mp3Like.Core.Build.BuildResult;

namespace Quaneno.Mp3Like.Core.Build
{
    public interface IBuild
    {
        AbstractBuildResult Build(MaskRomId icBody, string projectPath, string binFilePath);
    }
}
