using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno v7x (NY7) encoded voice file (.v7x).
    /// </summary>
    public class V7xFile : AbstractEncodedAudioSource
    {
        public V7xFileInfo FileInfo { get; internal set; } = new V7xFileInfo();

        public V7xFile(List<byte> data, IDictionary<ScaleType, Scale> scales, V7xFileInfo fileInfo = null, List<IExternalRiffSerializable> externChunk = null)
            : base(data, scales, externChunk)
        {
            FileInfo = fileInfo ?? new V7xFileInfo();
        }

        internal V7xFile(V7xFileReader reader)
            : this(reader.Data.ToList(), SingleScale(reader.Scale), reader.FileInfo, reader.ExternChunk)
        {
            FilePath = reader.FilePath;
        }

        /// <summary>
        /// A file of the format before the Quaneno RIFF form; it has no QIO table or extern chunks.
        /// </summary>
        internal V7xFile(V7xPastFileReader reader)
            : this(reader.Data.ToList(), SingleScale(reader.Scale), reader.FileInfo)
        {
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.V7X;

        /// <summary>
        /// The reader holds one scale; it is the default scale of the file.
        /// </summary>
        private static IDictionary<ScaleType, Scale> SingleScale(Scale scale)
            => scale == null ? new Dictionary<ScaleType, Scale>() : new Dictionary<ScaleType, Scale> { { ScaleType.Default, scale } };
    }
}
