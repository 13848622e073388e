/*
 * Chip-specific SPI image file for ChipSeries.NY6. The parameterless constructor supplies the
 * product name "SPI_Encoder" and the default version; the other constructor passes both through.
 */
using System.Reflection;

using Quaneno.Core;
namespace Quaneno.Bin.Core
{
    public class NY6SPIBinFile : SPIBaseBinFile
    {
        public NY6SPIBinFile(AssemblyProductAttribute product, QuanenoRiffFileInfo.QuanenoRiffFileVersion version) : base(ChipSeries.NY6, product, version)
        {
        }

        public NY6SPIBinFile() : base(ChipSeries.NY6, new AssemblyProductAttribute(@"SPI_Encoder"), new QuanenoRiffFileInfo.QuanenoRiffFileVersion(DefaultValue.Major, DefaultValue.Minor, DefaultValue.Build, DefaultValue.Revision))
        {
        }
    }
}
