using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno ad5 encoded voice file (.ad5).
    /// </summary>
    public class Ad5File : AbstractEncodedAudioSource
    {
        public Ad5FileInfo FileInfo { get; internal set; } = new Ad5FileInfo();

        public Ad5File(List<byte> data, IDictionary<ScaleType, Scale> scales, Ad5FileInfo fileInfo = null, List<IExternalRiffSerializable> externChunk = null)
            : base(data, scales, externChunk)
        {
            FileInfo = fileInfo ?? new Ad5FileInfo();
        }

        internal Ad5File(Ad5FileReader reader)
            : this(reader.Data.ToList(), reader.Scales, reader.FileInfo, reader.ExternChunk)
        {
            FilePath = reader.FilePath;
        }

        /// <summary>
        /// A file of the format before the Quaneno RIFF form; it has no QIO table or extern chunks.
        /// </summary>
        internal Ad5File(Ad5PastFileReader reader)
            : this(reader.Data.ToList(), reader.Scales, reader.FileInfo)
        {
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.AD5;

        protected override ScaleType[] ScaleTypes => new[] { ScaleType.Differential, ScaleType.Non_Differential };
    }
}
