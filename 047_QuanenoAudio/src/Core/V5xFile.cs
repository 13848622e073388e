using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno v5x (NY5) encoded voice file (.v5x).
    /// </summary>
    public class V5xFile : AbstractQioEncodedAudioSource
    {
        public V5xFileInfo FileInfo { get; internal set; } = new V5xFileInfo();

        public V5xFile(List<byte> data, IDictionary<ScaleType, Scale> scales, List<byte> qioTable, V5xFileInfo fileInfo = null, List<IExternalRiffSerializable> externChunk = null)
            : base(data, scales, qioTable, externChunk)
        {
            FileInfo = fileInfo ?? new V5xFileInfo();
        }

        internal V5xFile(V5xFileReader reader)
            : this(reader.Data.ToList(), reader.Scales, reader.QioTable.ToList(), reader.FileInfo, reader.ExternChunk)
        {
            FilePath = reader.FilePath;
        }

        /// <summary>
        /// A file of the format before the Quaneno RIFF form; it has no QIO table or extern chunks.
        /// </summary>
        internal V5xFile(V5xPastFileReader reader)
            : this(reader.Data.ToList(), reader.Scales, new List<byte>(), reader.FileInfo)
        {
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.V5X;

        protected override ScaleType[] ScaleTypes => new[] { ScaleType.Differential, ScaleType.Non_Differential };
    }
}
