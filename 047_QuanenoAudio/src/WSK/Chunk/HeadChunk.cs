/*
 * Holds the RIFF header: ID is set to the RIFF chunk ID, WavID to the WAVE form type, and Size
 * starts at 0 for the caller to fill with the byte count that follows the size field.
 */
using System;
using System.Text;

namespace Quaneno.Audio.WSK.Chunk
{
    /// <summary>
    /// Riff與Wav標頭Chunk，Riff Chunk包含有完整的Size 和 RIFF type(Wave前第四個byte[第八個byte])
    /// </summary>
    class HeadChunk
    {
        public HeadChunk()
        {
            this.WavID = ChunkFactory.GetString(ChunkType.Wave);//頭Chunk，ID為RIFF(前四個Byte)
            this.Size = 0;
            this.ID = ChunkFactory.GetString(ChunkType.Riff);
        }

        /// <summary>
        /// 頭chunk的ID [RIFF]
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 當前chunk資料區的長度[(頭Chunk包含：ID(Wave後4byte) + Size + Data(WAV)]
        /// </summary>
        public Int32 Size { get; set; }

        /// <summary>
        /// WAV標頭ID:Wave
        /// </summary>
        public string WavID { get; set; }
    }
}
