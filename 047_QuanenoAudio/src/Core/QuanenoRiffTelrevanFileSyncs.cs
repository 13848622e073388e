/*
 * Reads and writes the syncs chunk, which holds one sync data child chunk per index, and keeps the
 * parsed TelrevanSync values in Syncs keyed by index. Each child is parsed by
 * QuanenoRiffTelrevanFileSync through GetChunkSyncData, which yields its Index and Sync. Serialize
 * does the reverse, writing each entry as a SyncData chunk and adding up the sizes WriteChunkBy
 * returns.
 */
namespace Quaneno.Audio.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Quaneno.Audio.Telrevan;
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;

#pragma warning disable CA2201
    /// <summary>
    /// Quaneno TELREVAN file Syncs format.
    /// </summary>
    internal class QuanenoRiffTelrevanFileSyncs : IRiffFormatSerializable
    {
        /// <summary>The error message exception.</summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno telrevan sync format.");

        /// <summary>Gets the syncs dictionary.</summary>
        internal ObservableDictionary<int, TelrevanSync> Syncs { get; } = new ObservableDictionary<int, TelrevanSync>();

        /// <summary>
        /// Initializes a new instance of the <see cref="QuanenoRiffTelrevanFileSyncs" /> class.
        /// </summary>
        /// <param name="reader">BinaryReader class</param>
        /// <param name="infoChunk">RiffChunk class (Syncs)</param>
        /// <exception cref="FormatException">not a Quaneno telrevan sync format.</exception>
        internal QuanenoRiffTelrevanFileSyncs(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long position = reader.BaseStream.Position;
                // The position is saved before the seek and restored after all children are read,
                // leaving the caller's stream where it was.
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // Children are parsed one at a time as the loop pulls them, in the order of
                // infoChunk.Chunks.
                foreach (var chunk in infoChunk.Chunks.Select((RiffChunk chunk) => GetChunkSyncData(reader, chunk)))
                {
                    // A repeated index overwrites the earlier entry, so the last child with a
                    // given index wins.
                    if (Syncs.ContainsKey(chunk.Item1))
                    {
                        Syncs[chunk.Item1] = chunk.Item2;
                        continue;
                    }

                    Syncs.Add(new KeyValuePair<int, TelrevanSync>(chunk.Item1, chunk.Item2));
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> faultException)
            {
                // Version faults from any child keep their code; all other errors surface as the
                // shared sync FormatException.
                throw new FaultException<FileFormatErrorCode>(faultException.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                if (new object[] { Syncs }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }
#pragma warning restore CA2201
        /// <summary>
        /// Converts a parsed child into the key and value stored in Syncs, dropping the
        /// QuanenoRiffTelrevanFileSync wrapper.
        /// </summary>
        private static Tuple<int, TelrevanSync> GetChunkSyncData(BinaryReader reader, RiffChunk chunk)
        {
            var value = new QuanenoRiffTelrevanFileSync(reader, chunk);
            return Tuple.Create((int)value.Index, value.Sync);
        }

        /// <summary>Initializes a new instance of the <see cref="QuanenoRiffTelrevanFileSyncs" /> class (syncs dictionary).</summary>
        /// <param name="syncs">syncs dictionary.</param>
		internal QuanenoRiffTelrevanFileSyncs(ObservableDictionary<int, TelrevanSync> syncs)
        {
            // Shares the caller's dictionary instead of copying it.
            Syncs = syncs;
        }

        /// <summary>This function serialize the class content by using specific format.</summary>
        /// <param name="writer">RiffFileWriter class.</param>
        /// <returns>The size of bytes to be serialized.</returns>
        public long Serialize(RiffFileWriter writer) => Syncs.Sum((KeyValuePair<int, TelrevanSync> sync) => writer.WriteChunkBy(ChunkId.SyncData.GetDescription(), new QuanenoRiffTelrevanFileSync((byte)sync.Key, sync.Value)));
    }
}
