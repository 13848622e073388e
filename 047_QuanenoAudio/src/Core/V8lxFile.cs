/*
 * Holds the encoded bytes, scale tables and extra chunks of a v8lx voice file, together with its
 * file info and path. It can be built directly or from a reader.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno v8lx encoded voice file (.v8lx).
    /// </summary>
    public class V8lxFile : AbstractEncodedAudioSource
    {
        public V8lxFileInfo FileInfo { get; internal set; } = new V8lxFileInfo();

        public V8lxFile(List<byte> data, IDictionary<ScaleType, Scale> scales, V8lxFileInfo fileInfo = null, List<IExternalRiffSerializable> externChunk = null)
            : base(data, scales, externChunk)
        {
            // A null info is replaced with an empty one, so FileInfo is never null after
            // construction.
            FileInfo = fileInfo ?? new V8lxFileInfo();
        }

        internal V8lxFile(V8lxFileReader reader)
            : this(reader.Data.ToList(), reader.Scales, reader.FileInfo, reader.ExternChunk)
        {
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.V8LX;

        /// <summary>
        /// Tells the base class that this format uses the 4-bit and 5-bit scale types.
        /// </summary>
        protected override ScaleType[] ScaleTypes => new[] { ScaleType.Bit4, ScaleType.Bit5 };
    }
}
