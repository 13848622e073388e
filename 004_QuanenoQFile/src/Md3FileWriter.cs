/*
 * Configures the shared md-style writer for the md3 format. It supplies the header info, the entry
 * types accepted and factories for entries and info. Constructors that take a file list wrap it in
 * a QmdFile for the base class.
 */
using System.Collections.Generic;
using System.IO;
using Quaneno.Core;
using Quaneno.Core.Files;

namespace Quaneno.QFile
{
    public sealed class Md3FileWriter : AbstractMdFileWriter<Md3FileData, Md3FileInfo>
    {
        #region - constructor -

        /// <summary>
        /// Expression-bodied, so each access builds a new QuanenoRiffFileInfo, and every writer
        /// gets its own instance.
        /// </summary>
        private static QuanenoRiffFileInfo _info => new QuanenoRiffFileInfo(
            new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.QMD), true, 1, 1);

        public Md3FileWriter(Stream outStream)
            : base(outStream, _info)
        {
        }

        public Md3FileWriter(Stream outStream, List<string> fileList)
            : base(outStream, new QmdFile(fileList), _info)
        {
        }

        public Md3FileWriter(string path)
            : base(path, FileType.Md3, _info)
        {
        }

        public Md3FileWriter(string path, List<string> fileList)
            : base(path, new QmdFile(fileList), FileType.Md3, _info)
        {
        }

        #endregion

        #region - methods -

        /// <summary>
        /// The entries an md3 container holds: the instrument bank, the songs and the option file.
        /// </summary>
        protected override FileType[] SupportTypes { get; } = { FileType.IDB2, FileType.Mid, FileType.Xml };

        /// <summary>
        /// Builds an entry straight from raw bytes, with the name and type supplied by the caller.
        /// </summary>
        protected override Md3FileData GenerateFileData(byte[] datas, string fileName, FileType fileType)
        {
            return new Md3FileData { Datas = datas, FileName = fileName, FileType = fileType };
        }

        /// <summary>
        /// The major-version argument is ignored, so every md3 info written carries the default
        /// version taken from Md3FileInfo.
        /// </summary>
        protected override Md3FileInfo GenerateFileInfo(ushort qmdFileFormatMajorVer = 0)
        {
            return new Md3FileInfo();
        }

        #endregion
    }
}
