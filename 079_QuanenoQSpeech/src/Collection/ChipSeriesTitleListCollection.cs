using System.Collections.Generic;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Collection
{
    /// <summary>
    /// Titles for the series whose description they share with another series ("NY3B", "NY3C",
    /// "NY3D"), written as the descriptions of the other series are (NY3AxxxD ...).
    /// </summary>
    internal class ChipSeriesTitleListCollection : Dictionary<ChipSeries, string>
    {
        internal ChipSeriesTitleListCollection()
        {
            this[ChipSeries.NY3BB] = "NY3BxxxB";
            this[ChipSeries.NY3BC] = "NY3BxxxC";
            this[ChipSeries.NY3BD] = "NY3BxxxD";
            this[ChipSeries.NY3CB] = "NY3CxxxB";
            this[ChipSeries.NY3CC] = "NY3CxxxC";
            this[ChipSeries.NY3DB] = "NY3DxxxB";
            this[ChipSeries.NY3DC] = "NY3DxxxC";
        }
    }
}
