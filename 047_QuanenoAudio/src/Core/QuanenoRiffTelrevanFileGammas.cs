/*
 * Reads and writes a container chunk of gamma tables keyed by index. Reading parses each child
 * chunk with QuanenoRiffTelrevanFileGamma and stores its gamma under the widened byte index. When
 * two children carry the same index, the later one replaces the earlier. Writing emits one
 * Gamma-ID child chunk per entry.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Audio.Core
{
    internal class QuanenoRiffTelrevanFileGammas : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno telrevan gamma format.");

        /// <summary>
        /// Keys are Int32 in memory, but each is stored as a single byte in its chunk.
        /// </summary>
        internal ObservableDictionary<Int32, Telrevan.Gamma> Gammas { get; set; } = new ObservableDictionary<Int32, Gamma>();

        internal QuanenoRiffTelrevanFileGammas(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                var lastPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                // Each child parse seeks within the child and restores the position this
                // constructor set.
                foreach (var t in infoChunk.Chunks.Select(chunk => QuanenoRiffTelrevanFileGammas.GetChunkGamma(reader, chunk)))
                {
                    if (this.Gammas.ContainsKey(t.Item1))
                    {
                        this.Gammas[t.Item1] = t.Item2;
                    }
                    else
                    {
                        this.Gammas.Add(t.Item1, t.Item2);
                    }
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = lastPosition;
            }
            catch (FaultException<FileFormatErrorCode> ex)
            {
                throw new FaultException<FileFormatErrorCode>(ex.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                new[] { this.Gammas }.Any(obj => obj == null).ThrowIfTrue(this.ErrorMessageException);
            }
        }

        /// <summary>
        /// Widens the byte index read from the child chunk to the dictionary's Int32 key.
        /// </summary>
        private static Tuple<Int32, Telrevan.Gamma> GetChunkGamma(BinaryReader reader, RiffChunk chunk)
        {
            var telrevanGammaFormat = new QuanenoRiffTelrevanFileGamma(reader, chunk);
            return Tuple.Create((Int32)telrevanGammaFormat.Index, telrevanGammaFormat.Gamma);
        }

        /// <summary>
        /// Sorts every table's points in place in the caller's dictionary. The per-table
        /// constructor sorts them again when Serialize runs.
        /// </summary>
        internal QuanenoRiffTelrevanFileGammas(ObservableDictionary<Int32, Telrevan.Gamma> gammas)
        {
            this.Gammas = gammas;

            foreach (var gamma in this.Gammas)
            {
                gamma.Value.Points.Sort();
            }
        }

        public long Serialize(RiffFileWriter writer)
        {
            // Keys are cast to byte, so 1 and 257 both write index 1 and collapse into one entry
            // when read back, with the later chunk winning.
            return this.Gammas.Sum(gamma => writer.WriteChunkBy(ChunkId.Gamma.GetDescription(), new QuanenoRiffTelrevanFileGamma((byte)gamma.Key, gamma.Value)));
        }
    }
}
