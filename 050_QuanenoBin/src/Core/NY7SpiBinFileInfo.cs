using Quaneno.Core;
using Quaneno.Core.New;

namespace Quaneno.Bin.Core
{
    public class NY7SpiBinFileInfo : SpiBinFileInfo
    {
        /// <summary>
        /// Ties the VALRATRA family to the Micorns_Lactus series.
        /// </summary>
        public NY7SpiBinFileInfo()
            : base(ChipFamily.VALRATRA, ChipSeries.Micorns_Lactus)
        {
            
        }
    }
}
