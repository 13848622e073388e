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

        public override FileType FileType => FileType.M5X;
    }
}
