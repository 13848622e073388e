/*
 * Holds the encoded bytes and extra chunks of an m6x melody file, together with its file info and
 * path, and reports the M6X file type.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno m6x (NY6) melody file (.m6x).
    /// </summary>
    public class M6xFile : AbstractEncodedSource
    {
        public M6xFileInfo FileInfo { get; internal set; } = new M6xFileInfo();

        public M6xFile(List<byte> data, List<IExternalRiffSerializable> externChunk = null)
            : base(data, externChunk)
        {
        }

        /// <summary>
        /// Copies the reader's data into a new list and takes over its chunks, info and path.
        /// </summary>
        internal M6xFile(M6xFileReader reader)
            : this(reader.Data.ToList(), reader.ExternChunk)
        {
            FileInfo = reader.FileInfo;
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.M6X;
    }
}
