using Quaneno.Audio.Encode;
using Quaneno.QSound.Util.Preset;

namespace Quaneno.QSound.Collection
{
    internal class CompressorItem
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public CompressorItem()
        {
            Mode = CompressType.Vocal;
            // A new item uses the first mode (Vocal) at level 5, the same value
            // GetCompressDefaultValue returns.
            Compress = 5;
        }
        public CompressType Mode { get; set; }
        /// <summary>
        /// プリセットキー
        /// </summary>
        public string Key { get; set; }

        public int Compress { get; set; }
    }
}
