using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno m5x melody file (.m5x).
    /// </summary>
    public class M5xFile : AbstractEncodedSource
    {
        public M5xFileInfo FileInfo { get; internal set; } = new M5xFileInfo();

        public M5xFile(List<byte> data, List<IExternalRiffSerializable> externChunk = null)
            : base(data, externChunk)
        {
        }

        internal M5xFile(M5xFileReader reader)
            : this(reader.Data.ToList(), reader.ExternChunk)
        {
            FileInfo = reader.FileInfo;
            FilePath = reader.FilePath;
        }

        /// <summary>
        /// A file of the format before the Quaneno RIFF form; it has no QIO table or extern chunks.
        /// </summary>
        internal M5xFile(M5xPastFileReader reader)
            : this(reader.Data.ToList())
        {
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.M5X;
    }
}
