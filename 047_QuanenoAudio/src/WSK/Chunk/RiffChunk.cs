/*
 * Records a chunk found while reading a file: its ID, size and offset; the parameterless
 * constructor leaves all three unset.
 */
using System;

namespace Quaneno.Audio.WSK.Chunk
{
    /// <summary>
    /// 讀檔用 Chunk
    /// </summary>
    internal class RiffChunk
    {
        public RiffChunk()
        {
        }

        public RiffChunk(string ID, Int32 Size, Int32 Offset)
        {
            this.ID = ID;
            this.Size = Size;
            this.Offset = Offset;
        }

        public string ID { get; set; }
        public Int32 Size { get; set; }
        public Int32 Offset { get; set; }
    }
}
