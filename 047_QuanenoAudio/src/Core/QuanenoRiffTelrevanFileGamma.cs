/*
 * Reads and writes one gamma table chunk. The chunk holds a two-int version, a byte index, a
 * byte-counted list of data bytes and a byte-counted list of (X, Y) byte points. All counts are
 * single bytes, so a list read back holds at most 255 entries. The writing constructor sorts the
 * points in place, so Serialize writes them in sorted order.
 */
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using System;
using System.IO;
using System.Linq;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Core
{
    internal class QuanenoRiffTelrevanFileGamma : IRiffFormatSerializable
    {
        internal Byte Index { get; set; }
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno telrevan gamma format.");
        /// <summary>
        /// With version 0.0, the major check accepts only files whose stored major is 0.
        /// </summary>
        internal readonly Version Version = new Version(0, 0, 0, 0);

        internal Telrevan.Gamma Gamma { get; set; } = new Telrevan.Gamma();

        internal QuanenoRiffTelrevanFileGamma(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                var lastPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                var version = new Version(reader.ReadInt32(), reader.ReadInt32());
                if (version.Major > this.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FileFormatNewer);
                }
                else if (version.Major < this.Version.Major)
                {
                    throw new FaultException<FileFormatErrorCode>(FileFormatErrorCode.FileFormatOlder);
                }

                this.Index = reader.ReadByte();
                var length = reader.ReadByte();
                // Entries are added under keys 0 to length-1, the same keys Serialize later
                // indexes by.
                this.Gamma.Datas.Clear();
                // The byte counter can reach 255, so a length of 255 still ends after 255 reads.
                for (var i = (Byte)0; i < length; i++)
                {
                    this.Gamma.Datas.Add(i, reader.ReadByte());
                }

                length = reader.ReadByte();
                this.Gamma.Points.Clear();
                for (var i = (Byte)0; i < length; i++)
                {
                    // C# evaluates arguments left to right, so the first byte read is X and the
                    // second is Y.
                    this.Gamma.Points.Add(new Telrevan.GammaPoint(reader.ReadByte(), reader.ReadByte()));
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
                new[] { this.Gamma }.Any(obj => obj == null).ThrowIfTrue(this.ErrorMessageException);
            }
        }

        internal QuanenoRiffTelrevanFileGamma(Byte index, Telrevan.Gamma gamma)
        {
            this.Index = index;
            this.Gamma = gamma;
            // Sorts the caller's point list in place, so the caller sees the new order.
            this.Gamma.Points.Sort();
        }

        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;
            size += writer.WriteValue32(this.Version.Major);
            size += writer.WriteValue32(this.Version.Minor);
            size += writer.WriteValue8(this.Index);
            // The count is cast to byte and the loop bound uses the same cast. With 300 entries,
            // 44 is written and exactly 44 entries follow, so the chunk stays self-consistent.
            size += writer.WriteValue8((byte)this.Gamma.Datas.Count);
            for (var i = (Byte)0; i < (Byte)this.Gamma.Datas.Count; i++)
            {
                // Looks entries up by key 0, 1, 2 and so on, which needs those keys to be present.
                size += writer.WriteValue8(this.Gamma.Datas[i]);
            }

            size += writer.WriteValue8((Byte)this.Gamma.Points.Count);
            for (var i = (Byte)0; i < (Byte)this.Gamma.Points.Count; i++)
            {
                // Coordinates above 255 keep only their low eight bits when cast.
                size += writer.WriteValue8((Byte)this.Gamma.Points[i].X);
                size += writer.WriteValue8((Byte)this.Gamma.Points[i].Y);
            }

            return size;
        }
    }
}
