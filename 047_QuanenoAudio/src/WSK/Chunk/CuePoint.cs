/*
 * Describes one cue point with the fields of a RIFF cue entry plus label, note and text strings.
 * Position and SampleOffset share one value: setting either sets both, so they always read the
 * same. Both constructors point DataChunkID at the data chunk ID, zero ChunkStart and BlockStart,
 * and empty the three strings.
 */
using System;
using System.Text;

namespace Quaneno.Audio.WSK.Chunk
{
    public class CuePoint
    {
        #region 靜態宣告

        /// <summary>
        /// Backing fields for Position and SampleOffset; the property setters always write them
        /// together.
        /// </summary>
        protected Int32 m_nPosition;
        protected Int32 m_nSampleOffset;

        #endregion

        public CuePoint()
        {
            this.DataChunkID = ChunkFactory.GetString(ChunkType.Data);
            this.ChunkStart = 0;
            this.BlockStart = 0;

            this.Label = string.Empty;
            this.Note = string.Empty;
            this.Text = string.Empty;
        }

        /// <summary>
        /// Offset goes through SampleOffset, so Position receives the same value.
        /// </summary>
        public CuePoint(Int32 ID, Int32 Offset)
        {
            this.DataChunkID = ChunkFactory.GetString(ChunkType.Data);
            this.ChunkStart = 0;
            this.BlockStart = 0;

            this.Label = string.Empty;
            this.Note = string.Empty;
            this.Text = string.Empty;

            this.ID = ID;
            this.SampleOffset = Offset;
        }

        #region Properties

        /// <summary>
        /// CuePoint的編號
        /// </summary>
        public Int32 ID { get; set; }

        /// <summary>
        /// CuePoint的位置
        /// </summary>
        public Int32 Position
        {
            get
            {
                return m_nPosition;
            }
            set
            {
                // Writing both fields keeps SampleOffset equal to Position.
                m_nPosition = value;
                m_nSampleOffset = value;
            }
        }

        /// <summary>
        /// 於WAV檔案中的data ckunk ID
        /// </summary>
        public String DataChunkID { get; set; }

        /// <summary>
        /// 由WAV檔案起始到data header的byte數
        /// </summary>
        public Int32 ChunkStart { get; set; }

        /// <summary>
        /// 由ChunkStart到CuePoint的sample frame數
        /// [此專案存檔取樣值使用 (2 bytes) 部分於程式執行中沒有使用到]
        /// </summary>
        public Int32 BlockStart { get; set; }

        /// <summary>
        /// CuePoint的位置[此專案存檔取樣值使用 (4 bytes) 部分 ]
        /// </summary>
        public Int32 SampleOffset
        {
            get
            {
                return m_nSampleOffset;
            }
            set
            {
                // Mirrors the Position setter, so both properties stay equal whichever one is
                // assigned.
                m_nSampleOffset = value;
                m_nPosition = value;
            }
        }

        /// <summary>
        /// CuePoint的標記名稱
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Cue Point Note
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Cue Point的Text
        /// </summary>
        public string Text { get; set; }

        #endregion
    }
}
