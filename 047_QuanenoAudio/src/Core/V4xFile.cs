using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno v4x (NY4) encoded voice file (.v4x).
    /// </summary>
    public class V4xFile : AbstractQioEncodedAudioSource
    {
        public V4xFileInfo FileInfo { get; internal set; } = new V4xFileInfo();

        public V4xFile(List<byte> data, IDictionary<ScaleType, Scale> scales, List<byte> qioTable, V4xFileInfo fileInfo = null, List<IExternalRiffSerializable> externChunk = null)
            : base(data, scales, qioTable, externChunk)
        {
            FileInfo = fileInfo ?? new V4xFileInfo();
        }

        internal V4xFile(V4xFileReader reader)
            : this(reader.Data.ToList(), reader.Scales, reader.QioTable.ToList(), reader.FileInfo, reader.ExternChunk)
        {
            FilePath = reader.FilePath;
        }

        /// <summary>
        /// A file of the format before the Quaneno RIFF form; it has no QIO table or extern chunks.
        /// </summary>
        internal V4xFile(V4xPastFileReader reader)
            : this(reader.Data.ToList(), reader.Scales, new List<byte>(), reader.FileInfo)
        {
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.V4X;

        protected override ScaleType[] ScaleTypes => new[] { ScaleType.Bit4, ScaleType.Bit5 };
    }
}
