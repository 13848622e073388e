/*
 * Pairs a read library with an error code; IsReadOk and Message are derived from the code alone.
 */
using Quaneno.Library.Core;
using Quaneno.Util;

namespace Quaneno.Library.Core
{
    public class LibraryFileResult
    {
        public LibraryFileErrorCode LibraryFileErrorCode { get; }
        public ILibraryFile LibraryFile { get; private set; } = default(LibraryFile);
        public string Message { get { return LibraryFileErrorCode.GetDescription(); } }
        public bool IsReadOk { get { return LibraryFileErrorCode == LibraryFileErrorCode.NO_ERROR; } }

        internal LibraryFileResult(ILibraryFile libraryFile)
        {
            LibraryFile = libraryFile;
        }

        /// <summary>
        /// Error results carry no library, while the success constructor leaves the code at the
        /// enum's default value.
        /// </summary>
        internal LibraryFileResult(LibraryFileErrorCode libraryFileErrorCode) : this(default(LibraryFile))
        {
            LibraryFileErrorCode = libraryFileErrorCode;
        }
    }
}
