/*
 * Gives each chip family its play speed, which for IxbeZo is the NY4 value.
 */
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection {
  class PlaySpeedCollection :Dictionary<ChipType, PlaySpeed> {
    internal PlaySpeedCollection() {
      this[ChipType.NY3Series] = PlaySpeed.F9200;
      this[ChipType.NY4Series] = PlaySpeed.F8000;
    }
  }
}
