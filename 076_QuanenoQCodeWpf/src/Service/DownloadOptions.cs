/*
 * Derives the related output paths from one source path: a .bin, a _pack.bin, a _spi.bin and a
 * .dbg beside it. Each path getter checks the disk on every read and returns an empty string when
 * that file does not exist, so callers can test for an empty string to learn whether a build
 * output is present.
 */
using System.IO;

namespace Quaneno.QCode.Wpf.Service
{
    /// <summary>
    /// 下載選項
    /// </summary>
    public class DownloadOptions
    {
        private string _filePath = string.Empty;
        private string _binPath = string.Empty;
        private string _packBinPath;
        private string _spiPath;
        private string _dbgPath = string.Empty;

        /// <summary>
        /// 僅存到快閃記憶體
        /// </summary>
        public bool OnlyToFlash { get; set; }
        /// <summary>
        /// 自動執行
        /// </summary>
        public bool AutoRun { get; set; }
        /// <summary>
        /// 檔案
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                // Null, whitespace or unchanged values are ignored, so the earlier derived paths
                // stay in place.
                if (_filePath != value && !string.IsNullOrWhiteSpace(value))
                {
                    _filePath = value;
                    _binPath = Path.ChangeExtension(_filePath, ".bin");
                    _packBinPath = Path.ChangeExtension(_filePath, null) + "_pack.bin";
                    _spiPath = Path.ChangeExtension(_filePath, null) + "_spi.bin";
                    _dbgPath = Path.ChangeExtension(_filePath, ".dbg");
                }
            }
        }

        /// <summary>
        /// bin
        /// </summary>
        public string BinPath
        {
            get
            {
                if (!File.Exists(_binPath))
                {
                    return string.Empty;
                }
                return _binPath;
            }
        }

        public string PackBinPath
        {
            get
            {
                // Before FilePath is set, _packBinPath and _spiPath are null, and File.Exists
                // returns false for null, so these getters return an empty string.
                if (!File.Exists(_packBinPath))
                {
                    return string.Empty;
                }
                return _packBinPath;
            }
        }
        public string SPIPath
        {
            get
            {
                if (!File.Exists(_spiPath))
                {
                    return string.Empty;
                }
                return _spiPath;
            }
        }

        public string dbgPath
        {
            get
            {
                if (!File.Exists(_dbgPath))
                {
                    return string.Empty;
                }
                return _dbgPath;
            }
        }
    }
}
