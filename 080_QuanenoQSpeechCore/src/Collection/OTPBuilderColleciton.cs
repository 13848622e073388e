/*
 * Chooses the OTP.BIN builder for a chip series. The constructor registers shared generator
 * instances by series group, and GetBuilder returns a new NullOTPBuilder for any series not
 * registered.
 */
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Collection {
  class OTPBuilderColleciton {
    private readonly Dictionary<ChipSeries, BinFiles.IOTPBuilder> context = new Dictionary<ChipSeries, BinFiles.IOTPBuilder>();

    public OTPBuilderColleciton() {
      // NY3AE and NY3AE1 reuse the NY3AB OTP generator, while EVBuilderColleciton gives them a
      // separate EV generator.
      context[ChipSeries.NY3AB] = context[ChipSeries.NY3AE] = context[ChipSeries.NY3AE1] = new BinFiles.NY3.NY3ABOTPGenerater();
      // NY3AD and NY3AD1 likewise share the NY3AC OTP generator.
      context[ChipSeries.NY3AC] = context[ChipSeries.NY3AD] = context[ChipSeries.NY3AD1] = new BinFiles.NY3.NY3ACOTPGenerater();
      context[ChipSeries.NY3BB] = context[ChipSeries.NY3BC] = context[ChipSeries.NY3BD] = new BinFiles.NY3.NY3BBOTPGenerater();
      context[ChipSeries.NY3CB] = context[ChipSeries.NY3CC] = new BinFiles.NY3.NY3CBOTPGenerater();
      context[ChipSeries.NY3PE] = new BinFiles.NY3.NY3PEOTPGenerater();
      context[ChipSeries.NY3DB] = context[ChipSeries.NY3DC] = new BinFiles.NY3.NY3DBOTPGenerater();
      context[ChipSeries.NY3PD] = new BinFiles.NY3.NY3PDOTPGenerater();
    }

    /// <summary>
    /// シリーズに対応したOTP.BINビルダーのインスタンスを取得します。
    /// </summary>
    /// <param name="series">Binのシリーズ</param>
    /// <returns>OTP.BINビルダーのインスタンス</returns>
    public BinFiles.IOTPBuilder GetBuilder(ChipSeries series) {
      // NY3AA, NY3LA, both NY4 series and IxbeZo have no OTP generator here, so they get the null
      // builder.
      return context.ContainsKey(series) ? context[series] : (BinFiles.IOTPBuilder)new BinFiles.NullOTPBuilder();
    }
  }
}
