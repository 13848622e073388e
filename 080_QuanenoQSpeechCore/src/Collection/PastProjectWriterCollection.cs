/*
 * Maps some NY3 series to AbstractProjectWriter instances, with several series sharing one writer
 * object.
 */
using System.Collections.Generic;
using Quaneno.QSpeech.Core.Project;

namespace Quaneno.QSpeech.Core.Collection {
  class PastProjectWriterCollection : Dictionary<ChipSeries, AbstractProjectWriter> {
    public PastProjectWriterCollection() {
      this[ChipSeries.NY3AB] = new  NY3ABProjectWriter();
      this[ChipSeries.NY3AE] = this[ChipSeries.NY3AE1] = new NY3AEProjectWriter();

      // NY3AC, NY3AD and NY3AD1 reuse the NY3AB writer, so NY3AB must be set first, although the
      // reader table gives these series their own readers.
      this[ChipSeries.NY3AC] = this[ChipSeries.NY3AD] = this[ChipSeries.NY3AD1] = this[ChipSeries.NY3AB];

      this[ChipSeries.NY3BB] = new NY3BBProjectWriter();
      this[ChipSeries.NY3BC] = this[ChipSeries.NY3BD] = new NY3BCProjectWriter();

      this[ChipSeries.NY3CB] = this[ChipSeries.NY3CC] = new NY3CBProjectWriter();

      this[ChipSeries.NY3DB] = this[ChipSeries.NY3DC] = new NY3DBProjectWriter();
    }
  }
}
