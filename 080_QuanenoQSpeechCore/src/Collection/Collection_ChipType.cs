/*
 * Maps each chip family to the chip series it contains: NY3Series lists twenty-four NY3 series and
 * NY4Series lists three entries, and any other ChipType has no key here.
 */
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection {
  class Collection_ChipType : Dictionary<ChipType, ChipSeries[]> {
    public Collection_ChipType() {
      // Each array is created once per instance and handed out by reference, so a caller that
      // writes into it changes what later lookups return.
      this[ChipType.NY3Series] = new[] { 
        ChipSeries.NY3AA, ChipSeries.NY3AB,
        ChipSeries.NY3AC, ChipSeries.NY3AD, ChipSeries.NY3AE, ChipSeries.NY3AD1, ChipSeries.NY3AE1,
        ChipSeries.NY3BA,ChipSeries.NY3BB,ChipSeries.NY3BC,  ChipSeries.NY3BD,
        ChipSeries.NY3CA,ChipSeries.NY3CB,ChipSeries.NY3CC,
        ChipSeries.NY3DA,ChipSeries.NY3DB,ChipSeries.NY3DC,
        ChipSeries.NY3PA,ChipSeries.NY3PB,ChipSeries.NY3PC,ChipSeries.NY3PD,ChipSeries.NY3PE, ChipSeries.NY3PJ, ChipSeries.NY3LA
      };

      // IxbeZo is grouped under the NY4 family and so takes that family's play speed.
      this[ChipType.NY4Series] = new[] {ChipSeries.NY4AB,ChipSeries.NY4BB,ChipSeries.IxbeZo};
    }
  }
}
