/*
 * Holds one library: its compiled binary, the library information record, optional licenses, and
 * the size and name of the file it was read from. The public constructor builds a library for
 * writing, while LibraryFileReader uses the internal one to add size and path. QuanenoInfo fixes
 * the file type that LibraryFileWriter stamps on its output.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Library.Core
{
    public class LibraryFile : ILibraryFile
    {
        /// <summary>
        /// Stays empty for libraries built in memory; when read through LibraryFileReader it holds
        /// only the file name, not the directory.
        /// </summary>
        public string FilePath { get; } = string.Empty;     // ライブラリファイルパス(Read以外ではstring.Empty)
        public byte[] Data { get; }                         // データ
        public long FileSize { get; }                       // ファイルサズ
        public QuanenoRiffLibraryInfo LibraryInfo { get; }  // ライブラリ情報構造体
        public LicenseInformation Licenses { get; }         // ライセンス情報
        internal QuanenoRiffFileInfo QuanenoInfo { get; private set; } = new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.EV_OTP_LIB_FILE), true);  // ライブラリファイル情報

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">バイナリデータ</param>
        /// <param name="libraryInfo">ライブラリ情報構造体</param>
        /// <param name="licenses">ライセンスリスト</param>
        public LibraryFile(byte[] data, QuanenoRiffLibraryInfo libraryInfo, List<QuanenoLicense> licenses = default(List<QuanenoLicense>))
        {
            Data = data;
            LibraryInfo = libraryInfo;
            // A null list leaves Licenses at its default. A non-null list, even an empty one, is
            // wrapped in a new LicenseInformation, which LibraryFileWriter treats as having no
            // license when it is empty.
            Licenses = (licenses != null ? new LicenseInformation(licenses) : default(LicenseInformation));
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">バイナリデータ</param>
        /// <param name="libraryInfo">ライブラリ情報構造体</param>
        /// <param name="licenses">ライセンス情報インスタンス</param>
        internal LibraryFile(byte[] data, QuanenoRiffLibraryInfo libraryInfo, LicenseInformation licenses, long fileSize, string filePath) : this(data, libraryInfo, licenses != null ? licenses.ToList() : default(List<QuanenoLicense>))
        {
            // The license set passed in is turned into a list and wrapped again by the chained
            // constructor, so this instance gets its own LicenseInformation.
            FileSize = fileSize;
            FilePath = filePath;
        }
    }
}
