/*
 * Appends an encrypted reader-limit chunk carrying LimitVersion to the end of a bin file and
 * writes the result to the output path. Execute reads the input into memory and writes those bytes
 * unchanged to a temp file through RiffFileWriter. It then appends the new chunk, encrypts its
 * body in place and moves the temp file to the output path. Existing chunks, an earlier limit
 * chunk included, are neither looked up nor removed.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class AppendReaderLimitInformationAction : IBinFileAction<bool>
    {
        #region Protected/Internal Property
        protected string BinFilePath { get; }
        protected string OutBinFilePath { get; }
        protected ulong LimitVersion { get; }
        #endregion

        #region Constructor
        internal AppendReaderLimitInformationAction(string binFilePath, string outBinFilePath, ulong limitVersion)
        {
            BinFilePath = binFilePath;
            OutBinFilePath = outBinFilePath;
            LimitVersion = limitVersion;
        }
        #endregion

        #region Public method
        public bool Execute()
        {
            BinaryReader binFileReader = null;
            RiffFileWriter writer = null;

            string tempDirectory = string.Empty;
            bool outputWritten = false;

            try
            {
                binFileReader = new BinaryReader(new FileStream(BinFilePath, FileMode.Open, FileAccess.Read));
                byte[] buffer = new byte[binFileReader.BaseStream.Length];

                binFileReader.Read(buffer, 0, (int)binFileReader.BaseStream.Length);
                binFileReader.Close();
                binFileReader = null;

                // LimitVersion is the only value set on the chunk object; the chunk id comes from
                // its GetChunkId.
                QuanenoRiffBinFileReaderLimitInfo limitInfo = new QuanenoRiffBinFileReaderLimitInfo()
                {
                    LimitVersion = LimitVersion,
                };

                binFileReader = new BinaryReader(new MemoryStream(buffer));
                List<byte> bufferList = buffer.ToList();

                tempDirectory = TempFileManager.CreateTempDirectory();

                string tempOutFilePath = TempFileManager.RequestDirectoryTempFilePath(tempDirectory, Util.EnumEx.GetFileTypeExtension(Quaneno.Core.FileType.BIN));
                writer = new RiffFileWriter(tempOutFilePath);

                // The input bytes go first, unchanged, and position records where the new chunk's
                // header starts.
                writer.Write(bufferList.ToArray(), 0, bufferList.Count);
                long position = writer.Position;
                int chunkSize = writer.WriteChunkBy(limitInfo.GetChunkId(), limitInfo);

                // WriteChunkBy returns header plus body size; only the body, CHUNK_HEADER_SIZE
                // bytes after position, is read back, encrypted and written over itself, so the
                // header stays plain.
                byte[] encryptChunkBuffer = new BinaryReader(writer.BaseStream) { BaseStream = { Position = position + RiffFileManager.CHUNK_HEADER_SIZE } }.ReadBytes(chunkSize - RiffFileManager.CHUNK_HEADER_SIZE);

                Cryptor.Encrypt(encryptChunkBuffer);

                writer.Position = position + RiffFileManager.CHUNK_HEADER_SIZE;
                writer.Write(encryptChunkBuffer, 0, encryptChunkBuffer.Length);

                writer.Close();
                writer = null;

                binFileReader.Close();
                binFileReader = null;

                // File.Move does not replace an existing target, so the old output is deleted
                // first; when input and output are the same path this deletes the input, whose
                // bytes buffer already holds.
                if (File.Exists(OutBinFilePath))
                {
                    File.Delete(OutBinFilePath);
                }

                // Set right before the move, so the catch deletes the output only for a failure at
                // the move and not a file this call left alone.
                outputWritten = true;
                File.Move(tempOutFilePath, OutBinFilePath);

                return true;
            }
            catch
            {
                if (outputWritten && File.Exists(OutBinFilePath))
                {
                    File.Delete(OutBinFilePath);
                }

                return false;
            }
            finally
            {
                if (binFileReader != null)
                {
                    binFileReader.Close();
                }

                if (writer != null)
                {
                    writer.Close();
                }

                // Runs on every exit, removing the temp file if the move never happened.
                IOUtils.SafeDeleteDirectory(tempDirectory);
            }
        }
        #endregion
    }
}
