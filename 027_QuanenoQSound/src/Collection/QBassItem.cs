/*
 * Holds one bass preset: a Bass amount starting at 0 and a CenterFrequency starting at 250, with
 * Key left null until assigned.
 */
namespace Quaneno.QSound.Collection
{
    internal class QBassItem
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public QBassItem()
        {
            Bass = 0;
            CenterFrequency = 250;
        }

        /// <summary>
        /// プリセットキー
        /// </summary>
        public string Key { get; set; }

        public float Bass { get; set; }
        public int CenterFrequency { get; set; }
    }
}
