/*
 * Reads and writes the mark list chunk: a two-int version, an int count, then for each mark a uint
 * position and a ushort number. When reading, a mark whose position already appeared earlier in
 * the chunk is dropped, so positions in the loaded collection are unique. Serialize writes every
 * mark in the collection as it stands, without that check.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Util;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Quaneno.Audio.Core
{
    internal class QuanenoRiffTelrevanFileMark : IRiffFormatSerializable
    {
        private readonly System.FormatException ErrorMessageException = new System.FormatException("not a Quaneno telrevan mark format.");
        /// <summary>
        /// Version 0.0, so only files whose stored major is 0 are accepted.
        /// </summary>
        internal readonly Version Version = new Version(0, 0, 0, 0);

        internal QuanenoRiffTelrevanFileMark(BinaryReader reader, RiffChunk infoChunk)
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

                this.Marks.Clear();
                // The count is signed, so a negative stored count reads no marks.
                var length = reader.ReadInt32();
                for (var i = 0; i < length; i++)
                {
                    // Both fields are read before the duplicate test, so a dropped mark still
                    // consumes its six bytes and the next mark starts in the right place.
                    uint markPosition = reader.ReadUInt32();
                    var number = reader.ReadUInt16();
                    // Each candidate is compared against every kept mark, and the first occurrence
                    // wins. For positions 100, 200, 100, two marks are kept, with the first number
                    // for position 100.
                    if (this.Marks.All(mark => mark.Position != markPosition))
                    {
                        this.Marks.Add(new Mark(markPosition, number));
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
                new[] { this.Marks }.Any(obj => obj == null).ThrowIfTrue(this.ErrorMessageException);
            }
        }

        /// <summary>
        /// Stores the caller's collection itself, so later changes to it affect what Serialize
        /// writes.
        /// </summary>
        internal QuanenoRiffTelrevanFileMark(ObservableCollection<Mark> marks)
        {
            this.Marks = marks;
        }

        internal ObservableCollection<Mark> Marks { get; set; } = new ObservableCollection<Mark>();

        public long Serialize(RiffFileWriter writer)
        {
            long size = 0;
            size = size + writer.WriteValue32(this.Version.Major);
            size = size + writer.WriteValue32(this.Version.Minor);
            // If the collection holds duplicate positions, they are all written and then dropped
            // again on the next read.
            size = size + writer.WriteValue32(this.Marks.Count);
            foreach (var mark in this.Marks)
            {
                size = size + writer.WriteValue32(mark.Position);
                size = size + writer.WriteValue16(mark.Number);
            }

            return size;
        }
    }
}
