/*
 * Picks the EV.BIN builder for a chip series. The constructor registers one generator instance per
 * group of compatible series, and GetBuilder returns that shared instance, or a new NullEVBuilder
 * when the series has no entry.
 */
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection {
  class EVBuilderColleciton {
    /// <summary>
    /// Series that share a generator map to the same object, so NY3BB, NY3BC and NY3BD, for
    /// example, all get one instance.
    /// </summary>
    private readonly Dictionary<ChipSeries, BinFiles.IEVBuilder> context = new Dictionary<ChipSeries, BinFiles.IEVBuilder>();

    public EVBuilderColleciton() {
      context[ChipSeries.NY3AB] = new BinFiles.NY3.NY3ABEVGenerater();
      // The chained assignment creates the generator once and stores that single instance under
      // both keys.
      context[ChipSeries.NY3AE] = context[ChipSeries.NY3AE1] = new BinFiles.NY3.NY3AEEVGenerater();
      context[ChipSeries.NY3AC] = new BinFiles.NY3.NY3ACEVGenerater();
      context[ChipSeries.NY3AD] = context[ChipSeries.NY3AD1] = new BinFiles.NY3.NY3ADEVGenerater();
      context[ChipSeries.NY3BB] = context[ChipSeries.NY3BC] = context[ChipSeries.NY3BD] = new BinFiles.NY3.NY3BBEVGenerater();
      context[ChipSeries.NY3CB] = context[ChipSeries.NY3CC] = new BinFiles.NY3.NY3CBEVGenerater();
      context[ChipSeries.NY3PE] = new BinFiles.NY3.NY3PEEVGenerater();
      context[ChipSeries.NY3DB] = context[ChipSeries.NY3DC] = new BinFiles.NY3.NY3DBEVGenerater();
      context[ChipSeries.NY3PD] = new BinFiles.NY3.NY3PDEVGenerater();
      context[ChipSeries.NY3LA] = new BinFiles.NY3.NY3LAEVGenerater();
    }

    /// <summary>
    /// シリーズに対応したEV.BINビルダーのインスタンスを取得します。
    /// </summary>
    /// <param name="series">Binのシリーズ</param>
    /// <returns>EV.BINビルダーのインスタンス</returns>
    public BinFiles.IEVBuilder GetBuilder(ChipSeries series) {
      // Unregistered series such as NY3AA, NY3BA, NY4AB or IxbeZo get a new NullEVBuilder on every
      // call instead of an exception, so this method never returns null.
      return context.ContainsKey(series) ? context[series] : (BinFiles.IEVBuilder)new BinFiles.NullEVBuilder();
    }
  }
}
