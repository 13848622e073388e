/*
 * Maps some NY3 series to AbstractProjectReader instances. Any unlisted series, including NY4AB
 * and IxbeZo, throws KeyNotFoundException when indexed.
 */
using System.Collections.Generic;
using Quaneno.QSpeech.Core.Project;

namespace Quaneno.QSpeech.Core.Collection {
  class PastProjectReaderCollection : Dictionary<ChipSeries, AbstractProjectReader> {
    public PastProjectReaderCollection() {
      this[ChipSeries.NY3AB] = new NY3ABProjectReader();
      this[ChipSeries.NY3AC] = new NY3ACProjectReader();

      this[ChipSeries.NY3AD] = this[ChipSeries.NY3AD1] = new NY3ADProjectReader();

      this[ChipSeries.NY3AE] = this[ChipSeries.NY3AE1] = new NY3AEProjectReader();

      this[ChipSeries.NY3BB] = new NY3BBProjectReader();

      // NY3BB has its own reader while NY3BC and NY3BD share another, whereas the EV and OTP
      // tables give all three the same generator.
      this[ChipSeries.NY3BC] = this[ChipSeries.NY3BD] = new NY3BCProjectReader();

      this[ChipSeries.NY3CB] = this[ChipSeries.NY3CC] = new NY3CBProjectReader();

      this[ChipSeries.NY3DB] = this[ChipSeries.NY3DC] = new NY3DBProjectReader();
    }
  }
}
