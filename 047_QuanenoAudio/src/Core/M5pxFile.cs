/*
 * Holds the encoded bytes and extra chunks of an m5px melody file, together with its file info and
 * path, and reports the M5PX file type.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno m5dx melody file (.m5px).
    /// </summary>
    public class M5pxFile : AbstractEncodedSource
    {
        public M5pxFileInfo FileInfo { get; internal set; } = new M5pxFileInfo();

        public M5pxFile(List<byte> data, List<IExternalRiffSerializable> externChunk = null)
            : base(data, externChunk)
        {
        }

        /// <summary>
        /// Copies the reader's data into a new list and takes over its chunks, info and path.
        /// </summary>
        internal M5pxFile(M5dxFileReader reader)
            : this(reader.Data.ToList(), reader.ExternChunk)
        {
            FileInfo = reader.FileInfo;
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.M5PX;
    }
}
