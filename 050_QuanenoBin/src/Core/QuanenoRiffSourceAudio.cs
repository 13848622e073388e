/*
 * Embeds source audio files in the RIFF output and extracts them again. QuanenoRiffSourceAudio
 * stores one file as its name (string), a 32-bit length and the raw bytes. It can load those bytes
 * from disk through Path, take them directly, read them from a chunk, or read them and also write
 * them out under a directory. QuanenoRiffSourceAudios writes each path as its own soua list chunk;
 * when reading, it extracts every soua chunk into the output directory and collects the resulting
 * paths.
 */
using Quaneno.Bin.Utils;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffSourceAudio : IRiffFormatSerializable
    {
        /// <summary>
        /// Write-only: loads the whole file into Bytes and keeps only the file name, without its
        /// directory, in Filename. Any failure, including the missing-file check, ends in the same
        /// FormatException naming the path.
        /// </summary>
        public string Path
        {
            set
            {
                try
                {
                    if (!File.Exists(value))
                    {
                        throw new FormatException($"\"{value}\" can not be opened. Please confirm that the file is closed.");
                    }

                    Filename = System.IO.Path.GetFileName(value);

                    using (var reader = new BinaryReader(new FileStream(value, FileMode.Open, FileAccess.Read)))
                    {
                        Bytes = new byte[reader.BaseStream.Length];
                        // The length is cast to int, and the whole file is read in one call into a
                        // buffer of exactly that size.
                        reader.BaseStream.Read(Bytes, 0, (int)reader.BaseStream.Length);
                    }

                    FileSize = Bytes.Length;
                }
                catch
                {
                    throw new FormatException($"\"{value}\" can not be opened. Please confirm that the file is closed.");
                }
            }
        }

        private readonly FormatException ErrorMessageException = new FormatException("not a source audio format.");

        /// <summary>
        /// Holds the length read from the stream or taken from the loaded file; Serialize uses
        /// Bytes.Length instead.
        /// </summary>
        private int FileSize { get; set; }

        public string Filename { get; internal set; } = string.Empty;

        public byte[] Bytes { get; internal set; } = new byte[0];

        internal QuanenoRiffSourceAudio(string filename, byte[] bytes)
        {
            Filename = filename;
            Bytes = bytes;
        }

        /// <summary>
        /// Reads the file at path immediately, so a missing or unreadable file throws from here.
        /// </summary>
        public QuanenoRiffSourceAudio(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Reads one embedded file from the chunk and writes its bytes to a file named by the
        /// stored Filename inside outPath.
        /// </summary>
        internal QuanenoRiffSourceAudio(BinaryReader reader, RiffChunk infoChunk, string outPath)
        {
            try
            {
                // Appending a backslash makes GetDirectoryName return outPath itself: for C:\out
                // it yields C:\out rather than C:\.
                var directory = System.IO.Path.GetDirectoryName(outPath + "\\");
                if (string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    throw ErrorMessageException;
                }

                var oldPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                Filename = BinFiles.ReadString(reader);
                FileSize = reader.ReadInt32();
                // FileSize comes from the stream; a value of zero is rejected after reading by the
                // check in finally.
                Bytes = reader.ReadBytes(FileSize);

                // GetOutputFilePath checks the target path before anything is created.
                // FileMode.Create overwrites any existing file there.
                using (var audioWriter = new BinaryWriter(new FileStream(GetOutputFilePath(directory, Filename), FileMode.Create)))
                {
                    audioWriter.Write(Bytes);
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = oldPosition;
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { Filename, Bytes }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }

                if (FileSize == 0)
                {
                    throw ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// Resolves filename against the directory and accepts it only if the result lies strictly
        /// inside it. With directory C:\out, a.wav gives C:\out\a.wav and passes. By contrast,
        /// ..\a.wav resolves to C:\a.wav, and a rooted name replaces the base in Path.Combine, so
        /// both fail the prefix test.
        /// </summary>
        private string GetOutputFilePath(string directory, string filename)
        {
            var baseFull = System.IO.Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
            // The trailing separator stops a sibling path such as C:\out2\a.wav from passing a
            // prefix test against C:\out.
            var prefix = baseFull.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())
                ? baseFull
                : baseFull + System.IO.Path.DirectorySeparatorChar;
            var target = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseFull, filename));

            // The length test rejects a name that resolves to the directory itself with a trailing
            // separator, for example sub\..\ giving C:\out\.
            if (!target.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || target.Length == prefix.Length)
            {
                throw ErrorMessageException;
            }

            return target;
        }

        /// <summary>
        /// Reads the name and bytes the same way as the extracting constructor but writes nothing
        /// to disk.
        /// </summary>
        internal QuanenoRiffSourceAudio(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                var oldPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                Filename = BinFiles.ReadString(reader);
                FileSize = reader.ReadInt32();
                Bytes = reader.ReadBytes(FileSize);

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = oldPosition;
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { Filename, Bytes }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }

                if (FileSize == 0)
                {
                    throw ErrorMessageException;
                }
            }
        }

        /// <summary>
        /// The length is written from Bytes.Length, so the stored count always matches the bytes
        /// that follow.
        /// </summary>
        public long Serialize(RiffFileWriter writer)
        {
            var size = (long)writer.WriteString(Filename);
            size += writer.WriteValue32(Bytes.Length);
            size += writer.Write(Bytes, 0, Bytes.Length);

            return size;
        }
    }

    internal class QuanenoRiffSourceAudios : IRiffFormatSerializable
    {
        private readonly FormatException ErrorMessageException = new FormatException("not a source audios file format.");

        /// <summary>
        /// When reading, it is filled with directory-plus-filename paths. When writing, each entry
        /// is opened from disk.
        /// </summary>
        public List<string> Paths { get; internal set; } = new List<string>();

        public QuanenoRiffSourceAudios(List<string> paths)
        {
            Paths = paths;
        }

        /// <summary>
        /// Looks up the child chunks with id soua. If there are none, Paths stays empty and nothing
        /// is written to disk.
        /// </summary>
        internal QuanenoRiffSourceAudios(BinaryReader reader, RiffChunk infoChunk, string outPath)
        {
            try
            {
                var directory = System.IO.Path.GetDirectoryName(outPath + "\\");
                if (string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    throw ErrorMessageException;
                }

                var oldPosition = reader.BaseStream.Position;

                reader.BaseStream.Position = infoChunk.StreamPosition;

                List<RiffChunk> audioChunks;
                infoChunk.Chunks.TryGetChunks("soua", out audioChunks);

                if (audioChunks != null)
                {
                    foreach (var audioChunk in audioChunks)
                    {
                        // Each entry seeks to its own chunk and restores the position afterwards.
                        // The order of chunks in the list therefore decides the order of Paths.
                        var audio = new QuanenoRiffSourceAudio(reader, audioChunk, outPath);
                        Paths.Add(System.IO.Path.Combine(directory, audio.Filename));
                    }
                }

                infoChunk.EndChunk = true;

                reader.BaseStream.Position = oldPosition;
            }
            catch
            {
                throw ErrorMessageException;
            }
            finally
            {
                if (new object[] { Paths }.Any(obj => obj == null))
                {
                    throw ErrorMessageException;
                }
            }
        }

        public long Serialize(RiffFileWriter writer)
        {
            // Each path is loaded at this moment through the Path setter, so a file removed since
            // the list was built makes writing fail. Each audio goes into its own soua list chunk,
            // which the reader constructor looks up by that id.
            var size = Paths.Sum(path => writer.WriteListChunkBy("soua", new QuanenoRiffSourceAudio(path)));

            return size;
        }
    }
}
