/*
 * Repeatable assembly attribute recording a version string with an optional target name, readable
 * only through ToString.
 */
using System;

namespace Quaneno.QCode.Compiler
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class QuanenoKernelVersionAttribute : Attribute
    {
        private string target = string.Empty;
        private string version = string.Empty;

        internal QuanenoKernelVersionAttribute(string version)
        {
            this.version = version;
        }

        internal QuanenoKernelVersionAttribute(string target, string version)
        {
            this.target = target;
            this.version = version;
        }

        /// <summary>
        /// An empty target prints the version alone; target A with version B prints "A: B".
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(target))
                return version;

            return string.Format("{0}: {1}", target, version);
        }
    }
}
