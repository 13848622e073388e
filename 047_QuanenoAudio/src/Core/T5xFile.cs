using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno t5x tone file (.t5x).
    /// </summary>
    public class T5xFile : AbstractEncodedSource
    {
        public T5xFileInfo FileInfo { get; internal set; } = new T5xFileInfo();

        public T5xFile(List<byte> data, List<IExternalRiffSerializable> externChunk = null)
            : base(data, externChunk)
        {
        }

        internal T5xFile(T5xFileReader reader)
            : this(reader.Data.ToList(), reader.ExternChunk)
        {
            FileInfo = reader.FileInfo;
            FilePath = reader.FilePath;
        }

        /// <summary>
        /// A file of the format before the Quaneno RIFF form; it has no QIO table or extern chunks.
        /// </summary>
        internal T5xFile(T5xPastFileReader reader)
            : this(reader.Data.ToList())
        {
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.T5X;
    }
}
