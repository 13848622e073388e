/*
 * Maps each of the four chip series to its own setting object, so a lookup by series yields the
 * title, command checks and section counts for that series.
 */
namespace Quaneno.QTone.Collection
{
    using System.Collections.Generic;

    using Quaneno.QTone.Core;

    internal class ChipSeriesSettingCollection : Dictionary<ChipSeries, AbstractSetting>
    {
        internal ChipSeriesSettingCollection()
        {
            this[ChipSeries.NY2A] = new NY2AA_Setting();
            this[ChipSeries.NY2B] = new NY2BA_Setting();
            this[ChipSeries.NY2C] = new NY2CA_Setting();
            this[ChipSeries.NY2D] = new NY2DA_Setting();
        }
    }
}
