/*
 * A qmd entry: the parameterless constructor makes an empty entry, and the other has the base
 * class read it from a RIFF chunk.
 */
using System.IO;
using Quaneno.Core;
using Quaneno.Core.Files;

namespace Quaneno.QFile
{
    public class QmdFileData : AbstractFileData
    {
        internal QmdFileData() : base() { }

        internal QmdFileData(BinaryReader reader, RiffChunk infoChunk) : base(reader, infoChunk) { }
    }
}
