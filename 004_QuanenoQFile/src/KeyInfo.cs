using Quaneno.Core;

namespace Quaneno.QFile
{
    /// <summary>
    /// キー情報クラスです。
    /// </summary>
    public class KeyInfo
    {
        /// <summary>
        /// バックグラウンドの値を取得または設定します。
        /// </summary>
        /// <value>バックグラウンドの値を返します。</value>
        public int Background { get; set; }

        /// <summary>
        /// 値タッチの値を取得または設定します。
        /// </summary>
        /// <value>値タッチの値を返します。</value>
        public int TouchValue { get; set; }

        /// <summary>
        /// 判定閾値の値を取得または設定します。
        /// </summary>
        /// <value>判定閾値の値を返します。</value>
        public int Threshold { get; set; }

        /// <summary>
        /// フィルター補正レベルの値を取得または設定します。
        /// </summary>
        /// <value>フィルター補正レベルの値を返します。</value>
        public int TypicalSensitivity { get; set; }

        /// <summary>
        /// 感度の値を取得または設定します。
        /// </summary>
        /// <value>感度の値を返します。</value>
        public double Tolerance { get; set; }

        /// <summary>
        /// 拡大率の値を取得または設定します。
        /// </summary>
        /// <value>拡大率の値を返します。</value>
        public TouchKeyScanTimeFactor EnlargeMode { get; set; }
    }
}
