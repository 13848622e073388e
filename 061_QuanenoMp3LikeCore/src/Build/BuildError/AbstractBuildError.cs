/*
 * Base type for build errors: it holds a message plus a file name that stays empty unless a
 * constructor supplies one.
 */
using System;

namespace Quaneno.Mp3Like.Core.Build.BuildError
{
    [Serializable]
    public abstract class AbstractBuildError
    {
        protected AbstractBuildError(string message) { Message = message; }
        public string FileName { get; } = string.Empty;
        public string Message { get; }
        protected AbstractBuildError(string message, string fileName) : this(message)
        {
            FileName = fileName;
        }
    }
}
