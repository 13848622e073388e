/*
 * Maps each of the four chip series to one IC body, that series' NY2x001A part, set once in the
 * constructor.
 */
using System.Collections.Generic;
namespace Quaneno.QTone.Core.Collection {

    internal class InitialICBodyCollection : Dictionary<ChipSeries, ICBody> {

        public InitialICBodyCollection() {
            this[ChipSeries.NY2A] = ICBody.NY2A001A;
            this[ChipSeries.NY2B] = ICBody.NY2B001A;
            this[ChipSeries.NY2C] = ICBody.NY2C001A;
            this[ChipSeries.NY2D] = ICBody.NY2D001A;
        }
    }
}
