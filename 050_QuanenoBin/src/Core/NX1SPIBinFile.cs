/*
 * Binds the SPI base bin file to the NX1_SPI chip series. The parameterless constructor supplies
 * the product name SPI_Encoder and a version built from DefaultValue's four parts.
 */
using Quaneno.Core;
using System.Reflection;

namespace Quaneno.Bin.Core
{
    public class NX1SPIBinFile
       : SPIBaseBinFile
    {

        public NX1SPIBinFile(AssemblyProductAttribute product, Quaneno.Core.QuanenoRiffFileInfo.QuanenoRiffFileVersion version) : base(ChipSeries.NX1_SPI, product, version) { }
        public NX1SPIBinFile()
          : base(ChipSeries.NX1_SPI, new AssemblyProductAttribute("SPI_Encoder"), new Quaneno.Core.QuanenoRiffFileInfo.QuanenoRiffFileVersion(DefaultValue.Major, DefaultValue.Minor, DefaultValue.Build, DefaultValue.Revision)
              ) { }



    }
}
