namespace Quaneno.Audio.Core
{
    using System.IO;
    using Quaneno.Audio.Factory;

    /// <summary>
    /// 音源ファイルを書き込むアクションです。
    /// </summary>
    internal class WriteAudioFileAction
    {
        /// <summary>
        /// 音源を取得します。
        /// </summary>
        protected IAudioSource AudioSource { get; }

        /// <summary>
        /// 音源の保存先ストリームを取得します。
        /// </summary>
        protected Stream Stream { get; }

        /// <summary>
        /// 入力したストリームと設定情報で初期化する。
        /// </summary>
        /// <param name="audioSource">音源</param>
        /// <param name="stream">音源の保存先ストリーム</param>
        internal WriteAudioFileAction(IAudioSource audioSource, Stream stream)
        {
            this.AudioSource = audioSource;
            this.Stream = stream;
        }

        /// <summary>
        /// 音源の保存を実行する。
        /// </summary>
        /// <returns>成功失敗</returns>
        internal bool Execute()
        {
            try
            {
                // Encoded sources are checked first, so an object that is both encoded and raw is
                // written as encoded.
                if (this.AudioSource is IEncodedSource encodedSource)
                {
                    var writer = WriterFactory.GetEncodedAudioSourceWriter(encodedSource, this.Stream);
                    // Closing the writer is the step that finishes output. Whether the target
                    // stream stays open depends on the writer.
                    writer.Close();
                    return true;
                }

                if (this.AudioSource is IRawAudioSource rawAudioSource)
                {
                    var writer = WriterFactory.GetRawAudioSourceWriter(rawAudioSource, this.Stream);
                    // Disposing the writer writes the file, as Close does for the encoded writers.
                    writer.Dispose();
                    return true;
                }

                // A source that is neither encoded nor raw is not written and reports false.
                // Writer exceptions also give false.
                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
