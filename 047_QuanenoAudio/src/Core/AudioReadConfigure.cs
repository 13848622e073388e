namespace Quaneno.Audio.Core
{
    using System.Threading;
    using Quaneno.Audio.Encode;
    using Quaneno.Core;

    /// <summary>
    /// 読み込み設定情報のクラスです。
    /// </summary>
    public class AudioReadConfigure : AbstractAudioConfigure
    {
        /// <summary>
        /// ファイル型。
        /// </summary>
        public FileType FileType { get; set; } = FileType.None;

        /// <summary>
        /// ストリームを解放するかどうか。
        /// </summary>
        public bool ReleaseStream { get; set; } = true;

        /// <summary>
        /// ファイル名。
        /// </summary>
        public string FileName { get; set; } = string.Empty;

        /// <summary>
        /// ファイルを先頭から読み込むフォーマットモードの有無。
        /// </summary>
        public bool IsReadFormat { get; set; }

        /// <summary>
        /// 設定情報から、インスタンスを初期化する。
        /// </summary>
        /// <param name="configure">設定情報</param>
        /// <param name="cancellationToken">キャンセルトークン</param>
        public AudioReadConfigure(IFileConfig configure = null, CancellationToken cancellationToken = default)
            : base(cancellationToken)
        {
            // Only IsReadFormat is taken from the configure. FileType, ReleaseStream and FileName
            // keep their defaults until set.
            if (configure != null)
            {
                this.IsReadFormat = configure.IsReadFormat;
            }
        }
    }
}
