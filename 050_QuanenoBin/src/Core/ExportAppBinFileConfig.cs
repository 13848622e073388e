/*
 * Holds export settings for an app bin: passing a body selects embedded flash mode, while the
 * parameterless constructor selects updateable resources and leaves Body at its FPGA default.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    public class ExportAppBinFileConfig
    {
        public AppBinFileType Mode { get; }

        public OtpId Body { get; } = OtpId.FPGA;

        public ExportAppBinFileConfig(OtpId body)
        {
            this.Mode = AppBinFileType.EmbeddedFlash;
            this.Body = body;
        }

        public ExportAppBinFileConfig()
        {
            this.Mode = AppBinFileType.EmbeddedFlashUpdateableResources;
        }
    }
}
