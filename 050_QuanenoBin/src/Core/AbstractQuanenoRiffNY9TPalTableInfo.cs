/*
 * Holds one pal table chunk and moves it between a RIFF chunk and objects: a version number, the
 * table bytes and any trailing bytes. Subclasses only choose the chunk id and the raw data type.
 * The shared reading constructor fills the fields from the chunk, and Serialize writes them back
 * in the same order: version, table length, table, then the extra bytes.
 */
using System;
using System.IO;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal abstract class AbstractQuanenoRiffNY9TPalTableInfo : ExternalRiffFormatSerializable
    {
        internal abstract RawDataType RawDataType { get; }
        public int NY9TPalTableVer { get; internal set; }
        public byte[] Table { get; internal set; } = new byte[0];
        internal byte[] ExtraData { get; set; } = new byte[0];

        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno ny9t pal table format.");

        protected AbstractQuanenoRiffNY9TPalTableInfo(byte[] table)
        {
            this.Table = table;
        }

        protected AbstractQuanenoRiffNY9TPalTableInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                var current = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                NY9TPalTableVer = reader.ReadInt32();
                var length = reader.ReadInt32();
                Table = reader.ReadBytes(length);

                // Bytes left in the chunk after the table go into ExtraData, so a later save
                // writes them back. For example, a chunk at 100 with length 30 and a 16-byte table
                // is read up to 124, which leaves 6 extra bytes.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                {
                    ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                }
                infoChunk.EndChunk = true;

                reader.BaseStream.Position = current;
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { NY9TPalTableVer, Table }
                    .Any((obj) => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        public override long Serialize(RiffFileWriter writer)
        {
            long length = 0;

            length += writer.WriteValue32(NY9TPalTableVer);

            length += writer.WriteValue32(Table.Length);
            length += writer.Write(Table, 0, Table.Length);
            length += writer.Write(ExtraData, 0, ExtraData.Length);

            return length;
        }
    }
}
