/*
 * Maps each chip series to the OptionTree that lists its selectable option values. Series that
 * share an OptionTree subclass share one instance, so a change made to a tree through one series
 * shows up under the others.
 */
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection {
  /// <summary>
  /// 型紛れの情報をすべて記述したリソースです。
  /// </summary>
  class OptionListTree :Dictionary<ChipSeries, OptionTree> {
    /// <summary>
    /// 既定のコンストラクタです。
    /// </summary>
    public OptionListTree() {
      this[ChipSeries.NY3AB] = new OptionTree_NY3AB();
      this[ChipSeries.NY3AE] = this[ChipSeries.NY3AE1] = new OptionTree_NY3AE();
      this[ChipSeries.NY3AC] = new OptionTree_NY3AC();
      this[ChipSeries.NY3AD] = this[ChipSeries.NY3AD1] = new OptionTree_NY3AD();
      this[ChipSeries.NY3BB] = this[ChipSeries.NY3BC] = this[ChipSeries.NY3BD] = new OptionTree_NY3BB();
      this[ChipSeries.NY3CB] = this[ChipSeries.NY3CC] = new OptionTree_NY3CB();
      // NY3BD_VIRTUAL_BODY reuses the NY3CB tree, not the NY3BB one, and this must come after the
      // NY3CB entry is set or the read throws KeyNotFoundException.
      this[ChipSeries.NY3BD_VIRTUAL_BODY] = this[ChipSeries.NY3CB];
      this[ChipSeries.NY3PE] = new OptionTree_NY3PE();
      this[ChipSeries.NY3DB] = this[ChipSeries.NY3DC] = new OptionTree_NY3DB();
      this[ChipSeries.NY3PD] = new OptionTree_NY3PD();
      this[ChipSeries.NY3LA] = new OptionTree_NY3LA();
      this[ChipSeries.NY4AB] = new OptionTree_NY4AB();
      this[ChipSeries.NY4BB] = new OptionTree_NY4BB();
      // Series such as NY3AA, NY3BA or NY3PA get no tree, so indexing them throws.
      this[ChipSeries.IxbeZo] = new OptionTree_IxbeZo();
    }
  }
}
