using Quaneno.Bin.UpdateableResource.Enum;

namespace Quaneno.Bin.UpdateableResource.File.CustomConfig
{

    /// <summary>
    /// Results of processing config file.
    /// </summary>
    public class CustomConfigResult : IFileResult
    {
        /// <summary>
        /// Processing result of config file.
        /// </summary>
        public ResultType ResultType { get; set; }
        /// <summary>
        /// Message from config file processing.
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Config file information processed.
        /// </summary>
        public IFileInfo FileInfo { get; set; }
    }
}
