/*
 * Base reader for RIFF container files that hold an info block plus a list of embedded files. Each
 * constructor records the read-only flag and has the derived class fill FileList and Info through
 * AnalysisFileData. Unless the reader is read-only, it then extracts every entry into a new
 * temporary directory stored in Folder. GetFullFilePath joins Folder with each entry's name and
 * extension and rejects any path that resolves outside that directory; both FilePathList and
 * WriteAllFile go through it. Dispose closes the base reader and then deletes Folder, so extracted
 * paths stay usable only until the reader is disposed.
 */
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Quaneno.QFile
{
    /// <summary>
    /// Md File Reader Common Class
    /// </summary>
    public abstract class AbstractMdFileReader<T, V>
        : QuanenoRiffFileReader, IMdFileReader where T : AbstractFileData where V : AbstractMdFileInfo
    {
        #region enum

        /// <summary>
        /// Riffチャンク名列挙子
        /// </summary>
        protected enum ChunkId
        {
            /// <summary>
            /// ファイルデータ情報id
            /// </summary>
            [Description(" bif")]
            Info,
            /// <summary>
            /// ファイルデータ情報id(暗号化)
            /// </summary>
            [Description("xbif")]
            Info_Encrypt,
            /// <summary>
            /// IDBN識別子
            /// </summary>
            [Description(" idb")]
            Idbn,
            /// <summary>
            /// IDBN識別子(暗号化)
            /// </summary>
            [Description("xidb")]
            Idbn_Encrypt,
            /// <summary>
            /// MID識別子
            /// </summary>
            [Description(" mid")]
            Mid,
            /// <summary>
            /// MID識別子(暗号化)
            /// </summary>
            [Description("xmid")]
            Mid_Encrypt,

            /// <summary>
            /// XML
            /// </summary>
            [Description(" xml")]
            XML,

            /// <summary>
            /// XML
            /// </summary>
            [Description("xxml")]
            XML_Encrypt,

            /// <summary>
            /// Envelope(ixbezo)
            /// </summary>
            [Description(" et5")]
            Envelope_IxbeZo_Tone,

            /// <summary>
            /// Envelope(ixbezo)
            /// </summary>
            [Description("xet5")]
            Envelope_IxbeZo_Tone_Encrypt,
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// Returns false for every derived reader; the encrypted forms of the individual chunks
        /// have their own x-prefixed identifiers in ChunkId instead.
        /// </summary>
        protected override bool DecryptRootChunk
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// ファイル一覧を取得、設定します。
        /// </summary>
        public List<T> FileList
        {
            get;
            protected set;
        }

        /// <summary>
        /// Folder
        /// </summary>
        public string Folder
        {
            get;
            protected set;
        }

        /// <summary>
        /// FilePathList
        /// </summary>
        public List<string> FilePathList
        {
            get
            {
                try
                {
                    // Each entry goes through the same containment check used for extraction. If
                    // FileList is null or any name fails the check, the result is an empty list
                    // rather than a partial one.
                    return FileList.Select((fileData) =>
                                            GetFullFilePath(fileData)
                                            ).ToList();
                }
                catch (Exception)
                {
                    return new List<string>();
                }
            }
        }

        public List<AbstractFileData> GetFileList()
        {
            // OfType upcasts each T to AbstractFileData and drops null entries. It returns a new
            // list, so callers cannot change FileList through it.
            return FileList.OfType<AbstractFileData>().ToList();
        }


        /// <summary>
        /// 只读模式
        /// </summary>
        protected bool IsOnlyReadFormat
        {
            get;
            private set;
        }

        /// <summary>
        /// ファイル情報を取得、設定します。
        /// </summary>
        public V Info
        {
            get;
            protected set;
        }
        #endregion

        #region Method

        /// <summary>
        /// get full file path
        /// </summary>
        /// <param name="fileData"></param>
        /// <returns></returns>
        public string GetFullFilePath(AbstractFileData fileData)
        {
            // Path.Combine returns the second part alone when that part is rooted, so absolute
            // entry names are also caught by the check below.
            string filePath = System.IO.Path.Combine(
Folder,
fileData.FileName.CombineExtension(fileData.FileType));

            // With no Folder, paths are checked against the current directory. The trailing
            // separator is normalised to exactly one, so a sibling such as "tmp2" does not pass as
            // being inside "tmp".
            string baseFolder = string.IsNullOrEmpty(Folder)
                ? Directory.GetCurrentDirectory()
                : System.IO.Path.GetFullPath(Folder);
            baseFolder = baseFolder.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                + System.IO.Path.DirectorySeparatorChar;

            // For example, with Folder "C:\t\a", an entry named "..\b" resolves to "C:\t\b" plus
            // its extension. That path does not start with "C:\t\a\", so it throws.
            if (!System.IO.Path.GetFullPath(filePath).StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
            {
                throw new FormatException("invalid file name in file data.");
            }

            return filePath;
        }

        /// <summary>
        /// 解析文件内容
        /// </summary>
        protected abstract void AnalysisFileData(List<FileType> supportTypes = null);

        /// <summary>
        /// FileDataを作成します。
        /// </summary>
        protected abstract T GenerateFileData(BinaryReader reader, RiffChunk chunk, FileType fileType, List<FileType> supportTypes, bool decrypt);

        /// <summary>
        /// ファイル情報を作成します。
        /// </summary>
        protected abstract V GenerateFileInfo(BinaryReader reader, RiffChunk chunk);
        #endregion

        #region コンストラクタ

        /// <summary>
        /// ファイル名を指定時のコンストラクタです。
        /// </summary>
        protected AbstractMdFileReader(string fileName, bool isOnlyReadFormat = false, List<FileType> supportTypes = null)
            : base(fileName)
        {
            // Must be set before AnalysisFileData runs. AnalysisFileData receives supportTypes
            // only in read-only mode and gets null otherwise.
            IsOnlyReadFormat = isOnlyReadFormat;

            AnalysisFileData(IsOnlyReadFormat ? supportTypes : null);

            // Runs last, because it needs the FileList that AnalysisFileData has just filled.
            WriteAllFile();
        }

        /// <summary>
        /// Stream指定時のコンストラクタです。
        /// </summary>
        /// <param name="inStream"></param>
        /// <param name="isOnlyReadFormat"></param>
        protected AbstractMdFileReader(Stream inStream, bool isOnlyReadFormat = false, List<FileType> supportTypes = null)
            : base(inStream, true)
        {
            IsOnlyReadFormat = isOnlyReadFormat;

            AnalysisFileData(IsOnlyReadFormat ? supportTypes : null);

            WriteAllFile();
        }

        /// <summary>
        /// リソースの明示的な解放を行います。
        /// </summary>
        public override void Dispose()
        {
            // The directory is deleted in the finally block, so the temporary files are removed
            // even if base.Dispose throws.
            try
            {
                base.Dispose();

            }
            finally
            {
                // delete directory
                if (!string.IsNullOrEmpty(Folder))
                {
                    IOUtils.SafeDeleteDirectory(Folder);
                }
            }
        }

        /// <summary>
        /// すべてのファイルを書き込みます。
        /// </summary>
        private void WriteAllFile()
        {
            if (!IsOnlyReadFormat)
            {
                // Folder is assigned before the loop because GetFullFilePath checks every path
                // against it.
                Folder = TempFileManager.CreateTempDirectory();

                foreach (T fileData in FileList)
                {
                    // FileMode.Create overwrites, so two entries with the same name and type leave
                    // only the later entry's bytes on disk.
                    using (FileStream fs
        = new FileStream(GetFullFilePath(fileData), FileMode.Create, FileAccess.Write))
                    {
                        fs.Write(fileData.Datas, 0, fileData.Datas.Length);
                    }
                }
            }
        }
        #endregion

        #region IMdFileReader メンバ

        /// <summary>
        /// ファイルを解放します。
        /// </summary>
        void IMdFileReader.Close()
        {
            // Explicit interface member that only forwards to the base reader's Close; it does not
            // delete Folder the way Dispose does.
            base.Close();
        }
        #endregion
    }
}
