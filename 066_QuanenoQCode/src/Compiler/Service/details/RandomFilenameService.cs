using System.IO;

namespace Quaneno.QCode.Compiler.Service.details
{
    /// <summary>
    /// Gives unused file names in a cache directory.
    /// </summary>
    internal class RandomFilenameService : IRandomFilenameService
    {
        private readonly string directory;

        public RandomFilenameService(string directory)
        {
            this.directory = directory;
        }

        /// <summary>
        /// A full path in the directory with a random name and the extension (".v5x" or "v5x").
        /// </summary>
        public string GetRandomName(string extension)
        {
            Directory.CreateDirectory(this.directory);
            var ext = string.IsNullOrEmpty(extension) || extension.StartsWith(".") ? extension : "." + extension;
            string path;
            do
            {
                path = Path.Combine(this.directory, Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ext);
            }
            while (File.Exists(path));
            return path;
        }
    }
}
