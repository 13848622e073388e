/*
 * Represents the library information chunk and converts it to and from its binary layout. The
 * reading constructor seeks to the chunk, reads the fields in a fixed order and restores the
 * stream position. Serialize writes the same order for LibraryFileWriter. The limit version may
 * sit either right after the format version or after the description, and both sides choose its
 * place by the same rule.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using System;
using System.IO;
using System.Linq;

namespace Quaneno.Library.Core
{
    /// <summary>
    /// ライブラリ情報構造体
    /// </summary>
    public class QuanenoRiffLibraryInfo : IRiffFormatSerializable
    {
        /// <summary>
        /// A new exception is created on each access, so every throw gets its own instance.
        /// </summary>
        internal FormatException ErrorMessageException { get { return new FormatException("not a library information format."); } }

        internal ChunkId ChunkId { get { return ChunkId.LibraryInfo_Encrypt; } }
        public string Checksum { get; internal set; }        // データ部整合性チェック
        public bool HasLicense { get; internal set; }        // ｗライセンス有無
        public string CompanyName { get; set; }     // 作成企業名
        public string LibraryName { get; set; }     // ライブラリ名
        public string Version { get; set; }         // バージョン
        public string Description { get; set; }     // ライブラリ説明
        public ulong LimitVersion { get; set; }     // リミットバージョン
        public string BodyName { get; set; }     // 本体クラス名
        /// <summary>
        /// Defaults to 2, so Serialize writes the format version whose reader expects BodyName.
        /// </summary>
        public int LibraryInfoVer { get; internal set; } = 2;       // ライブラリ情報のバージョン
        /// <summary>
        /// "FFFFFF" stands for no license checksum; LibraryFileReader requires loaded licenses
        /// whenever the value differs from it.
        /// </summary>
        internal string LicenseChecksum { get; set; } = string.Format("{0:X6}", 0xffffff);    // ライセンスデータ整合性チェック
        /// <summary>
        /// Holds any bytes left in the chunk after the known fields, and Serialize writes them back
        /// unchanged at the end.
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];      // ユーザー任意データ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="checksum">サムハッシュ</param>
        public QuanenoRiffLibraryInfo(string checksum)
        {
            Checksum = checksum;
        }

        /// <summary>
        /// コンストラクタ（チャンクからの変換）
        /// </summary>
        /// <param name="reader">RIFF形式ファイルバイナリリーダー</param>
        /// <param name="infoChunk">ライブラリ情報チャンク</param>
        internal QuanenoRiffLibraryInfo(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                // The caller's stream position is saved and restored at the end, so the reader's
                // own chunk walk is not disturbed.
                var currentPostion = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                // A format version of zero has no limit version field at all.
                LibraryInfoVer = reader.ReadInt32();
                if (LibraryInfoVer > 0)
                {
                    var p = reader.BaseStream.Position;
                    // A nonzero limit is stored here; when the limit is zero, these bytes already
                    // belong to the checksum string.
                    LimitVersion = reader.ReadUInt64();
                    // If the low 32 bits equal 6 and any of bits 32 to 39 is set, the bytes are
                    // taken as the checksum string. The limit is then cleared and the position
                    // rewound so that the string is read normally.
                    if ((LimitVersion & 0xffffffff) == 6 && (LimitVersion >> 8 & 0xffffffff) > 0)
                    {
                        LimitVersion = 0;
                        reader.BaseStream.Position = p;
                    }
                }

                Checksum = BinFiles.ReadString(reader);
                HasLicense = reader.ReadByte() != 0;
                LicenseChecksum = BinFiles.ReadString(reader);
                LibraryName = BinFiles.ReadString(reader);
                Version = BinFiles.ReadString(reader);
                CompanyName = BinFiles.ReadString(reader);
                Description = BinFiles.ReadString(reader);
                // When no leading limit was found, the 64-bit value written after the description
                // is read instead.
                if (LibraryInfoVer > 0 && LimitVersion == 0)
                    LimitVersion = reader.ReadUInt64();
                // BodyName is present only from format version 2 on.
                if (LibraryInfoVer > 1)
                    BodyName = BinFiles.ReadString(reader);
                // Remaining bytes up to the chunk end are kept as ExtraData so that they survive a
                // rewrite.
                if (reader.BaseStream.Position < infoChunk.StreamPosition + infoChunk.Length)
                    ExtraData = reader.ReadBytes((int)(infoChunk.StreamPosition + infoChunk.Length - reader.BaseStream.Position));
                // EndChunk marks the chunk as consumed; LibraryFileReader skips ReadChunk for
                // chunks marked this way.
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = currentPostion;
            }
            catch
            {
                // Any read error, including reading past the end of the stream, becomes the format
                // exception.
                throw ErrorMessageException;
            }
            finally
            {
                // Even after a read that did not throw, a missing string field rejects the chunk.
                if (new object[] { LibraryInfoVer, Checksum, HasLicense, LicenseChecksum, LibraryName, Version, CompanyName, Description }.Any(obj => obj == null))
                    throw ErrorMessageException;
            }
        }

        /// <summary>
        /// ライブラリ情報構造体ファイルに変換
        /// </summary>
        /// <param name="writer">RIFF形式ファイルライター</param>
        /// <returns>ライブラリ情報構造体ファイルに変換したデータのバイト数</returns>
        public long Serialize(RiffFileWriter writer)
        {
            long totalLength = 0;

            totalLength += writer.WriteValue32(LibraryInfoVer);
            // Only a nonzero limit is written here; a zero limit is written after the description,
            // where the reader looks for it when none was found at this position.
            if (LimitVersion > 0)
                // 後から付けられたデータのためバージョンアップ時に書き込み
                totalLength += writer.WriteValue64(LimitVersion);
            totalLength += writer.WriteString(Checksum);
            totalLength += writer.WriteValue8(HasLicense);
            totalLength += writer.WriteString(LicenseChecksum);
            // Null or empty strings are written as empty strings so the reader always finds every
            // field.
            totalLength += writer.WriteString(string.IsNullOrEmpty(LibraryName) ? string.Empty : LibraryName);
            totalLength += writer.WriteString(string.IsNullOrEmpty(Version) ? string.Empty : Version);
            totalLength += writer.WriteString(string.IsNullOrEmpty(CompanyName) ? string.Empty : CompanyName);
            totalLength += writer.WriteString(string.IsNullOrEmpty(Description) ? string.Empty : Description);
            // その他データ
            if (LimitVersion == 0)
                totalLength += writer.WriteValue64(LimitVersion);
            // BodyName and ExtraData are always written; the reader reads BodyName only when
            // LibraryInfoVer is above 1.
            totalLength += writer.WriteString(string.IsNullOrEmpty(BodyName) ? string.Empty : BodyName);
            totalLength += writer.Write(ExtraData, 0, ExtraData.Length);

            // The returned length is the sum of the byte counts reported by each write call.
            return totalLength;
        }
    }
}
