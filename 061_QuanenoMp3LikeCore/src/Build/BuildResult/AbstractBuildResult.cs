/*
 * Shared outcome of a build: result kind, bin and project paths, produced files, errors and
 * leftover files. The lists start empty rather than null, but their public setters can replace
 * them with anything, null included.
 */
using System;
using System.Collections.Generic;
using Quaneno.Mp3Like.Core.Build.BuildError;
using Quaneno.Mp3Like.Core.Enums;

namespace Quaneno.Mp3Like.Core.Build.BuildResult
{
    [Serializable]
    public abstract class AbstractBuildResult
    {
        public ResultType Result { get; set; }
        public string BinFilePath { get; set; }
        public string ProjectFilePath { get; set; }
        public List<string> OutputFiles { get; set; } = new List<string>();
        public List<AbstractBuildError> Errors { get; set; } = new List<AbstractBuildError>();
        public List<string> Gabages { get; set; } = new List<string>();
        public bool IsOverRomSize { get; set; }
    }
}
