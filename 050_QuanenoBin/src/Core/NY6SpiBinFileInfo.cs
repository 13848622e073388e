/*
 * Binds SPI bin file info to NY6 and Microns_Logic.
 */
using Quaneno.Core;
using Quaneno.Core.New;

namespace Quaneno.Bin.Core
{
    public class NY6SpiBinFileInfo : SpiBinFileInfo
    {
        public NY6SpiBinFileInfo()
            : base(ChipFamily.NY6, ChipSeries.Microns_Logic)
        {
        }
    }
}
