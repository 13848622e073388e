/*
 * Packs a list of supported files into one RIFF container, doing all the work during construction.
 * The constructor first prunes the caller's path list. It then reads each remaining file fully
 * into memory and turns it into a data object through the subclass's GenerateFileData. Finally it
 * writes one info chunk built by GenerateFileInfo, followed by one chunk per file in list order.
 * Subclasses decide which file types are accepted and how the data and info objects are built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.QFile
{
    /// <summary>
    /// T is the per-file data object written as a file chunk; V is the info object written as the
    /// leading xbif chunk.
    /// </summary>
    public abstract class AbstractMdFileWriter<T, V> : QuanenoRiffFileWriter where T : AbstractFileData where V : AbstractMdFileInfo
    {
        /// <summary>
        /// 支援的檔案類型
        /// </summary>
        protected abstract FileType[] SupportTypes { get; }

        /// <summary>
        /// 轉成檔案資訊
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="fileName"></param>
        /// <param name="fileType"></param>
        /// <returns></returns>
        protected abstract T GenerateFileData(byte[] datas, string fileName, FileType fileType);

        /// <summary>
        /// Builds the info object for the xbif chunk; the constructor always passes the version
        /// chosen by MinimumFormatVersion, so the default of 0 matters only to other callers.
        /// </summary>
        protected abstract V GenerateFileInfo(ushort qmdFileFormatMajorVer = 0);

        /// <summary>
        /// Writes a container holding only the info chunk, since the empty path list leaves no file
        /// chunks.
        /// </summary>
        protected AbstractMdFileWriter(Stream outStream, QuanenoRiffFileInfo info)
            : this(outStream, new QmdFile(new List<string>()),  info)
        {
        }

        /// <summary>
        /// Thrown by FileInfoConverter when a path has no name or extension, or when its extension
        /// matches no type handled by the switch.
        /// </summary>
        private FormatException ErrorMessageException { get; } = new FormatException("not a md file format.");

        /// <summary>
        /// Builds and writes the whole container in the constructor; any exception is rethrown
        /// after closing, so a failed write raises an error to the caller.
        /// </summary>
        protected AbstractMdFileWriter(Stream outStream, QmdFile qmdFile, QuanenoRiffFileInfo info) : base(outStream, info)
        {
            try
            {
                // Normalization removes entries from qmdFile.FilePaths in place, so the caller's
                // list ends up holding only the paths that were packed.
                Normalization(qmdFile.FilePaths);
                List<T> fileInformations = FileInfoConverter(qmdFile.FilePaths).ToList();
                
                // The info chunk is written before every file chunk, and its version depends on
                // the converted files, which is why conversion happens first.
                WriteChunkBy("xbif", GenerateFileInfo(MinimumFormatVersion(qmdFile, fileInformations)));
                foreach (var fileInfo in fileInformations)
                {
                    // The two instrument bank types share the same chunk tag; types outside these
                    // five are not written.
                    switch (fileInfo.FileType)
                    {
                        case FileType.Mid:
                            WriteChunkBy("xmid", fileInfo);
                            break;
                        case FileType.IDB2:
                            WriteChunkBy("xidb", fileInfo);
                            break;
                        case FileType.IDB3:
                            WriteChunkBy("xidb", fileInfo);
                            break;
                        case FileType.Xml:
                            WriteChunkBy("xxml", fileInfo);
                            break;
                        case FileType.Wav:
                            WriteChunkBy("xet5", fileInfo);
                            break;
                    }
                }

                Close();
            }
            catch
            {
               Close();
               throw;
            }
        }

        /// <summary>
        /// Picks the format version to record: at least 1 when any file is Wav, otherwise at least
        /// 0, raised to the QmdFile's own version if that is higher. For example, FormatVersion 0
        /// with one Wav file gives 1, and FormatVersion 2 gives 2 either way.
        /// </summary>
        private ushort MinimumFormatVersion(QmdFile qmdFile, IEnumerable<T> fileInformations)
        {
            ushort minimumVersion = fileInformations.Any(Informatio => Informatio.FileType == FileType.Wav) ? (ushort) 1 : (ushort) 0;

            if (qmdFile.FormatVersion > minimumVersion)
            {
                return qmdFile.FormatVersion;
            }

            return minimumVersion;
        }

        /// <summary>
        /// Opens the output at path with its extension replaced by the trimmed description of
        /// fileType; FileMode.Create overwrites an existing file.
        /// </summary>
        protected AbstractMdFileWriter(string path, FileType fileType, QuanenoRiffFileInfo info) : this(
            new FileStream(
                Path.ChangeExtension(path, fileType.GetDescription().Trim()),
                FileMode.Create), info)
        {
        }

        /// <summary>
        /// Same output naming as the path-only constructor, but packs the files listed in qmdFile.
        /// </summary>
        protected AbstractMdFileWriter(string path, QmdFile qmdFile, FileType fileType, QuanenoRiffFileInfo info)
            : this(new FileStream(Path.ChangeExtension(path, fileType.GetDescription().Trim()),
                    FileMode.Create), qmdFile, info)
        {
        }

        /// <summary>
        /// 檔案正規化
        /// </summary>
        /// <param name="fileList"></param>
        private void Normalization(IList<string> fileList)
        {
            // Walks backwards so RemoveAt does not shift the entries still to be visited.
            for (int i = fileList.Count - 1; i >= 0; i--)
            {
                string filePath = fileList[i];
                //檢查檔案是否存在
                if (!File.Exists(filePath))
                {
                    fileList.RemoveAt(i);
                    continue;
                }

                //檢查副檔名和檔案名
                string fileExtension = Path.GetExtension(filePath);
                string fileName = Path.GetFileNameWithoutExtension(filePath);
                if (string.IsNullOrEmpty(fileExtension) || string.IsNullOrEmpty(fileName))
                {
                    fileList.RemoveAt(i);
                    continue;
                }

                //檢查副檔名是否符合支援類型
                if (!SupportTypes.Any(type => fileExtension.ToLower() == "." + type.GetFileTypeExtension()))
                {
                    // Dropped when the lowercased extension equals no supported type's extension
                    // with a dot prepended; for example "a.MID" stays if a supported type's
                    // extension is "mid".
                    fileList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 轉換成中間檔
        /// </summary>
        /// <param name="fileList"></param>
        /// <returns></returns>
        private IEnumerable<T> FileInfoConverter(IEnumerable<string> fileList)
        {
            // Produces data objects in path order; the name and extension checks already done by
            // Normalization are repeated here, but a failure now throws instead of removing the
            // path.
            List<T> result = new List<T>();
            foreach (string picturePath in fileList)
            {
                //檢查副檔名和檔案名
                string fileExtension = Path.GetExtension(picturePath);
                string fileName = Path.GetFileNameWithoutExtension(picturePath);

                if (string.IsNullOrEmpty(fileExtension) || string.IsNullOrEmpty(fileName))
                {
                    throw ErrorMessageException;
                }

                bool correctifo = false;
                using (FileStream fileStream = new FileStream(picturePath, FileMode.Open, FileAccess.Read))
                {
                    foreach (var type in from type in SupportTypes
                                         where fileExtension.ToLower() == "." + type.GetFileTypeExtension()
                                         select type)
                    {
                        // The whole file is read into a single array sized from the stream length.
                        var datas = new byte[fileStream.Length];
                        fileStream.Read(datas, 0, datas.Length);

                        switch (type)
                        {
                            case FileType.Mid:
                                result.Add(GenerateFileData(datas, fileName, FileType.Mid));
                                correctifo = true;
                                break;
                            case FileType.IDB2:
                                result.Add(GenerateFileData(datas, fileName, FileType.IDB2));
                                correctifo = true;
                                break;
                            case FileType.IDB3:
                                result.Add(GenerateFileData(datas, fileName, FileType.IDB3));
                                correctifo = true;
                                break;
                            case FileType.Xml:
                                result.Add(GenerateFileData(datas, fileName, FileType.Xml));
                                correctifo = true;
                                break;
                            case FileType.Wav:
                                result.Add(GenerateFileData(datas, fileName, FileType.Wav));
                                correctifo = true;
                                break;
                        }
                    }
                }

                // A path whose extension matched no case in the switch leaves correctifo false and
                // aborts the whole write through the constructor's catch.
                if (!correctifo)
                {
                    throw ErrorMessageException;
                }
            }
            return result;
        }
    }
}
