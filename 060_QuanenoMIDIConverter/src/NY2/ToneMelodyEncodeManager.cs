namespace Quaneno.MIDIConverter.NY2
{
    using System;
    using System.Text;

    using Quaneno.Audio.Core;
    using Quaneno.Core;

    /// <summary>
    /// ToneMelodyEncodeManager
    /// </summary>
    public static class ToneMelodyEncodeManager
    {
        /// <summary>
        /// エンコードを行う<br/>
        /// Perform encoding<br/>
        /// </summary>
        /// <param name="configure">エンコード設定</param>
        /// <returns>変換結果</returns>
        public static MelodyEncodeResult Encode(MelodyEncodingConfigure configure)
        {
            // An encoder type with no registered encoder returns null here. In that case Encode
            // returns null rather than a result carrying an error code.
            var encoder = configure.EncoderType.GetEncoder();
            return encoder?.Convert(configure);
        }

        /// <summary>
        /// ファイルがサポートされているかを確認する<br/>
        /// Check if the file is supported<br/>
        /// </summary>
        /// <param name="fileConfig">エンコード対象のファイル設定</param>
        /// <returns>確認結果</returns>
        public static ToneMelodyFileSupportResult IsFileSupportResult(ToneMelodyFileConfig fileConfig)
        {
            // As with Encode, an unregistered encoder type makes this return null instead of a
            // result object.
            var encoder = fileConfig.EncoderType.GetEncoder();
            return encoder?.VerifyFileSupportResult(fileConfig);
        }
    }
}
