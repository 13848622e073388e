/*
 * Chooses between the current md2 reader and the legacy one by peeking at the RIFF format id, and
 * writes md2 files from a set of file data. Both Read overloads copy the first 15 bytes into a
 * MemoryStream, patch its size field and parse the header. A "MIVIRIA" id opens Md2FileReader; any
 * other id, or any failure, falls back to Md2PastFileReader, and a second failure becomes a
 * FormatException. In each overload the finally block closes the memory stream and whichever
 * reader is being returned.
 */
namespace Quaneno.QFile
{
    using Quaneno.Core;
    using Quaneno.Util;

    using System;
    using System.Collections.Generic;
    using System.IO;

    public static class Md2FileManager
    {
        public static IMd2FileReader Read(string filePath)
        {
            Md2FileReader newReader = null;
            Md2PastFileReader oldReader = null;
            MemoryStream ms = null;
            try
            {
                using (Stream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // The first 15 bytes are the RIFF header: tag, size and format id, which is
                    // seven characters long in the new format.
                    var headerRead = new byte[15];
                    fs.Read(headerRead, 0, headerRead.Length);
                    ms = new MemoryStream(headerRead);
                    // Bytes 4 to 7, the RIFF size field, are overwritten with the Int32 8 in
                    // little-endian order before ReadHeader parses the copy, so the real size
                    // stored in the file is not used.
                    var bw = new BinaryWriter(ms) { BaseStream = { Position = 4 } };
                    bw.Write(8);
                }

                ms.Position = 0;
                var headerChunk = RiffFileManager.ReadHeader(ms);
                // Only the "MIVIRIA" format id selects the new reader; anything else, or any parse
                // error, falls through to the legacy reader.
                if (headerChunk.FormatId == "MIVIRIA")
                {
                    newReader = new Md2FileReader(filePath);
                    return newReader;
                }
                throw new FormatException("this old format");
            }
            catch
            {
                try
                {
                    oldReader = new Md2PastFileReader(filePath);
                    return oldReader;
                }
                catch
                {
                    throw new FormatException("not a md2 file format.");
                }
            }
            finally
            {
                if (ms != null)
                {
                    ms.Close();
                }
                // The reader handed back to the caller has already had Close called on it here.
                if (newReader != null)
                {
                    newReader.Close();
                }
                if (oldReader != null)
                {
                    oldReader.Close();
                }
            }
        }

        public static IMd2FileReader Read(Stream inputStream)
        {
            MemoryStream ms = null;
            Md2FileReader newReader = null;
            Md2PastFileReader oldReader = null;
            try
            {
                // The header is peeked from offset 0 and the caller's position is then restored,
                // so this overload needs a seekable stream. A stream that throws on Position fails
                // before ms exists and ends in the FormatException below.
                var oldPosition = inputStream.Position;
                inputStream.Position = 0;
                var headerRead = new byte[15];
                inputStream.Read(headerRead, 0, headerRead.Length);
                inputStream.Position = oldPosition;
                ms = new MemoryStream(headerRead);
                var bw = new BinaryWriter(ms) { BaseStream = { Position = 4 } };
                bw.Write(8);
                ms.Position = 0;
                var headerChunk = RiffFileManager.ReadHeader(ms);
                if (headerChunk.FormatId == "MIVIRIA")
                {
                    oldPosition = inputStream.Position;
                    inputStream.Position = 0;

                    // The new reader gets a full in-memory copy of the stream, taken from offset
                    // 0, and the caller's position is restored afterwards.
                    var buffer = new byte[inputStream.Length];
                    inputStream.Read(buffer, 0, buffer.Length);
                    inputStream.Position = oldPosition;
                    ms = new MemoryStream(buffer);
                    newReader = new Md2FileReader(ms);
                    return newReader;
                }
                throw new FormatException("this old format");
            }
            catch
            {
                try
                {
                    if (ms == null)
                    {
                        throw new FormatException("not a md2 file format.");
                    }

                    ms.Position = 0;
                    // The legacy reader reads the caller's stream directly, not the memory copy.
                    oldReader = new Md2PastFileReader(inputStream, true);
                    return oldReader;
                }
                catch
                {
                    throw new FormatException("not a md2 file format.");
                }
            }
            finally
            {
                if (ms != null)
                {
                    ms.Close();
                }
                if (newReader != null)
                {
                    newReader.Close();
                }
                if (oldReader != null)
                {
                    oldReader.Close();
                }
            }
        }

        public static bool Write(string filePath, IEnumerable<AbstractFileData> fileInfos)
        {
            try
            {
                // The writer is constructed and closed at once. If either step throws, the partly
                // written file is deleted, any error from that deletion is ignored, and false is
                // returned.
                new Md2FileWriter(new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite), fileInfos).Close();
                return true;
            }
            catch
            {
                try
                {
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                }
                catch
                {
                }
                return false;
            }
        }
    }
}
