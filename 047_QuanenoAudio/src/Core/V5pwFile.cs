using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Quaneno v5pw encoded voice file (.v5pw): the v5px layout with hardware QIO encoding.
    /// </summary>
    public class V5pwFile : V5pxFile
    {
        public V5pwFile(List<byte> data, IDictionary<ScaleType, Scale> scales, List<byte> qioTable, V5pxFileInfo fileInfo = null, List<IExternalRiffSerializable> externChunk = null)
            : base(data, scales, qioTable, fileInfo, externChunk)
        {
        }

        internal V5pwFile(V5pwFileReader reader)
            : base(reader)
        {
        }

        public override FileType FileType => FileType.V5PW;
    }
}
