/*
 * Reads and writes the per-chip-family config block kept in a RIFF chunk, leaving the
 * family-specific fields to subclasses. Building from a MaskRomId checks that the id's family
 * matches the subclass's ChipFamily, stores the id in MaskPN, then calls the subclass's
 * Initialization to set defaults. The reader constructor does all of that first, then reads the
 * 32-bit version, the subclass payload and any leftover bytes from the chunk. Serialize writes
 * those same three parts in the same order. Subclass reads and writes look at ConfigBlockInfoVer
 * to decide which fields the payload holds.
 */
namespace Quaneno.Configure.Core
{
    using Quaneno.Bin.Core;
    using Quaneno.Bin.Core.Options;
    using Quaneno.Core;
    using Quaneno.Util;
    using System;
    using System.Collections.Generic;
    using System.IO;
    public abstract class QuanenoRiffAbstractConfigBlockInfo : ExternalRiffFormatSerializable
    {
        internal abstract FormatException ErrorMessageException { get; }
        internal abstract ChipFamily ChipFamily { get; }
        protected abstract void Initialization();
        protected abstract void ConfigBlockSerialize(BinaryReader reader);
        protected abstract void ReadFinallyChecking();
        protected internal abstract long ConfigBlockSerialize(RiffFileWriter writer);
        /// <summary>
        /// Sealed, so every family's config block uses the same chunk id.
        /// </summary>
        internal sealed override ChunkId ChunkId => ChunkId.ConfigBlock_Encrypt;
        public int ConfigBlockInfoVer { get; internal set; }
        /// <summary>
        /// The layout must stay version, then subclass payload, then ExtraData, the order
        /// AbstractConfigBlockSerialize reads. The result is the sum of the byte counts the writer
        /// reports.
        /// </summary>
        public sealed override long Serialize(RiffFileWriter writer)
        {
            long length = 0;
            length += writer.WriteValue32(this.ConfigBlockInfoVer);
            length += this.ConfigBlockSerialize(writer);
            length += writer.Write(this.ExtraData, 0, this.ExtraData.Length);
            return length;
        }
        internal MaskRomId MaskPN { get; private set; }
        /// <summary>
        /// Holds whatever bytes remain in the chunk after the subclass payload, so data this code
        /// does not parse is written back unchanged; the empty default lets Serialize write it
        /// without a null check.
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];
        protected QuanenoRiffAbstractConfigBlockInfo(MaskRomId id) => this.AbstractInitialization(id);
        /// <summary>
        /// Initialization runs inside the base constructor, so subclass property initializers have
        /// already run but subclass constructor bodies have not.
        /// </summary>
        private void AbstractInitialization(MaskRomId id)
        {
            // The family check comes before MaskPN and the defaults are set, so a mismatched id
            // throws ArgumentOutOfRangeException with nothing initialized.
            if (MaskRomManager.GetBody(id).Family != this.ChipFamily)
            {
                throw new ArgumentOutOfRangeException(nameof(id), $"support chip family {this.ChipFamily}");
            }
            this.MaskPN = id;
            this.Initialization();
        }
        /// <summary>
        /// Chains to the id constructor first, so any field the stored version does not include
        /// keeps its Initialization default; the version read then overwrites the default version.
        /// </summary>
        protected QuanenoRiffAbstractConfigBlockInfo(BinaryReader reader, RiffChunk infoChunk, MaskRomId maskRomId) : this(maskRomId) => AbstractConfigBlockSerialize(reader, infoChunk);
        private void AbstractConfigBlockSerialize(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // The caller's stream position is saved here and restored only after a successful
                // read.
                var streamPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                this.ConfigBlockInfoVer = reader.ReadInt32();
                this.ConfigBlockSerialize(reader);
                // Example: a chunk at position 100 with length 20 leaves the stream at 107 after
                // the 4-byte version and a 3-byte payload, so the remaining 13 bytes become
                // ExtraData. If the payload reaches or passes the chunk end, nothing is taken.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = streamPosition;
            }
            catch
            {
                // Any exception from the read is replaced by the subclass's FormatException, so
                // the original cause is not passed on.
                throw this.ErrorMessageException;
            }
            finally
            {
                // Runs whether the read succeeded or failed; if it throws, its exception replaces
                // the one from the catch.
                this.ReadFinallyChecking();
            }
        }
        /// <summary>
        /// The base returns null.
        /// </summary>
        public virtual IConfigData GenerateConfigBlockConvertConfigure
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Maps PinType to byte codes 0 to 23 and back. Values missing from the table fall back to
        /// PA0 in both directions, so byte 5 reads as PB1 and byte 30 reads as PA0.
        /// </summary>
        protected internal static class PinTypeConverter
        {
            private static PinType DEFAULT_VALUE { get; } = PinType.PA0;
            internal static byte Convert(PinType value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            internal static PinType Convert(byte value)
            {
                if (COLLECTION.ContainsValue(value))
                {
                    // Reverse lookup is a linear scan. Each code appears once in the table, so the
                    // first match is the only one.
                    foreach (var item in COLLECTION)
                    {
                        if (item.Value == value)
                        {
                            return item.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }
            private static readonly Dictionary<PinType, byte> COLLECTION = new Dictionary<PinType, byte>() {
                { PinType.PA0, 0 },
                { PinType.PA1, 1 },
                { PinType.PA2, 2 },
                { PinType.PA3, 3 },
                { PinType.PB0, 4 },
                { PinType.PB1, 5 },
                { PinType.PB2, 6 },
                { PinType.PB3, 7 },
                { PinType.PC0, 8 },
                { PinType.PC1, 9 },
                { PinType.PC2, 10 },
                { PinType.PC3, 11 },
                { PinType.PD0, 12 },
                { PinType.PD1, 13 },
                { PinType.PD2, 14 },
                { PinType.PD3, 15 },
                { PinType.PE0, 16 },
                { PinType.PE1, 17 },
                { PinType.PE2, 18 },
                { PinType.PE3, 19 },
                { PinType.PF0, 20 },
                { PinType.PF1, 21 },
                { PinType.PF2, 22 },
                { PinType.PF3, 23 }
            };
        }
    }
}
