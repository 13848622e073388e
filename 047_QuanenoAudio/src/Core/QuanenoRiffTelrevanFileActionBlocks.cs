/*
 * Reads and writes a container chunk of action block records. Entries are kept in a dictionary
 * from block object to index. Reading parses each child chunk with
 * QuanenoRiffTelrevanFileActionBlock and stores its block and index. Writing wraps each entry in
 * that same class and writes it as a child chunk named by the block's level type, summing the
 * sizes WriteChunkBy returns.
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
    internal class QuanenoRiffTelrevanFileActionBlocks : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno telrevan action blocks format.");
        /// <summary>
        /// The key is the block and the value is its index, the reverse of the gamma container,
        /// which keys by index.
        /// </summary>
        internal ObservableDictionary<ISignalActionBlock, Int32> ActionBlocks { get; } = new ObservableDictionary<ISignalActionBlock, Int32>();

        internal QuanenoRiffTelrevanFileActionBlocks(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                var lastPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                // Select is lazy, so each child is parsed as the loop advances. Each child
                // constructor restores the stream to the position set just above.
                foreach (var t in infoChunk.Chunks.Select(chunk => QuanenoRiffTelrevanFileActionBlocks.GetChunkAactionBlock(reader, chunk)))
                {
                    // Every parse creates a new block object, so an entry is replaced only when
                    // ISignalActionBlock keys compare equal. In that case the later chunk's index
                    // wins.
                    if (this.ActionBlocks.ContainsKey(t.Item1))
                    {
                        this.ActionBlocks[t.Item1] = t.Item2;
                    }
                    else
                    {
                        this.ActionBlocks.Add(t.Item1, t.Item2);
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
                new[] { this.ActionBlocks }.Any(obj => obj == null).ThrowIfTrue(this.ErrorMessageException);
            }
        }

        /// <summary>
        /// Unpacks one parsed child into a (block, index) pair. A child whose version or data is
        /// bad throws out of the enclosing loop.
        /// </summary>
        private static Tuple<ISignalActionBlock, Int32> GetChunkAactionBlock(BinaryReader reader, RiffChunk chunk)
        {
            var telrevanActionBlocksFormat = new QuanenoRiffTelrevanFileActionBlock(reader, chunk);
            return Tuple.Create(telrevanActionBlocksFormat.ActionBlock, telrevanActionBlocksFormat.Index);
        }

        /// <summary>
        /// Stores the caller's dictionary itself in place of the inline empty one.
        /// </summary>
        internal QuanenoRiffTelrevanFileActionBlocks(ObservableDictionary<ISignalActionBlock, Int32> actionBlocks)
        {
            this.ActionBlocks = actionBlocks;
        }

        /// <summary>
        /// The index travels inside each child chunk, while the chunk ID comes from the block's
        /// type.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
            => this.ActionBlocks.Sum(actionBlock => writer.WriteChunkBy(actionBlock.Key.Type.GetLevelTypeChunkID(), new QuanenoRiffTelrevanFileActionBlock(actionBlock.Value, actionBlock.Key)));
    }
}
