using System.IO;
using Quaneno.Core;

namespace Quaneno.QFile
{
    /// <summary>
    /// Writes qmd bundle files (extension qmd), tagged with the qmd2 file type that tells them
    /// from md3 containers.
    /// </summary>
    public sealed class QmdFileWriter : AbstractMdFileWriter<QmdFileData, QmdFileInfo>
    {
        public QmdFileWriter(Stream outStream) : base(outStream, _info) { }

        public QmdFileWriter(Stream outStream, QmdFile qmdFile) : base(outStream, qmdFile, _info) { }

        public QmdFileWriter(string path) : base(path, FileType.QMD, _info) { }

        public QmdFileWriter(string path, QmdFile qmdFile) : base(path, qmdFile, FileType.QMD, _info) { }

        /// <summary>
        /// A new file-info object is built on each access.
        /// </summary>
        private static QuanenoRiffFileInfo _info => new QuanenoRiffFileInfo(
            new QuanenoRiffFileInfo.QuanenoRiffFileType(FileType.QMD2), true, 1, 1, null);

        /// <summary>
        /// The entries a qmd bundle holds: the instrument bank (idb2 or idb3), the songs, the
        /// option file and the tone envelope.
        /// </summary>
        protected override FileType[] SupportTypes { get; } = { FileType.IDB2, FileType.IDB3, FileType.Mid, FileType.Xml, FileType.Wav };

        protected override QmdFileData GenerateFileData(byte[] datas, string fileName, FileType fileType)
        {
            return new QmdFileData()
            {
                Datas = datas,
                FileName = fileName,
                FileType = fileType
            };
        }

        /// <summary>
        /// The default Major of 0 is accepted by the reader, since only Majors from 2 up are
        /// checked for being too old.
        /// </summary>
        protected override QmdFileInfo GenerateFileInfo(ushort qmdFileFormatMajorVer = 0)
        {
            return new QmdFileInfo()
            {
                FormatVersion = { Major = qmdFileFormatMajorVer }
            };
        }
    }
}
