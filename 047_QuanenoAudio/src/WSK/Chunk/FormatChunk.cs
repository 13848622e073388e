/*
 * Holds the fmt chunk fields of a WAV header. The constructor sets the ID to the format chunk ID,
 * the size to 16, the audio format to 1 and the channel count to 1, and leaves the rate and size
 * fields zero for the caller to fill.
 */
using System;
using System.Text;

namespace Quaneno.Audio.WSK.Chunk
{
    internal class FormatChunk
    {
        public FormatChunk()
        {
            this.BitsPerSample = 0;
            this.BlockAlign = 0;
            this.ByteRate = 0;
            this.SampleRate = 0;
            this.ChannelNum = 1;
            this.Audiofmt = 1;
            this.Size = 16;
            // ByteRate and BlockAlign are not derived from the other fields, so the caller must
            // set them consistently, e.g. 22050 Hz mono 16-bit needs BlockAlign 2 and ByteRate
            // 44100.
            this.ID = ChunkFactory.GetString(ChunkType.Format);
        }

        /// <summary>
        /// 標題Chunk的ID [fmt ]
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 標題Chunk的資料區大小
        /// </summary>
        public Int32 Size { get; set; }

        /// <summary>
        /// 音頻資料編碼格式 [PCM為1]
        /// </summary>
        public Int16 Audiofmt { get; set; }

        /// <summary>
        /// 聲道數[目前僅支援Mono->1, Stereo->2 之檔案]
        /// </summary>
        public Int32 ChannelNum { get; set; }

        /// <summary>
        /// 取樣頻率
        /// </summary>
        public Int32 SampleRate { get; set; }

        /// <summary>
        /// 音頻資料編碼傳輸速度
        /// 取樣頻率、每個樣本的位元數、聲道數三者乘積之值(單位為bits/sec或是bytes/sec)
        /// </summary>
        public Int32 ByteRate { get; set; }

        /// <summary>
        /// 每個樣本的資料編碼 (單位為bytes)
        /// </summary>
        public Int32 BlockAlign { get; set; }

        /// <summary>
        /// 每個取樣點的編碼位元數
        /// </summary>
        public Int32 BitsPerSample { get; set; }
    }
}
