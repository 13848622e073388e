/*
 * Opens output files under a fixed root directory: each Open call joins the root with the given
 * name, records the full path in FilePath (so it holds only the latest one), creates any missing
 * parent folders and returns a read-write stream.
 */
using Quaneno.Core;
using System.IO;

namespace Quaneno.MIDIConverter
{
    public class FileOutputStreamProvider : IOutputStreamProvider
    {
        /// <summary>
        /// 根目錄
        /// </summary>
        private readonly string _root_dir;

        /// <summary>
        /// 檔案路徑
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// .ctor
        /// </summary>
        public FileOutputStreamProvider(string root_dir)
        {
            _root_dir = root_dir;
        }

        /// <summary>
        /// 開啟檔案
        /// </summary>
        public Stream Open(string fileName)
        {
            string buildExportFilePath = Path.Combine(_root_dir, fileName);

            this.FilePath = buildExportFilePath;

            if (!Directory.Exists(Path.GetDirectoryName(buildExportFilePath))) Directory.CreateDirectory(Path.GetDirectoryName(buildExportFilePath));

            // FileMode.Create truncates an existing file of that name, so every Open starts from
            // an empty file.
            return new FileStream(buildExportFilePath, FileMode.Create, FileAccess.ReadWrite);
        }
    }
}
