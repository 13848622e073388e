/*
 * Models one record of a WAVE "cue " chunk as six Int32 values, 24 bytes in all, which matches the
 * 24 bytes per point counted by WaveCueChunk.ChunkSize. The BinaryReader constructor and Serialize
 * use the same field order, so a record that is read and then written keeps its bytes. Label is
 * neither read nor written by this record.
 */
#region

using System.IO;

#endregion

namespace Quaneno.Audio.Wave.WaveCue
{
    public class WaveCuePoint
    {
        #region Constructors

        public WaveCuePoint(int position, int sampleOffset)
        {
            ID = 0;
            // Points the cue at the FOURCC code that WaveInterop.mmioStringToFOURCC gives for
            // "data". ID, ChunkStart and BlockStart start at 0.
            DataChunkID = WaveInterop.mmioStringToFOURCC("data", 0);
            BlockStart = 0;
            ChunkStart = 0;
            Position = position;
            SampleOffset = sampleOffset;
        }

        /// <summary>
        /// Runs the two-argument constructor first, then replaces its ID of 0 with the given id.
        /// </summary>
        public WaveCuePoint(int id, int position, int sampleOffset)
            : this(position, sampleOffset)
        {
            ID = id;
        }

        /// <summary>
        /// Reads six Int32 values in the same order that Serialize writes them. ReadInt32 throws
        /// EndOfStreamException if fewer than 24 bytes remain, and Label stays empty.
        /// </summary>
        public WaveCuePoint(BinaryReader br)
        {
            ID = br.ReadInt32();
            Position = br.ReadInt32();
            DataChunkID = br.ReadInt32();
            ChunkStart = br.ReadInt32();
            BlockStart = br.ReadInt32();
            SampleOffset = br.ReadInt32();
        }

        #endregion

        #region Public Members

        public int ID { get; set; }

        public int Position { get; set; }

        public int DataChunkID { get; set; }

        public int ChunkStart { get; set; }

        public int BlockStart { get; set; }

        public int SampleOffset { get; set; }

        /// <summary>
        /// Text of the cue point, kept in the "labl" chunk of the associated data list, not in the
        /// cue record.
        /// </summary>
        public string Label { get; set; } = string.Empty;

        /// <summary>
        /// The order here must stay matched to the reading constructor: ID, Position, DataChunkID,
        /// ChunkStart, BlockStart, SampleOffset.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(ID);
            writer.Write(Position);
            writer.Write(DataChunkID);
            writer.Write(ChunkStart);
            writer.Write(BlockStart);
            writer.Write(SampleOffset);
        }

        /// <summary>
        /// Copy with the same six values.
        /// </summary>
        public WaveCuePoint Clone()
        {
            return (WaveCuePoint)MemberwiseClone();
        }

        #endregion
    }
}
