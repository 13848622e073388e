using System.Collections.Generic;

namespace Quaneno.QFile
{
    /// <summary>
    /// Reader of a packed md container (md3, qmd): its entries, where each was written out, and
    /// closing.
    /// </summary>
    public interface IMdFileReader
    {
        /// <summary>
        /// The entries of the container.
        /// </summary>
        List<AbstractFileData> GetFileList();

        /// <summary>
        /// The path of the entry written out to the reader's temporary folder.
        /// </summary>
        string GetFullFilePath(AbstractFileData fileData);

        /// <summary>
        /// Releases the file.
        /// </summary>
        void Close();
    }
}
