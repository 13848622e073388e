using System.Reflection;

using Quaneno.Core;
namespace Quaneno.Bin.Core
{
    /// <summary>
    /// SPI image file for the VALRATRA series; the parameterless form uses the default product name and
    /// version.
    /// </summary>
    public class NY7SPIBinFile : SPIBaseBinFile
    {
        public NY7SPIBinFile(AssemblyProductAttribute product, QuanenoRiffFileInfo.QuanenoRiffFileVersion version) : base(ChipSeries.VALRATRA, product, version)
        {
        }

        public NY7SPIBinFile() : base(ChipSeries.VALRATRA, new AssemblyProductAttribute(@"SPI_Encoder"), new QuanenoRiffFileInfo.QuanenoRiffFileVersion(DefaultValue.Major, DefaultValue.Minor, DefaultValue.Build, DefaultValue.Revision))
        {
        }
    }
}
