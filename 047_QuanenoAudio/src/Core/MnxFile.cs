/*
 * Holds the encoded bytes and extra chunks of an mnx melody file, together with its file info and
 * path, and reports the MNX file type.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno mnx (NX1) melody file (.mnx).
    /// </summary>
    public class MnxFile : AbstractEncodedSource
    {
        public MnxFileInfo FileInfo { get; internal set; } = new MnxFileInfo();

        public MnxFile(List<byte> data, List<IExternalRiffSerializable> externChunk = null)
            : base(data, externChunk)
        {
        }

        /// <summary>
        /// Copies the reader's data into a new list and takes over its chunks, info and path.
        /// </summary>
        internal MnxFile(MnxFileReader reader)
            : this(reader.Data.ToList(), reader.ExternChunk)
        {
            FileInfo = reader.FileInfo;
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.MNX;
    }
}
