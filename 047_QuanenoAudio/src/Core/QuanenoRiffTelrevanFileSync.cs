/*
 * Reads and writes one sync chunk. The chunk holds a two-int version, a byte index, an invert-flag
 * byte, an int rate and an int-counted list of turning points, each stored as a level byte then a
 * sample int. When the stored minor version is above 0, the chunk continues with RGB colour bytes
 * and a length-prefixed UTF-8 group name. Serialize always writes version 0.1 with the colour and
 * group, so its output always carries the extended fields the reader checks for.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Core
{
    internal class QuanenoRiffTelrevanFileSync : IRiffFormatSerializable
    {
        internal Byte Index { get; set; }
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno telrevan sync format.");
        /// <summary>
        /// Minor 1 marks the layout that adds colour and group. Files written with minor 0 end
        /// after the turning points.
        /// </summary>
        internal readonly Version Version = new Version(0, 1, 0, 0);

        internal Telrevan.TelrevanSync Sync { get; set; } = new Telrevan.TelrevanSync();

        internal QuanenoRiffTelrevanFileSync(BinaryReader reader, RiffChunk infoChunk)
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
                // Any non-zero byte reads as true.
                this.Sync.InvertFlag = reader.ReadByte() == 0 ? false : true;
                this.Sync.Rate = reader.ReadInt32();
                var length = reader.ReadInt32();
                this.Sync.DataTurningPoints.Clear();
                for (var i = 0; i < length; i++)
                {
                    var level = reader.ReadByte();
                    // On disk each point is level first, then sample, which is the reverse of the
                    // TelrevanNode argument order.
                    var sample = reader.ReadInt32();
                    this.Sync.DataTurningPoints.Add(new TelrevanNode(sample, level));
                }

                // For a minor-0 file, Color and Group keep whatever TelrevanSync starts with.
                if (version.Minor > 0)
                {
                    // Arguments are evaluated left to right, so the bytes are red, green, blue in
                    // the order Serialize writes them. The three-argument FromArgb sets alpha to
                    // 255.
                    this.Sync.Color = Color.FromArgb(reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
                    var groupLength = reader.ReadInt32();
                    // A negative length makes ReadBytes throw, which surfaces as
                    // ErrorMessageException.
                    this.Sync.Group = Encoding.UTF8.GetString(reader.ReadBytes(groupLength));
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
                new[] { this.Sync }.Any(obj => obj == null).ThrowIfTrue(this.ErrorMessageException);
            }
        }

        internal QuanenoRiffTelrevanFileSync(Byte index, Telrevan.TelrevanSync sync)
        {
            this.Index = index;
            this.Sync = sync;
        }

        public long Serialize(RiffFileWriter writer)
        {
            // The sum is kept in an int and widened to long on return.
            var size = 0;
            size += writer.WriteValue32(this.Version.Major);
            size += writer.WriteValue32(this.Version.Minor);
            size += writer.WriteValue8(this.Index);
            size += writer.WriteValue8(this.Sync.InvertFlag);
            size += writer.WriteValue32(this.Sync.Rate);
            size += writer.WriteValue32(this.Sync.DataTurningPoints.Count);
            foreach (var point in this.Sync.DataTurningPoints)
            {
                // The level is cast to byte, keeping only its low eight bits, and is written
                // before the sample to match the read order.
                size += writer.WriteValue8((Byte)point.Level);
                size += writer.WriteValue32(point.Sample);
            }

            size += writer.WriteValue8(this.Sync.Color.R);
            size += writer.WriteValue8(this.Sync.Color.G);
            size += writer.WriteValue8(this.Sync.Color.B);
            // The prefix is the UTF-8 byte count, not the character count. A one-character name
            // such as "é" writes length 2.
            var groupBytes = Encoding.UTF8.GetBytes(this.Sync.Group);
            size += writer.WriteValue32(groupBytes.Length);
            size += writer.Write(groupBytes, 0, groupBytes.Length);

            return size;
        }
    }
}
