/*
 * Wraps a string as a serializable RIFF payload. Serialize writes the text through the writer, and
 * the reading constructor decodes the whole chunk body as UTF-8.
 */
using System.IO;
using System.Text;

namespace Quaneno.Core
{
    public class QuanenoRiffFileText : IRiffFormatSerializable
    {
        public QuanenoRiffFileText(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Leaves the reader just past the chunk body, so a caller that needs its earlier position
        /// must restore it.
        /// </summary>
        public QuanenoRiffFileText(BinaryReader reader, RiffChunk chunk)
        {
            reader.BaseStream.Position = chunk.StreamPosition;
            Text = Encoding.UTF8.GetString(reader.ReadBytes(chunk.Length));
            chunk.EndChunk = true;
        }

        public string Text { get; private set; }

        #region IRiffFormatSerializable Members

        public long Serialize(RiffFileWriter writer)
        {
            return writer.WriteText(Text);
        }

        #endregion

        public override string ToString()
        {
            return Text;
        }
    }
}
