/*
 * Stores an array of integer indexes, and reads or writes it as a count followed by that many
 * Int32 values.
 */
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Audio.Nyw.NywSegment
{
    public class SegmentChunk
    {
        public const string CHUNK_ID = "segt";

        public SegmentChunk(int[] indexs)
        {
            this.Indexs = indexs;
        }

        public SegmentChunk(BinaryReader br)
        {
            int indexCount = br.ReadInt32();
            if (indexCount < 0)
                throw new InvalidDataException();
            var indexs = new List<int>();
            for (int i = 0; i < indexCount; i++)
            {
                indexs.Add(br.ReadInt32());
            }
            Indexs = indexs.ToArray();
        }

        public void Serialize(BinaryWriter writer)
        {
            // A null array writes nothing at all, not even the size, which matches ChunkSize
            // returning 0.
            if (Indexs == null)
                return;

            writer.Write(ChunkSize);

            writer.Write(Indexs.Length);

            foreach (var item in Indexs)
            {
                writer.Write(item);
            }
        }

        public int[] Indexs { get; set; }

        public int ChunkSize
        {
            get
            {
                // The size is four bytes for the count plus four per index, so three indexes give
                // 4 + 12 = 16.
                return Indexs == null ? 0 : 4/*Indexs num*/ + Indexs.Length * 4;
            }
        }
    }
}
