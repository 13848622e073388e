using System.Reflection;

using Quaneno.Core;
namespace Quaneno.Bin.Core
{
    /// <summary>
    /// SPI image file for the TELTENIX series, created as ChipSeries.NY8LA; the parameterless form uses
    /// the defaults.
    /// </summary>
    public class NY8LSPIBinFile : SPIBaseBinFile
    {
        public NY8LSPIBinFile(AssemblyProductAttribute product, QuanenoRiffFileInfo.QuanenoRiffFileVersion version) : base(ChipSeries.NY8LA, product, version)
        {
        }

        public NY8LSPIBinFile() : base(ChipSeries.NY8LA, new AssemblyProductAttribute(@"SPI_Encoder"), new QuanenoRiffFileInfo.QuanenoRiffFileVersion(DefaultValue.Major, DefaultValue.Minor, DefaultValue.Build, DefaultValue.Revision))
        {
        }
    }
}
