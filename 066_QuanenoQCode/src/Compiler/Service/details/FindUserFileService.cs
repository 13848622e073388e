using System.IO;

namespace Quaneno.QCode.Compiler.Service.details
{
    /// <summary>
    /// Finds the files a script names: a relative name is taken from the script's directory.
    /// </summary>
    internal class FindUserFileService : IFindUserFileService
    {
        private readonly string directory;

        public FindUserFileService(string directory)
        {
            this.directory = directory ?? string.Empty;
        }

        /// <summary>
        /// The full path of the file, whether or not it exists.
        /// </summary>
        public string FindUserFile(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return filename;
            }
            return Path.GetFullPath(Path.IsPathRooted(filename) ? filename : Path.Combine(this.directory, filename));
        }
    }
}
