namespace Quaneno.Audio.Core
{
    using System.IO;
    using Quaneno.Audio.Encode;
    using Quaneno.Audio.Encode.Factory;
    
    /// <summary>
    /// 音源読み込み結果です。
    /// </summary>
    public class AudioSourceResult : IAudioFileResult
    {
        /// <summary>
        /// 結果コードを取得します。
        /// </summary>
        public EncodingResultCode Code { get; }

        /// <summary>
        /// NYQ音源ファイルを取得します。
        /// </summary>
        public IAudioSource AudioSource { get; }

        /// <summary>
        /// 結果メッセージを取得します。
        /// </summary>
        public string Message => MessageFactory.GetMaessage(this.Code, Path.GetFileName(this.AudioSource?.FilePath ?? this.FilePath));

        /// <summary>
        /// ファイルのパスを取得します。
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        /// 読み込みが成功したかどうかを取得します。
        /// </summary>
        public bool IsReadOk => this.Code == EncodingResultCode.OK;

        /// <summary>
        /// 「NYQ音源ファイル」を入力して情報を設定する。
        /// </summary>
        /// <param name="audioSource">音源</param>
        internal AudioSourceResult(IAudioSource audioSource)
        {
            // Code keeps its default value here. IsReadOk therefore depends on OK being the enum's
            // default member.
            this.AudioSource = audioSource;
        }

        /// <summary>
        /// 「結果コード」と「ファイルのパス」を入力して情報を設定する。
        /// </summary>
        /// <param name="encodingResultCode">エンコーディング結果</param>
        /// <param name="filePath">音源のファイル名</param>
        internal AudioSourceResult(EncodingResultCode encodingResultCode, string filePath)
            : this((IAudioSource)null)
        {
            this.Code = encodingResultCode;
            this.FilePath = filePath;
        }
    }
}
