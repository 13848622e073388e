/*
 * Holds the twelve integer settings of a "conf" chunk, built either with defaults or by reading
 * them back from a binary stream in one fixed field order.
 */
using System;
using System.IO;
using Quaneno.Audio.Wave;

namespace Quaneno.Audio.Nyw.Configure
{
    public class ConfigureChunk
    {
        public const string CHUNK_ID = "conf";

        /// <summary>
        /// Defaults are NoiseGate 40, MiniLength 100 and Version 1, with every other setting 0.
        /// </summary>
        public ConfigureChunk()
        {
            NoiseGate = 40;

            MiniLength = 100;

            Volume = 0;

            NormalizeRange = 0;

            Normalize = 0;

            Optimize = 0;

            Suspression = 0;

            Reduction = 0;

            NoiseLevel = 0;

            Speaker = 0;

            SubVersion = 0;

            Version = 1;
        }
        /// <summary>
        /// Reads 48 bytes as twelve little-endian Int32 values, from Version through NoiseGate. The
        /// order must match the stored layout, because a swap would silently assign values to the
        /// wrong properties. A stream that ends early makes ReadInt32 throw EndOfStreamException.
        /// </summary>
        public ConfigureChunk(BinaryReader br)
        {

            Version= br.ReadInt32();
            SubVersion= br.ReadInt32();
            Speaker = br.ReadInt32();
            NoiseLevel = br.ReadInt32();
            Reduction = br.ReadInt32();
            Suspression = br.ReadInt32();
            Optimize = br.ReadInt32();
            Normalize = br.ReadInt32();
            NormalizeRange= br.ReadInt32();
            Volume= br.ReadInt32();
            MiniLength= br.ReadInt32();
            NoiseGate= br.ReadInt32();
        }

        public void Serialize(BinaryWriter writer)
        {
            

        }

        public int Version { get; set; }

        public int SubVersion { get; set; }

        public int Speaker { get; set; }

        public int NoiseLevel { get; set; }

        public int Reduction { get; set; }

        public int Suspression { get; set; }

        public int Optimize { get; set; }

        public int Normalize { get; set; }

        public int NormalizeRange { get; set; }

        public int Volume { get; set; }

        public int MiniLength { get; set; }

        public int NoiseGate { get; set; }
    }

}
