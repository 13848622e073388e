using System;
using System.IO;
using System.Linq;
using Quaneno.Audio.Encode;
using Quaneno.QCode.Compiler.Service;
using Quaneno.Util;

namespace Quaneno.QCode.Compiler.Util
{
    /// <summary>
    /// Message of a failed voice encoding.
    /// </summary>
    internal static class VoiceEncodeResultCodeUtil
    {
        /// <summary>
        /// The description of the result code with FILE_NAME and the result's parameters filled
        /// in, after the voice encoding error text; e.g. "Encoding voice error: "a.wav" is not a
        /// mono voice file."
        /// </summary>
        public static string ConvertToErrorMessage(IEncodingResult result, IMessageProvider provider, string sourceExceptionName)
        {
            var text = result.Code.GetDescription().Replace("FILE_NAME", Path.GetFileName(sourceExceptionName ?? string.Empty));
            foreach (var p in result.Parameter ?? new Tuple<string, string>[0])
            {
                text = text.Replace(p.Item1, p.Item2);
            }
            if (!string.IsNullOrEmpty(result.Message))
            {
                text = text + " " + result.Message;
            }
            var head = provider == null ? null : provider.GetMessage(QCodeErrorId.ENCODING_VOICE_ERROR);
            return string.IsNullOrEmpty(head) ? text : head.TrimEnd('.') + ": " + text;
        }
    }
}
