/*
 * Turns an EncodingResultCode into display text. The code's enum name is the key into a static
 * MessageCollection built from three per-culture resource strings. The collection is first
 * switched to the calling thread's culture, and then placeholder keys in the found text are
 * replaced.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Quaneno.Globalization;

namespace Quaneno.Audio.Encode.Factory
{
    internal static class MessageFactory
    {
        #region 変数

        /// <summary>
        /// Shared by every call. GetMaessage changes its culture in place whenever the calling
        /// thread's LCID differs from the one held.
        /// </summary>
        internal static MessageCollection collection = new MessageCollection(new Dictionary<string, string>
        {
            { "en-US", Properties.Resources.Quaneno_Audio_Encode_EncodingResultCode_Message_en_US},
            { "zh-CN", Properties.Resources.Quaneno_Audio_Encode_EncodingResultCode_Message_zh_CN},
            { "zh-TW", Properties.Resources.Quaneno_Audio_Encode_EncodingResultCode_Message_zh_TW},
        });

        #endregion 変数

        internal static string GetMaessage(this EncodingResultCode code, string fileName = "", params Tuple<string, string>[] parameters)
        {

            // もし、現在のカルチャが管理中画のカルチャと異なっているなら・・・
            if (collection.CultureInfo == null ||
                collection.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
            {
                // カルチャを変更する
                collection.ChangeCulture(new CultureInfo(Thread.CurrentThread.CurrentCulture.Name));
            }

            // もし、FILE_NAMEがリストの引数にあるなら・・・
            var replaceParameters =
                (parameters
                    .Select(parameter => parameter.Item1 == "FILE_NAME" 
                                            ? Tuple.Create(parameter.Item1, fileName) : parameter))
                    .ToList();
            
            // Adds FILE_NAME only when no pair already has that key, so the placeholder is always
            // filled. For example, [("COUNT","3")] with fileName "a.wav" becomes
            // [("COUNT","3"),("FILE_NAME","a.wav")]. An existing FILE_NAME pair instead had its
            // value swapped for fileName just above.
            if (parameters
                .All(parameter => parameter.Item1 != "FILE_NAME"))
            {
                // リストに格納する
                replaceParameters.Add(Tuple.Create("FILE_NAME", fileName));
            }

            // もし、Messageの管理として見つかるなら・・・
            if (collection.Items.ContainsKey(code.ToString()))
            {
                // 値を返す
                return GetReplaceMaessage(collection.GetString(code.ToString()), replaceParameters);
            }

            // A code with no entry in the collection gives an empty string rather than an
            // exception.
            return string.Empty;
        }

        /// <summary>
        /// Applies the pairs in list order with String.Replace, so text inserted by one pair is
        /// searched again by later pairs. A pair with an empty key makes String.Replace throw
        /// ArgumentException.
        /// </summary>
        private static string GetReplaceMaessage(this string message, List<Tuple<string, string>> parameters)
        {
            if (parameters != null)
            {
                return parameters
                    .Aggregate(message, (current, parameter) => 
                                            current.Replace(parameter.Item1, parameter.Item2));
            }

            return message;
        }
    }
}
