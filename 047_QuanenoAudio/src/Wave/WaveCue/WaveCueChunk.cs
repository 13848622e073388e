#region

using System;
using System.Collections.Generic;
using System.IO;

#endregion

namespace Quaneno.Audio.Wave.WaveCue
{
    /// <summary>
    /// Reads and writes the body of a wave cue chunk: a count followed by 24-byte cue points. The
    /// tag and size are written by the caller.
    /// </summary>
    public class WaveCueChunk
    {
        internal const string CHUNK_ID = "cue ";

        #region Constructors


        // Create the cue chunk
        internal WaveCueChunk(WaveCuePoint[] cuePoints)
        {
            CuePoints = cuePoints;
        }


        // Create the cue chunk
        internal WaveCueChunk(BinaryReader br)
        {
            // A negative count is rejected before it can drive the loop; a count of 0 gives an
            // empty array.
            int count = br.ReadInt32();
            if (count < 0)
            {
                throw new InvalidDataException("Invalid cue point count.");
            }

            List<WaveCuePoint> cuePoints = new List<WaveCuePoint>();

            for (int i = 0; i < count; i++)
            {
                cuePoints.Add(new WaveCuePoint(br));
            }

            CuePoints = cuePoints.ToArray();
        }

        #endregion

        internal void Serialize(BinaryWriter writer)
        {
            // The chunk size is written before the body. With no points it is still 4, and a
            // count of 0 is written.
            writer.Write(ChunkSize);
            writer.Write(CuePoints == null ? 0 : CuePoints.Length);

            if (CuePoints != null)
            {

                foreach (WaveCuePoint aP in CuePoints)
                {
                    aP.Serialize(writer);
                }
            }
        }

        #region Public members

        internal WaveCuePoint[] CuePoints { get; set; } // list of cue points

        internal Int32 ChunkSize
        {
            // The 4 bytes are the count and 24 is six Int32 fields per point. For example, 3
            // points give 76.
            get { return CuePoints == null ? 4 : 4 + CuePoints.Length * 24; }
        }

        #endregion
    }
}
