/*
 * Holds the encoded bytes, scale tables and extra chunks of a v6x voice file, together with its
 * file info and path. It can be built directly or from a reader.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno v6x (NY6) encoded voice file (.v6x).
    /// </summary>
    public class V6xFile : AbstractEncodedAudioSource
    {
        public V6xFileInfo FileInfo { get; internal set; } = new V6xFileInfo();

        public V6xFile(List<byte> data, IDictionary<ScaleType, Scale> scales, V6xFileInfo fileInfo = null, List<IExternalRiffSerializable> externChunk = null)
            : base(data, scales, externChunk)
        {
            // A null info is replaced with an empty one, so FileInfo is never null after
            // construction.
            FileInfo = fileInfo ?? new V6xFileInfo();
        }

        internal V6xFile(V6xFileReader reader)
            : this(reader.Data.ToList(), reader.Scales, reader.FileInfo, reader.ExternChunk)
        {
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.V6X;

        /// <summary>
        /// Tells the base class that this format uses the 4-bit and 5-bit scale types.
        /// </summary>
        protected override ScaleType[] ScaleTypes => new[] { ScaleType.Bit4, ScaleType.Bit5 };
    }
}
