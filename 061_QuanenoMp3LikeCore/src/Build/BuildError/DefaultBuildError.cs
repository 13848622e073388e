/*
 * Concrete build error; its two-argument constructor takes the file name first, the reverse of the
 * base constructor's order.
 */
using System;

namespace Quaneno.Mp3Like.Core.Build.BuildError
{
    [Serializable]
    public class DefaultBuildError : AbstractBuildError
    {
        public DefaultBuildError(string message) : base(message)
        {
        }

        public DefaultBuildError(string fileName, string message) : base(message, fileName)
        {
        }
    }
}
