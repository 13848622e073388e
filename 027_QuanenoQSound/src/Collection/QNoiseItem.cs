/*
 * Holds one noise preset, named by Key (empty at first), with a Ratio that starts at 0.
 */
namespace Quaneno.QSound.Collection
{
    internal class QNoiseItem
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public QNoiseItem()
        {
            Key = string.Empty;
            Ratio = 0;
        }

        /// <summary>
        /// プリセットキー
        /// </summary>
        public string Key { get; set; }

        public int Ratio { get; set; }
    }
}
