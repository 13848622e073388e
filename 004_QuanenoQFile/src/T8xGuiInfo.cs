/*
 * Holds a t8x file's GUI settings, two names and two lists of name/value options, and moves them
 * to and from the " tif" chunk. The reading constructor parses a length-prefixed layout whose tail
 * depends on the file version. Serialize always writes the full layout, in the same field order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Core.Files;

namespace Quaneno.QFile
{
    public class T8xGuiInfo : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a t8x file format.");

        public string BodyName { get; set; } = String.Empty;

        public string DemoCodeName { get; set; } = String.Empty;

        public List<Tuple<string, int>> OptionList { get; } = new List<Tuple<string, int>>();

        public List<Tuple<string, int>> IoOptionList { get; } = new List<Tuple<string, int>>();

        public T8xGuiInfo() { }

        /// <summary>
        /// Layout: an int32 length and that many chars for DemoCodeName, then an int32 count, then
        /// per option an int32 length, chars and an int32 value. Versions other than 1 add a second
        /// option list of the same shape and a length-prefixed BodyName.
        /// </summary>
        internal T8xGuiInfo(BinaryReader reader, RiffChunk chunk, int t8XFileVersion)
        {
            try
            {
                var backupReaderPosition = reader.BaseStream.Position;
                reader.BaseStream.Position = chunk.StreamPosition;
                var strLen = reader.ReadInt32();
                // ReadChars counts characters rather than bytes, decoded through the reader's
                // encoding.
                DemoCodeName = new string(reader.ReadChars(strLen));

                OptionList = new List<Tuple<string, int>>();
                var optionCount = reader.ReadInt32();
                for (int i = 0; i < optionCount; i++)
                {
                    strLen = reader.ReadInt32();
                    var aString = new string(reader.ReadChars(strLen));
                    var value = reader.ReadInt32();
                    OptionList.Add(Tuple.Create(aString, value));
                }
                // Version 1 data ends after the first list, so IoOptionList and BodyName keep
                // their empty defaults.
                if (1 == t8XFileVersion)
                {
                    chunk.EndChunk = true;
                    reader.BaseStream.Position = backupReaderPosition;
                    return;
                }
                IoOptionList = new List<Tuple<string, int>>();
                optionCount = reader.ReadInt32();
                for (int i = 0; i < optionCount; i++)
                {
                    strLen = reader.ReadInt32();
                    var aString = new string(reader.ReadChars(strLen));
                    var value = reader.ReadInt32();
                    IoOptionList.Add(Tuple.Create(aString, value));
                }
                strLen = reader.ReadInt32();
                BodyName = new string(reader.ReadChars(strLen));
                chunk.EndChunk = true;
                reader.BaseStream.Position = backupReaderPosition;
            }
            catch
            {
                // Any read failure, such as a negative length or a truncated chunk, becomes the
                // FormatException, and the reader's position is not restored.
                throw ErrorMessageException;
            }
        }

        /// <summary>
        /// Writes DemoCodeName, the option count and pairs, the I/O option count and pairs, then
        /// BodyName, and returns the sum of what each write reports.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            int size = 0;
            size += writer.WriteString(DemoCodeName);
            size += writer.WriteValue32(OptionList.Count);
            for (int i = 0; i < OptionList.Count; i++)
            {
                var element = OptionList[i];
                size += writer.WriteString(element.Item1);
                size += writer.WriteValue32(element.Item2);
            }
            size += writer.WriteValue32(IoOptionList.Count);
            for (int i = 0; i < IoOptionList.Count; i++)
            {
                var element = IoOptionList[i];
                size += writer.WriteString(element.Item1);
                size += writer.WriteValue32(element.Item2);
            }
            size += writer.WriteString(BodyName);
            return size;
        }
    }
}
