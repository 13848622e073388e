using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno m7x (NY7) melody file (.m7x).
    /// </summary>
    public class M7xFile : AbstractEncodedSource
    {
        public M7xFileInfo FileInfo { get; internal set; } = new M7xFileInfo();

        public M7xFile(List<byte> data, List<IExternalRiffSerializable> externChunk = null)
            : base(data, externChunk)
        {
        }

        internal M7xFile(M7xFileReader reader)
            : this(reader.Data.ToList(), reader.ExternChunk)
        {
            FileInfo = reader.FileInfo;
            FilePath = reader.FilePath;
        }

        /// <summary>
        /// A file of the format before the Quaneno RIFF form; it has no QIO table or extern chunks.
        /// </summary>
        internal M7xFile(M7xPastFileReader reader)
            : this(reader.Data.ToList())
        {
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.M7X;
    }
}
