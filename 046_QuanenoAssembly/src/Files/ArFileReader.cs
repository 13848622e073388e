/*
 * Parses an ar archive from a path or a stream into an ArFile. After checking the length and the
 * 8-byte magic, it skips the next 60 bytes and then reads members until the stream ends. Each
 * member is a fixed 60-byte text header, then the data bytes the header declares, then an optional
 * newline after odd-sized data. Malformed input raises FormatException.
 */
using System;
using System.IO;
using System.Text;

namespace Quaneno.Assembly.Files
{
    public static class ArFileReader
    {
        public static ArFile Read(string path)
        {
            // The using block closes the file whether Read returns or throws.
            using (FileStream stream = new FileStream(path,
                FileMode.Open, FileAccess.Read))
            {
                return Read(stream);
            }
        }

        public static ArFile Read(Stream stream)
        {
            // 68 is the 8-byte magic plus one 60-byte header, so shorter input is rejected before
            // anything is read.
            if (stream.Length < 68)
            {
                throw new FormatException("not archive file");
            }
            string magic = ReadFixWidthString(stream, 8);
            // Both sides are trimmed because ReadFixWidthString trims what it reads, so the
            // magic's trailing newline never takes part in the comparison.
            if (magic != ArFile.Magic.Trim())
            {
                throw new FormatException("not archive file");
            }
            ArFile arfile = new ArFile();
            // must 0x3c 
            stream.Seek(60, SeekOrigin.Current);

            // Members are read until the stream ends. The odd-size padding byte of the ar format
            // is skipped by ReadSubFile.
            while (stream.Position < stream.Length)
            {
                arfile.SubFiles.Add(ReadSubFile(stream));
            }

            return arfile;
        }

        private static ArSubFile ReadSubFile(Stream stream)
        {
            ArSubFile subfile = new ArSubFile();
            // Header widths are 16 name, 12 time, 6 owner, 6 group, 8 mode, 10 size and 2 end
            // marker, 60 bytes in all.
            string filename = ReadFixWidthString(stream, 16);
            if (filename[filename.Length - 1] == '/')
            {
                filename = filename.Substring(0, filename.Length - 1);
            }

            subfile.FileName = filename;
            subfile.TimeStamp = ReadFixWidthStringInt(stream, 12);
            subfile.OwnerId = ReadFixWidthStringInt(stream, 6);
            subfile.GroupId = ReadFixWidthStringInt(stream, 6);
            subfile.AccessRule = ReadFixWidthStringInt(stream, 8);
            int size = ReadFixWidthStringInt(stream, 10);
            subfile.Size = size;
            stream.Seek(2, SeekOrigin.Current); // skip header end marker

            // This check runs before the buffer is allocated: a declared size of 100 with only 40
            // bytes left throws here.
            if (size < 0 || size > stream.Length - stream.Position)
            {
                throw new FormatException("subfile error");
            }
            byte[] buffer = new byte[size];
            stream.Read(buffer, 0, size);
            subfile.Data = buffer;
            // Archives written before the padding byte was added have none, so only a newline
            // is taken as padding.
            if (size % 2 != 0 && stream.Position < stream.Length && stream.ReadByte() != 0x0a)
            {
                // The byte just read was not padding, so stepping back one byte leaves it as the
                // first byte of the next header.
                stream.Seek(-1, SeekOrigin.Current);
            }

            return subfile;
        }

        private static string ReadFixWidthString(Stream stream, int width)
        {
            byte[] buffer = new byte[width];
            stream.Read(buffer, 0, width);

            // Trimming drops the space padding of the fixed-width fields, so an all-space field
            // comes back as an empty string.
            return Encoding.UTF8.GetString(buffer).Trim();
        }

        /// <summary>
        /// Parses the field as decimal; an empty field reads as 0 and a non-numeric field throws a FormatException.
        /// </summary>
        private static int ReadFixWidthStringInt(Stream stream, int width)
        {
            int val;
            string text = ReadFixWidthString(stream, width);
            if (text.Length == 0)
            {
                return 0;
            }
            if (!int.TryParse(text, out val))
            {
                throw new FormatException("subfile error");
            }
            return val;
        }
    }
}
