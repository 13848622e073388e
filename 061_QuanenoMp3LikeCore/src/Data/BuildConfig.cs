/*
 * Plain bag of build inputs: chip family, IC body, and the bin and project file paths.
 */
using Quaneno.Mp3Like.Core.Enums;

namespace Quaneno.Mp3Like.Core.Data
{
    public class BuildConfig
    {
        public NyChipFamily NyChipFamily { get; set; }
        public NyOtpId IcBody { get; set; }
        public string BinFilePath { get; set; }
        public string ProjectFilePath { get; set; }
    }
}
