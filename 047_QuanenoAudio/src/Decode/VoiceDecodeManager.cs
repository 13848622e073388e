/*
 * Public entry point for decoding: finds a decoder for the configure and hands the whole configure
 * to it.
 */
using Quaneno.Core;
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode;
using Quaneno.Audio.Decode.Factory;

namespace Quaneno.Audio.Decode
{
    /// <summary>
    /// 语音解码管理
    /// </summary>
    public static class VoiceDecodeManager
    {
        /// <summary>
        /// 统一解码请求
        /// </summary>
        /// <param name="configure">解码配置器</param>
        /// <returns>解码结果</returns>
        public static IDecodingResult Decode(IDecodingConfigure configure)
        {
            var decoder = configure.GetDecoder();
            // An unsupported configure gets a default DecodingResult instead of an exception.
            if (decoder == null)
            {
                var defaultResult = new DecodingResult();
                return defaultResult;
            }
            return decoder.Decode(configure);
        }
    }
}
