/*
 * Parses a library file on top of the RIFF reader base class and validates it before exposing it
 * as LibraryFile. Init walks the known chunk ids and builds the library information, data and
 * license set. It then rejects the file when data or information is missing, when checksums
 * disagree, or when the file needs a newer reader. Decrypt uses a version-keyed cipher for data
 * chunks when the file's encryption version exceeds 1. Format problems surface as FormatException
 * and a too-new file as a FaultException with FILE_NEW, which LibraryFileManager maps to error
 * codes.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Quaneno.Library.Core
{
    internal class LibraryFileReader : QuanenoRiffFileReader
    {
        internal LibraryFile LibraryFile { get; private set; }

        /// <summary>
        /// Compared against the library's LimitVersion at the end of Init; a file whose limit
        /// exceeds 1 is refused as FILE_NEW.
        /// </summary>
        internal ulong ReaderDefaultVersion { get { return 1; } }

        /// <summary>
        /// データ部Chunk ID列挙体
        /// </summary>
        private enum ChunkId
        {
            /// <summary>
            /// The Description strings are the chunk identifiers looked up in the file.
            /// Enum.GetValues yields these members in declaration order, so when a plain and an
            /// encrypted variant both exist, the encrypted one is read later and wins.
            /// </summary>
            [Description(" lib")]
            LibraryInfo,    // ライブラリ情報
            [Description("xlib")]
            LibraryInfo_Encrypt,
            [Description(" dat")]
            Data,           // データ部（コンパイル済みバイナリ）
            [Description("xdat")]
            Data_Encrypt,
            [Description("xlic")]
            License_Encrypt,
        }

        /// <summary>
        /// 非正常ファイル共通例外
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a Quaneno library file format.");

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filePath">RIFF形式バイナリファイルパス</param>
        public LibraryFileReader(string filePath) : base(filePath) { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="stream">ファイルストリーム</param>
        /// <param name="releaseStream">true:ファイルストリームを書き込み後解放する/false:ファイルストリームを解放しない</param>
        public LibraryFileReader(Stream stream, bool releaseStream = true) : base(stream, releaseStream) { }

        /// <summary>
        /// データ部を読み出します
        /// </summary>
        protected override void Init()
        {
            // Data starts as an empty array rather than null, so a file without a data chunk fails
            // the length check below.
            var dataBin = new byte[0];
            QuanenoRiffLibraryInfo libraryInfo = null;
            LicenseInformation licenses = null;
            // Stays empty unless a license chunk is present; the second license check below runs
            // only when it is set.
            string libraryFileChecksum = string.Empty;

            // 各チャンクのデータ
            foreach (ChunkId chunkId in Enum.GetValues(typeof(ChunkId)))
            {
                if (Chunks.TryGetChunk(chunkId.GetDescription(), out var foundChunk))
                {
                    switch (chunkId)
                    {
                        // ライブラリ情報
                        case ChunkId.LibraryInfo:
                        case ChunkId.LibraryInfo_Encrypt:
                            libraryInfo = new QuanenoRiffLibraryInfo(BinaryReader, foundChunk);
                            break;
                        // バイナリデータ
                        case ChunkId.Data:
                        case ChunkId.Data_Encrypt:
                            dataBin = GetChunkData(foundChunk);
                            break;
                        // ライセンスデータ
                        case ChunkId.License_Encrypt:
                            // The license checksum is taken over the chunk bytes as stored in the
                            // file, before ReadChunk, and the reader position is restored
                            // afterwards.
                            var currentPosition = BinaryReader.BaseStream.Position;
                            BinaryReader.BaseStream.Position = foundChunk.StreamPosition;
                            // Example: stored bytes 0x10, 0x20 and 0x30 sum to 0x60, which is
                            // masked to 24 bits and formatted as "000060".
                            libraryFileChecksum = string.Format("{0:X6}", BinaryReader.ReadBytes(foundChunk.Length).Aggregate((ulong)0, (current, data) => current + data) & 0xffffff);
                            BinaryReader.BaseStream.Position = currentPosition;
                            // ReadChunk is skipped for a chunk that is already marked as consumed.
                            if (!foundChunk.EndChunk)
                                ReadChunk(foundChunk);
                            licenses = new QuanenoRiffBinFileLicenseInfo(BinaryReader, foundChunk).BinFileLicenseInfo;
                            break;
                    }
                }
            }

            // The file size is the whole stream length, and only the file name part of FilePath is
            // kept.
            LibraryFile = new LibraryFile(dataBin, libraryInfo, licenses, BinaryReader.BaseStream.Length, !string.IsNullOrEmpty(FilePath) ? Path.GetFileName(FilePath) : string.Empty);

            if (LibraryFile.LibraryInfo == null || LibraryFile.Data == null || LibraryFile.Data.Length == 0)
                throw ErrorMessageException;

            // ライブラリデータ整合性チェック
            var checksum = BitConverter.GetBytes((uint)(dataBin.Aggregate((ulong)0, (current, data) => current + data) & 0xffffffff));
            // The data checksum is the byte sum truncated to 32 bits and passed through
            // Cryptor.Encrypt with no version. Its low 24 bits, formatted as six uppercase hex
            // digits, must equal the checksum stored in the library information.
            Cryptor.Encrypt(checksum, null);
            if (string.Format("{0:X6}", BitConverter.ToUInt32(checksum, 0) & 0xffffff) != LibraryFile.LibraryInfo.Checksum)
                throw ErrorMessageException;

            // ライセンス情報整合性チェック
            if (LibraryFile.LibraryInfo.HasLicense || LibraryFile.LibraryInfo.LicenseChecksum != string.Format("{0:X6}", 0xffffff))
            {
                // A library that claims licenses, or that carries a license checksum other than
                // the default "FFFFFF", must have at least one license loaded.
                if (LibraryFile.Licenses == null || LibraryFile.Licenses.Count <= 0)
                    throw ErrorMessageException;
            }

            if (!string.IsNullOrEmpty(libraryFileChecksum))
            {
                // When a license chunk was found, the information must say it has licenses and its
                // stored license checksum must equal the sum computed over that chunk.
                if (!LibraryFile.LibraryInfo.HasLicense || LibraryFile.LibraryInfo.LicenseChecksum != libraryFileChecksum)  // ライセンス情報整合性チェック
                    throw ErrorMessageException;
            }

            // Thrown as a FaultException rather than a FormatException, so that LibraryFileManager
            // reports FILE_NEW instead of an invalid file.
            if (ReaderDefaultVersion < LibraryFile.LibraryInfo.LimitVersion)
                throw new FaultException<LibraryFileErrorCode>(LibraryFileErrorCode.FILE_NEW);
        }

        protected override void Decrypt(RiffChunk chunk, byte[] buffer)
        {
            // Only data chunks get the version-keyed decryption, keyed by the major and minor
            // numbers of the file's product version with zeros for the other two parts. This
            // mirrors LibraryFileWriter.Encrypt. Every other chunk, and any file with encryption
            // version 1 or lower, uses the base decryption.
            if (new[] { ChunkId.Data, ChunkId.Data_Encrypt }.Any(chunkid => chunk.IdentifierAsString == chunkid.GetDescription()))
            {
                if (Info.EncryptVer > 1)
                    Cryptor.Decrypt(buffer, new Quaneno.Core.Version(((ProductVersion)Info.Version).MajorNumber, ((ProductVersion)Info.Version).MinorNumber, 0, 0));
                else
                    base.Decrypt(chunk, buffer);
            }
            else
                base.Decrypt(chunk, buffer);
        }
    }
}
