using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno pct encoded voice file (.pct).
    /// </summary>
    public class PctFile : AbstractEncodedAudioSource
    {
        public PctFileInfo FileInfo { get; internal set; } = new PctFileInfo();

        public PctFile(List<byte> data, IDictionary<ScaleType, Scale> scales, PctFileInfo fileInfo = null, List<IExternalRiffSerializable> externChunk = null)
            : base(data, scales, externChunk)
        {
            FileInfo = fileInfo ?? new PctFileInfo();
        }

        internal PctFile(PctFileReader reader)
            : this(reader.Data.ToList(), reader.Scales, reader.FileInfo, reader.ExternChunk)
        {
            FilePath = reader.FilePath;
        }

        /// <summary>
        /// A file of the format before the Quaneno RIFF form; it has no QIO table or extern chunks.
        /// </summary>
        internal PctFile(PctPastFileReader reader)
            : this(reader.Data.ToList(), reader.Scales, reader.FileInfo)
        {
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.PCT;

        protected override ScaleType[] ScaleTypes => new[] { ScaleType.Differential, ScaleType.Non_Differential };
    }
}
