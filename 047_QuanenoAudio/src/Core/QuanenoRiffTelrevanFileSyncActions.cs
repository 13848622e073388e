/*
 * Reads and writes the actions chunk, which holds one sync action child chunk per index, and keeps
 * the results in Actions keyed by that index. Reading turns each child into an (index, action
 * list) pair through GetChunkSyncAaction and stores it. Writing turns each entry back into a
 * QuanenoRiffTelrevanFileSyncAction and writes it as an Action chunk, summing the sizes
 * WriteChunkBy returns.
 */
namespace Quaneno.Audio.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.Core.Files;
    using Quaneno.Util;

#pragma warning disable CA2201
    /// <summary>
    /// Quaneno TELREVAN file Sync actions format.
    /// </summary>
    internal class QuanenoRiffTelrevanFileSyncActions : IRiffFormatSerializable
    {
        /// <summary>The error message exception.</summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno telrevan sync actions format.");

        /// <summary>Gets the Actions dictionary.</summary>
        internal ObservableDictionary<int, List<int>> Actions { get; } = new ObservableDictionary<int, List<int>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="QuanenoRiffTelrevanFileSyncActions" /> class.
        /// </summary>
        /// <param name="reader">BinaryReader class</param>
        /// <param name="infoChunk">RiffChunk class (Actions)</param>
        /// <exception cref="FormatException">not a Quaneno telrevan sync actions format.</exception>
        internal QuanenoRiffTelrevanFileSyncActions(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                // Select is lazy, so each child is parsed only when the loop reaches it. A failure
                // in one child stops the loop, with the entries read so far already in Actions.
                foreach (var chunk in infoChunk.Chunks.Select((RiffChunk chunk) => GetChunkSyncAaction(reader, chunk)))
                {
                    // When two children share an index, the later one replaces the earlier, so
                    // each index appears only once.
                    if(Actions.ContainsKey(chunk.Item1))
                    {
                        Actions[chunk.Item1] = chunk.Item2;
                        continue;
                    }

                    Actions.Add(new KeyValuePair<int, List<int>>(chunk.Item1, chunk.Item2));
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> faultException)
            {
                // A version fault from any child keeps its code here; every other child error
                // becomes this class's FormatException.
                throw new FaultException<FileFormatErrorCode>(faultException.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                if (new object[] { Actions }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }
#pragma warning restore CA2201
        /// <summary>
        /// Widening Index from byte to int gives the dictionary key, so keys read from a file
        /// always lie in 0–255.
        /// </summary>
        private static Tuple<int, List<int>> GetChunkSyncAaction(BinaryReader reader, RiffChunk chunk)
        {
            var value = new QuanenoRiffTelrevanFileSyncAction(reader, chunk);
            return Tuple.Create((int)value.Index, value.Action);
        }

        /// <summary>Initializes a new instance of the <see cref="QuanenoRiffTelrevanFileSyncActions" /> class (Actions dictionary).</summary>
        /// <param name="actions">actions dictionary.</param>
		internal QuanenoRiffTelrevanFileSyncActions(ObservableDictionary<int, List<int>> actions)
        {
            // The caller's dictionary is used directly, so this object and the caller see the same
            // entries.
            Actions = actions;
        }

        /// <summary>This function serialize the class content by using specific format.</summary>
        /// <param name="writer">RiffFileWriter class.</param>
        /// <returns>The size of bytes to be serialized.</returns>
        public long Serialize(RiffFileWriter writer) => Actions.Sum((KeyValuePair<int, List<int>> action) => writer.WriteChunkBy(ChunkId.Action.GetDescription(), new QuanenoRiffTelrevanFileSyncAction((byte)action.Key, action.Value)));
    }
}
