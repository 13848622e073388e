// ChipSeries.cs and FileType.cs here are older, smaller copies of Quaneno.Core.ChipSeries and
// Quaneno.Core.FileType (same ids and values; NXP and SPI_NXP are now NX1 and SPI_NX1). The build
// uses the Quaneno.Core ones and leaves these two out (Quaneno.csproj); the namespace stays declared
// for the files that import it.
namespace Quaneno.Core.New
{
}
