using Quaneno.Bin.UpdateableResource.Data.Option;
using Quaneno.Bin.UpdateableResource.Data.Version;
using System.Collections.Generic;

namespace Quaneno.Bin.UpdateableResource.File.CustomConfig
{
    /// <summary>
    /// Custom config file information.
    /// </summary>
    public class CustomConfigInfo : IFileInfo
    {
        /// <summary>
        /// file full path 
        /// </summary>
        public string FilePath { get; set; } = null;
        /// <summary>
        /// List of mask rom information.
        /// </summary>
        public List<ChipData> ChipList { get; set; }
    }
}
