/*
 * Holds one amplifier preset: a Key naming it (empty at first), a gain switch that starts on at 0,
 * and a normalize switch that starts off at 100.
 */
namespace Quaneno.QSound.Collection
{
    /// <summary>
    /// アンプ設定クラス
    /// </summary>
    internal class AmplifyItem
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public AmplifyItem()
        {
            Key = string.Empty;
            GainEnabled = true;
            Gain = 0;
            NormalizeEnabled = false;
            Normalize = 100;
        }
        /// <summary>
        /// プリセットキー
        /// </summary>
        public string Key { get; set; }

        public bool GainEnabled { get; set; }
        public int Gain { get; set; }
        public bool NormalizeEnabled { get; set; }
        public int Normalize { get; set; }
    }
}
