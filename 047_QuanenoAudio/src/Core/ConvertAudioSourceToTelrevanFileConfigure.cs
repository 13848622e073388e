namespace Quaneno.Audio.Core
{
    using System.Threading;

    /// <summary>
    /// TelrevanFileの出力に関わる設定
    /// </summary>
    public class ConvertAudioSourceToTelrevanFileConfigure : AbstractAudioConfigure
    {
        /// <summary>
        /// 最大音量を取得します。
        /// </summary>
        internal byte MaxLevel { get; }

        /// <summary>
        /// WAVファイルにCuePointの出力モードの有無を取得します。
        /// </summary>
        internal int Timing { get; }

        /// <summary>
        /// インスタンスを初期化する。
        /// </summary>
        /// <param name="maxLevel">最大音量</param>
        /// <param name="timing">WAVファイルにCuePointの出力モードの有無</param>
        /// <param name="cancellationToken">キャンセルトークン</param>
        public ConvertAudioSourceToTelrevanFileConfigure(byte maxLevel, int timing, CancellationToken cancellationToken = default)
            : base(cancellationToken)
        {
            // Both values are stored unchecked. The maximum level is limited to the byte range 0
            // to 255.
            this.MaxLevel = maxLevel;
            this.Timing = timing;
        }
    }
}
