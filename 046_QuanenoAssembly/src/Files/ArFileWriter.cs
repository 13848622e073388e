/*
 * Writes an ArFile in Unix ar format: the magic string and an empty member named "/", then each
 * sub-file as a 60-byte text header followed by its raw data. Text fields go through a
 * StreamWriter and the closing bytes and data through a BinaryWriter, and each is flushed before
 * the other writes so the bytes land in order on the shared stream.
 */
using System.IO;

namespace Quaneno.Assembly.Files
{
    public static class ArFileWriter
    {
        public static void Write(this ArFile arFile, string path)
        {
            // FileMode.Create replaces any existing file at path.
            using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                arFile.Write(fs);
            }
        }

        public static void Write(this ArFile arFile, Stream stream)
        {

            GlobalHeader(arFile, stream);
            foreach (ArSubFile subFile in arFile.SubFiles)
            {
                WriteSubFile(subFile, stream);
            }

            stream.Flush();
        }

        static void WriteSubFile(ArSubFile subFile, Stream stream)
        {
            var writer = new StreamWriter(stream);

            var filename = subFile.FileName;
            // Names are cut to 15 characters so that, with the "/" terminator, they fit the
            // 16-column name field.
            if (filename.Length > 15)
            {
                filename = filename.Substring(0, 15);
            }

            filename += "/";

            writer.Write("{0,-16}", filename);
            writer.Write("{0,-12:D}", subFile.TimeStamp);
            writer.Write("{0,-6:D}", subFile.OwnerId);
            writer.Write("{0,-6:D}", subFile.GroupId);
            writer.Write("{0,-8:D}", subFile.AccessRule);
            // The header takes the Size property, not Data.Length, so the two must agree for
            // readers to find the next header.
            writer.Write("{0,-10:D}", subFile.Size);
            writer.Flush();

            var bwriter = new BinaryWriter(stream);
            // 0x60 and 0x0a are the backquote and newline that close every ar member header.
            bwriter.Write((byte)0x60);
            bwriter.Write((byte)0x0a);
            // A newline padding byte follows odd-sized data so the next header starts on an even offset.
            bwriter.Write(subFile.Data);
            if (subFile.Data.Length % 2 != 0)
            {
                bwriter.Write((byte)0x0a);
            }
            bwriter.Flush();
        }
        private static void GlobalHeader(ArFile arFile, Stream stream)
        {
            var writer = new StreamWriter(stream);
            writer.Write("!<arch>\n");
            writer.Write("/{0,15}", "");
            writer.Write("{0,-12:D}", arFile.TimeStamp);
            writer.Write("{0,-6:D}", 0);
            writer.Write("{0,-6:D}", 0);
            writer.Write("{0,-8:D}", 0);
            writer.Write("{0,-10:D}", 0);
            writer.Flush();

            var bwriter = new BinaryWriter(stream);
            bwriter.Write((byte)0x60);
            bwriter.Write((byte)0x0a);
            bwriter.Flush();

        }

    }
}
