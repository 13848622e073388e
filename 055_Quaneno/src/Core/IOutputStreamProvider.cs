using System.IO;

namespace Quaneno.Core
{
    /// <summary>
    /// Provides the stream of output file.
    /// </summary>
    public interface IOutputStreamProvider
    {
        /// <summary>
        /// Opens the file by its name.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>The stream of file.</returns>
        Stream Open(string fileName);
    }
}
