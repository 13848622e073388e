/*
 * Holds the encoded bytes and extra chunks of an fnx filter file, together with its file info and
 * path, and reports the FNX file type.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno fnx filter file (.fnx).
    /// </summary>
    public class FnxFile : AbstractEncodedSource
    {
        public FnxFileInfo FileInfo { get; internal set; } = new FnxFileInfo();

        public FnxFile(List<byte> data, List<IExternalRiffSerializable> externChunk = null)
            : base(data, externChunk)
        {
        }

        /// <summary>
        /// Copies the reader's data into a new list and takes over its chunks, info and path.
        /// </summary>
        internal FnxFile(FnxFileReader reader)
            : this(reader.Data.ToList(), reader.ExternChunk)
        {
            FileInfo = reader.FileInfo;
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.FNX;
    }
}
