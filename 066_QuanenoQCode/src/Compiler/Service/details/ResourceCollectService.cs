using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.QCode.Compiler.Service.details
{
    /// <summary>
    /// Copies converted files into the build directory, so the assembler finds them beside its
    /// source.
    /// </summary>
    internal class ResourceCollectService : IResourceCollectService
    {
        private readonly string targetDirectory;

        public ResourceCollectService(string targetDirectory)
        {
            this.targetDirectory = targetDirectory;
        }

        /// <summary>
        /// Copies every file of the directory (or the one file named) and maps each source path
        /// to its copy; names compare without regard to case. A missing source gives no entries.
        /// </summary>
        public IDictionary<string, string> CollectFrom(string sourceFilePaths)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string[] files = Directory.Exists(sourceFilePaths) ? Directory.GetFiles(sourceFilePaths)
                : File.Exists(sourceFilePaths) ? new[] { sourceFilePaths } : new string[0];
            if (files.Length == 0)
            {
                return result;
            }
            Directory.CreateDirectory(this.targetDirectory);
            foreach (var file in files)
            {
                var target = Path.Combine(this.targetDirectory, Path.GetFileName(file));
                if (!string.Equals(Path.GetFullPath(file), Path.GetFullPath(target), StringComparison.OrdinalIgnoreCase))
                {
                    File.Copy(file, target, true);
                }
                result[file] = target;
            }
            return result;
        }
    }
}
