/*
 * Holds the encoded bytes, scale tables, QIO table and extra chunks of a vnx voice file, together
 * with its file info and path. It can be built directly or from a reader.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno vnx (NX1) encoded voice file (.vnx).
    /// </summary>
    public class VnxFile : AbstractQioEncodedAudioSource
    {
        public VnxFileInfo FileInfo { get; internal set; } = new VnxFileInfo();

        public VnxFile(List<byte> data, IDictionary<ScaleType, Scale> scales, List<byte> qioTable, VnxFileInfo fileInfo = null, List<IExternalRiffSerializable> externChunk = null)
            : base(data, scales, qioTable, externChunk)
        {
            // A null info is replaced with an empty one, so FileInfo is never null after
            // construction.
            FileInfo = fileInfo ?? new VnxFileInfo();
        }

        internal VnxFile(VnxFileReader reader)
            : this(reader.Data.ToList(), reader.Scales, reader.QioTable.ToList(), reader.FileInfo, reader.ExternChunk)
        {
            FilePath = reader.FilePath;
        }

        public override FileType FileType => FileType.VNX;
    }
}
