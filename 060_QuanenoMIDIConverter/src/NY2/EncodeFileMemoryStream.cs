/*
 * Holds file bytes in memory along with a path. The path is either supplied with a buffer and
 * marked virtual, or taken from a real file whose contents are copied in.
 */
using System.IO;

namespace Quaneno.MIDIConverter.NY2
{
    public class EncodeFileMemoryStream : MemoryStream
    {
        internal bool IsVirtualFilePath { get; private set; }
        internal string FilePath { get; private set; }

        public EncodeFileMemoryStream(byte[] buffer, string filePath)
            : base(buffer)
        {
            FilePath = filePath;
            IsVirtualFilePath = true;
        }

        public EncodeFileMemoryStream(FileStream fileStream)
        {
            IsVirtualFilePath = false;
            fileStream.CopyTo(this);
            FilePath = fileStream.Name;
            // Rewinds after the copy so that readers start at the first byte rather than at the
            // end.
            this.Position = 0;
        }
    }
}
