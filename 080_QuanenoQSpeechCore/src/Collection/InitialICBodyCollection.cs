/*
 * Maps each chip series to the ICBody used as its initial body. Several series share one body, so
 * NY3BB, NY3BC and NY3BD all resolve to NY3B021B.
 */
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection {
  /// <summary>
  /// シリーズ毎の初期化本体のコレクションを取得します。
  /// </summary>
  class InitialICBodyCollection : Dictionary<ChipSeries, ICBody> {
    /// <summary>
    /// パラメータなしコンストラクタです。
    /// </summary>
    public InitialICBodyCollection() {
      // Series without an entry, such as NY3PA, NY3PJ or NY3BD_VIRTUAL_BODY, make the Dictionary
      // indexer throw KeyNotFoundException.
      this[ChipSeries.NY3AA] = ICBody.NY3A012A;
      this[ChipSeries.NY3AB] = ICBody.NY3A006B;
      this[ChipSeries.NY3AE] = this[ChipSeries.NY3AE1] = ICBody.NY3A009E;
      this[ChipSeries.NY3AC] = ICBody.NY3A003C;
      this[ChipSeries.NY3AD] = this[ChipSeries.NY3AD1] = ICBody.NY3A006D;
      this[ChipSeries.NY3BA] = ICBody.NY3B014A;
      this[ChipSeries.NY3BB] = this[ChipSeries.NY3BC] = this[ChipSeries.NY3BD] = ICBody.NY3B021B;
      this[ChipSeries.NY3CA] = ICBody.NY3C043A;
      this[ChipSeries.NY3CB] = this[ChipSeries.NY3CC] = ICBody.NY3C065B;
      this[ChipSeries.NY3PE] = ICBody.NY3P013E;
      this[ChipSeries.NY3DA] = ICBody.NY3D043A;
      this[ChipSeries.NY3DB] = this[ChipSeries.NY3DC] = ICBody.NY3D100B;
      this[ChipSeries.NY3PD] = ICBody.NY3P035D;
      this[ChipSeries.NY3LA] = ICBody.NY3L006A;

      this[ChipSeries.NY4AB] = ICBody.NY4A011B;
      this[ChipSeries.NY4BB] = ICBody.NY4B065B;
      // IxbeZo maps to an NY5 body even though Collection_ChipType groups it with the NY4 family.
      this[ChipSeries.IxbeZo] = ICBody.NY5Q342A;
    }
  }
}
