/*
 * Holds the encoded bytes and extra chunks of a t8lx tone file, together with its file info and
 * path, and reports the T8LX file type.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno t8lx tone file (.t8lx).
    /// </summary>
    public class T8lxFile : AbstractEncodedSource
    {
        public T8lxFileInfo FileInfo { get; internal set; } = new T8lxFileInfo();

        public T8lxFile(List<byte> data, List<IExternalRiffSerializable> externChunk = null)
            : base(data, externChunk)
        {
        }

        /// <summary>
        /// Copies the reader's data into a new list and takes over its chunks, info and path.
        /// </summary>
        internal T8lxFile(T8lxFileReader reader)
            : this(reader.Data.ToList(), reader.ExternChunk)
        {
            FileInfo = reader.FileInfo;
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.T8LX;
    }
}
