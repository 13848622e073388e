/*
 * Builds localized messages for SignalFileErrorCode values. The shared collection is switched to
 * the current thread culture when needed. The template is then looked up by the code's enum name,
 * and its placeholder tokens are replaced with the file name and caller-supplied pairs.
 */
namespace Quaneno.Signal.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal static class MessageFactory
    {
        internal static string GetMaessage(this SignalFileErrorCode code, string fileName = "", params Tuple<string, string>[] parameters)
        {
            // Reloads only when the LCID differs; the collection is static, so a switch affects
            // every later caller.
            if (collection.CultureInfo == null || collection.CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID)
                collection.ChangeCulture(new System.Globalization.CultureInfo(System.Threading.Thread.CurrentThread.CurrentCulture.Name));

            // Any FILE_NAME pair gets its value overwritten by fileName; if none exists, one is
            // appended, so the token is always substituted.
            var newParameters = parameters.Select(parameter =>
            (parameter.Item1 == "FILE_NAME") ? Tuple.Create(parameter.Item1, fileName) : parameter).ToList();
            if (parameters.All(parameter => parameter.Item1 != "FILE_NAME"))
                newParameters.Add(Tuple.Create("FILE_NAME", fileName));

            // A code with no entry in the resource text yields an empty string.
            return collection.Items.ContainsKey(code.ToString()) ? GetReplaceMaessage(collection.GetString(code.ToString()), newParameters) : string.Empty;
        }

        private static string GetReplaceMaessage(this string message, List<Tuple<string, string>> parameters)
        {
            // Pairs are applied in order, each on the previous result, as plain substring
            // replacement: "FILE_NAME missing" with ("FILE_NAME", "a.dat") becomes "a.dat
            // missing".
            return (parameters != null) ?
                parameters.Aggregate(message, (current, parameter) =>
                current.Replace(parameter.Item1, parameter.Item2)) : message;
        }

        internal static Quaneno.Globalization.MessageCollection collection = new Quaneno.Globalization.MessageCollection(

                new Dictionary<string, string>()
            {
                {"en-US", Properties.Resources.Quaneno_Signal_Core_SignalFileErrorCode_Message_en_US},
                {"zh-CN", Properties.Resources.Quaneno_Signal_Core_SignalFileErrorCode_Message_zh_CN},
                {"zh-TW", Properties.Resources.Quaneno_Signal_Core_SignalFileErrorCode_Message_zh_TW}
            });
    }
}
