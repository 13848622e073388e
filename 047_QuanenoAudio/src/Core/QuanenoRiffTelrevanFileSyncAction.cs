/*
 * Reads and writes one sync action chunk, which holds an Index byte plus a list of integers stored
 * run-length encoded as (value, repeat count) pairs. Reading checks the major version, reads
 * Index, then expands each pair back into repeated entries of Action. Serialize collapses
 * consecutive equal values into pairs and splits runs so that each count fits in an unsigned
 * 16-bit field. QuanenoRiffTelrevanFileSyncActions creates one instance per child chunk and keys
 * the results by Index.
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
    using Version = Quaneno.Core.Version;

#pragma warning disable CA2201
    /// <summary>
    /// Quaneno TELREVAN file Sync action format.
    /// </summary>
    internal class QuanenoRiffTelrevanFileSyncAction : IRiffFormatSerializable
    {
        /// <summary>The error message exception.</summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno telrevan sync action format.");

        /// <summary>The format version.</summary>
        internal readonly Version Version = new Version(0, 0, 0, 0);

        /// <summary>
        /// Initializes a new instance of the <see cref="QuanenoRiffTelrevanFileSyncAction" /> class.
        /// </summary>
        /// <param name="reader">BinaryReader class</param>
        /// <param name="infoChunk">RiffChunk class (Action)</param>
        /// <exception cref="FormatException">not a Quaneno telrevan sync action format.</exception>
        internal QuanenoRiffTelrevanFileSyncAction(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long position = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                Version version = new Version(reader.ReadInt32(), reader.ReadInt32(), 0, 0);
                if (version.Major > this.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooNewFileFormat);
                }
                else if (version.Major < this.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.TooOldFileFormat);
                }

                // Index comes right after the version header and before the run count, matching
                // the order in Serialize.
                this.Index = reader.ReadByte();

                // actionNum counts encoded pairs, not expanded entries, so the final Action length
                // is the sum of the counts.
                int actionNum = reader.ReadInt32();
                Action.Clear();

                for (int i = 0; i < actionNum; i++)
                {
                    int value = reader.ReadInt32();
                    // For example, pairs (5, 3) and (0, 2) expand to [5, 5, 5, 0, 0]. A count of 0
                    // adds nothing.
                    ushort count = reader.ReadUInt16();

                    if (value == 0)
                    {
                        // For a zero value, the run is added as a fresh int array whose elements
                        // are all 0. This gives the same entries as the loop below.
                        Action.AddRange(new int[count]);
                        continue;
                    }

                    for (int j = 0; j < count; j++)
                    {
                        Action.Add(value);
                    }
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = position;
            }
            catch (FaultException<FileFormatErrorCode> faultException)
            {
                throw new FaultException<FileFormatErrorCode>(faultException.Code);
            }
            catch
            {
                throw this.ErrorMessageException;
            }
            finally
            {
                if(new object[] { Action }.Any(obj => obj == null))
                {
                    throw this.ErrorMessageException;
                }
            }
        }
#pragma warning restore CA2201

        /// <summary>Initializes a new instance of the <see cref="QuanenoRiffTelrevanFileSyncAction" /> class.</summary>
        /// <param name="index">index.</param>
        /// <param name="action">Action.</param>
		internal QuanenoRiffTelrevanFileSyncAction(byte index, List<int> action)
        {
            this.Index = index;
            this.Action = action;
        }

        /// <summary>
        /// Identifies which action list this chunk holds. It is written as one byte after the
        /// version and used by QuanenoRiffTelrevanFileSyncActions as the dictionary key.
        /// </summary>
        internal byte Index
        {
            get;
            set;
        }

        /// <summary>Gets or sets the Action.</summary>
        internal List<int> Action
        {
            get;
            set;
        } = new List<int>();

        /// <summary>This function serialize the class content by using specific format.</summary>
        /// <param name="writer">RiffFileWriter class.</param>
        /// <returns>The size of bytes to be serialized.</returns>
        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;
            size += writer.WriteValue32(this.Version.Major);
            size += writer.WriteValue32(this.Version.Minor);
            size += writer.WriteValue8(this.Index);

            // Each tuple is one run: the repeated value and how many times it occurs
            // consecutively.
            List<Tuple<int, ushort>> equalActions = new List<Tuple<int, ushort>>();
            List<int> tmpActions = new List<int>();

            foreach (int action in this.Action)
            {
                // A new value closes the pending run. For [7, 7, 3], the two 7s build tmpActions =
                // [7, 7]. Then 3 differs, so (7, 2) is recorded and tmpActions becomes [3]. After
                // the loop, (3, 1) is recorded.
                if (tmpActions.Count > 0 && tmpActions[tmpActions.Count - 1] != action)
                {
                    equalActions.Add(Tuple.Create(tmpActions[tmpActions.Count - 1], (ushort)tmpActions.Count));
                    tmpActions = new List<int> { action };
                }
                else
                {
                    tmpActions.Add(action);
                }

                // Runs are cut at ushort.MaxValue so the cast to ushort never wraps; 70000 equal
                // values become (v, 65535) and (v, 4465).
                if (tmpActions.Count >= ushort.MaxValue)
                {
                    equalActions.Add(Tuple.Create(tmpActions[tmpActions.Count - 1], (ushort)tmpActions.Count));
                    // After clearing, the next element starts a new run even if it equals the
                    // previous value, because the empty check skips the comparison.
                    tmpActions.Clear();
                }
            }

            // Flushes the last run. An empty Action list records nothing and writes a run count of
            // 0.
            if (tmpActions.Count != 0)
            {
                equalActions.Add(Tuple.Create(tmpActions[tmpActions.Count - 1], (ushort)tmpActions.Count));
            }

            // After the index come the run count and then, for each run, a 32-bit value and a
            // 16-bit count, matching the ReadInt32 and ReadUInt16 pair on the reading side.
            size += writer.WriteValue32(equalActions.Count);
            foreach (var equalAction in equalActions)
            {
                size += writer.WriteValue32(equalAction.Item1);
                size += writer.WriteValue16(equalAction.Item2);
            }

            return size;
        }
    }
}
