using Quaneno.QFile.CyberonFile;

namespace Quaneno.QFile
{
    /// <summary>
    /// Reads a packed model binary.
    /// </summary>
    public interface ICyberonPackBinReader
    {
        ICyberonPackBin Read(string filename);
    }

    /// <summary>
    /// Result of reading a packed model binary: the file and its models.
    /// </summary>
    public interface ICyberonPackBin
    {
        CyberonPackBinErrorCode ErrorCode { get; }

        bool Success { get; }

        string FileName { get; }

        /// <summary>
        /// Number of models, the base model included.
        /// </summary>
        int ModelCount { get; }
    }

    public enum CyberonPackBinErrorCode
    {
        Success = 0,
        NotCyberonFile,
        FileNotFound,
        OpenFileFail,
    }

    /// <summary>
    /// A packed model binary as read by CyberonPackBinReader.
    /// </summary>
    internal class CyberonPackBin : ICyberonPackBin
    {
        private readonly CyberonModelFile[] _models = new CyberonModelFile[0];

        internal CyberonPackBin(CyberonPackBinErrorCode errorCode)
        {
            ErrorCode = errorCode;
        }

        internal CyberonPackBin(string filename, CyberonModelFile[] models)
        {
            ErrorCode = CyberonPackBinErrorCode.Success;
            FileName = filename;
            _models = models;
        }

        public CyberonPackBinErrorCode ErrorCode { get; }

        public bool Success
        {
            get { return ErrorCode == CyberonPackBinErrorCode.Success; }
        }

        public string FileName { get; }

        public int ModelCount
        {
            get { return _models.Length; }
        }
    }
}
