/*
 * Writes a library file on top of the RIFF writer base class. Construction only captures the
 * library and its file-type info. The chunks are written in Dispose, which Close calls, in the
 * order license, data, library information, and then the base class finishes the file. Data chunks
 * are encrypted with a key built from the library's version numbers; other chunks use the base
 * encryption.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.IO;


namespace Quaneno.Library.Core
{
    internal class LibraryFileWriter : QuanenoRiffFileWriter
    {
        protected LibraryFile LibraryFile { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="outStream">ファイルストリーム</param>
        /// <param name="libraryFile">ライブラリ構造体</param>
        internal LibraryFileWriter(Stream outStream, LibraryFile libraryFile) : base(outStream, libraryFile.QuanenoInfo)
        {
            LibraryFile = libraryFile;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="libraryFile">ライブラリ構造体</param>
        internal LibraryFileWriter(string path, LibraryFile libraryFile) : this(new FileStream(Path.ChangeExtension(path, FileType.EV_OTP_LIB_FILE.GetFileTypeExtension()), FileMode.Create), libraryFile)
        {
        }

        /// <summary>
        /// データチャンクを出力します
        /// </summary>
        /// <param name="bytes">データ</param>
        private void WriteDataChunk(QuanenoRiffBytes bytes)
        {
            // Data is always written under the encrypted data chunk id, whatever chunk id the
            // library was read from.
            WriteChunkBy(BinFileChunkId.EvData_Encrypt.GetDescription(), bytes);
        }

        /// <summary>
        /// ライブラリ情報チャンクを出力します
        /// </summary>
        /// <param name="libraryInfo">ライブラリ情報</param>
        private void WriteLibraryInfoChunk(QuanenoRiffLibraryInfo libraryInfo)
        {
            WriteChunkBy(libraryInfo.ChunkId.GetDescription(), libraryInfo);
        }

        /// <summary>
        /// ライセンスデータチャンクを出力します
        /// </summary>
        /// <param name="info">ライセンス情報構造体</param>
        /// <returns>Hash値</returns>
        private string WriteLicenseChunk(QuanenoRiffBinFileLicenseInfo info)
        {
            // The base writer reports a checksum for the written chunk, which Dispose stores in
            // the library information.
            WriteChunkBy(BinFileChunkId.License_Encrypt.GetDescription(), info, out var checkSum);
            return checkSum;
        }

        protected override void Encrypt(string chunkId, byte[] chunkData)
        {
            // The key uses the major and minor numbers of QuanenoInfo.Version, falling back to
            // ToolVersion when Version compares at or below 0.0, with zeros for the last two
            // parts.
            if (chunkId == Bin.Core.BinFileChunkId.EvData_Encrypt.GetDescription())
                Cryptor.Encrypt(chunkData, new Quaneno.Core.Version((((ProductVersion)LibraryFile.QuanenoInfo.Version).CompareTo(0, 0) <= 0 ? ((ProductVersion)LibraryFile.QuanenoInfo.ToolVersion).MajorNumber : ((ProductVersion)LibraryFile.QuanenoInfo.Version).MajorNumber), (((ProductVersion)LibraryFile.QuanenoInfo.Version).CompareTo(0, 0) <= 0 ? ((ProductVersion)LibraryFile.QuanenoInfo.ToolVersion).MinorNumber : ((ProductVersion)LibraryFile.QuanenoInfo.Version).MinorNumber), 0, 0));
            else
                base.Encrypt(chunkId, chunkData);
        }

        /// <summary>
        /// オブジェクトを解放します
        /// </summary>
        public override void Dispose()
        {
            try
            {
                // HasLicense is recomputed from the actual license set and written onto the
                // caller's LibraryInfo object, so a null or empty set writes no license chunk.
                LibraryFile.LibraryInfo.HasLicense = LibraryFile.Licenses != null && LibraryFile.Licenses.Count > 0;
                if (LibraryFile.LibraryInfo.HasLicense)
                {
                    // Licenses must be written before the information chunk, because the returned
                    // checksum is stored in that chunk and compared by LibraryFileReader.
                    LibraryFile.LibraryInfo.LicenseChecksum = WriteLicenseChunk(new QuanenoRiffBinFileLicenseInfo(LibraryFile.Licenses));
                }
                WriteDataChunk(new QuanenoRiffBytes(LibraryFile.Data));
                WriteLibraryInfoChunk(LibraryFile.LibraryInfo);
            }
            catch (FormatException fe)
            {
                // Every failure surfaces as a FormatException, keeping the message of a
                // FormatException and using a fixed message otherwise; base.Dispose still runs in
                // the finally block.
                throw new FormatException(fe.Message);
            }
            catch
            {
                throw new FormatException("not a Quaneno library file format.");
            }
            finally
            {
                base.Dispose();
            }
        }

        public override void Close()
        {
            // Close triggers the chunk writing done in Dispose.
            Dispose();
        }
    }
}
