/*
 * Turns bin buffer and bin file error codes into localized text. Each overload first aligns its
 * shared static collection with the current thread's culture, then looks the message up by the
 * code's enum name, substitutes the message's parameters, and passes the result through the
 * resource-mode helper; codes absent from the collection fall back to the code's description.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Properties;
using Quaneno.Globalization;
using Quaneno.Util;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace Quaneno.Bin.Factory
{
    internal static class MessageFactory
    {
        /// <summary>
        /// Holds one resource string per culture name.
        /// </summary>
        internal static MessageCollection BIN_BUFFER_ERROR_CODE_COLLECTION = new MessageCollection(
            new Dictionary<string, string>
            {
                { "en-US", Properties.Resources.Quaneno_Bin_Core_BinBufferErrorCode_Message_en_US},
                { "zh-CN", Properties.Resources.Quaneno_Bin_Core_BinBufferErrorCode_Message_zh_CN},
                { "zh-TW", Properties.Resources.Quaneno_Bin_Core_BinBufferErrorCode_Message_zh_TW}
            });

        internal static MessageCollection BIN_FILE_ERROR_CODE_COLLECTION = new MessageCollection(
            new Dictionary<string, string>
            {
                { "en-US", Properties.Resources.Quaneno_Bin_Core_BinFileErrorCode_Message_en_US},
                { "zh-CN", Properties.Resources.Quaneno_Bin_Core_BinFileErrorCode_Message_zh_CN},
                { "zh-TW", Properties.Resources.Quaneno_Bin_Core_BinFileErrorCode_Message_zh_TW}
            });

        private static readonly ResourceModeHelper RESOURCE_MODE_HELPER = new ResourceModeHelper();

        internal static string GetMaessage(this IMessage<BinBufferErrorCode> message)
        {
            // The collection's culture is shared by every caller, so it is switched only when it
            // has none yet or its LCID differs from the current thread culture's.
            if (BIN_BUFFER_ERROR_CODE_COLLECTION.CultureInfo == null || BIN_BUFFER_ERROR_CODE_COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
                BIN_BUFFER_ERROR_CODE_COLLECTION.ChangeCulture(new CultureInfo(Thread.CurrentThread.CurrentCulture.Name));

            if (!BIN_BUFFER_ERROR_CODE_COLLECTION.Items.ContainsKey(message.Code.ToString()))
                return RESOURCE_MODE_HELPER.Replace((message.Code).GetDescription());

            var outMessage = BIN_BUFFER_ERROR_CODE_COLLECTION.Items[message.Code.ToString()];

            if (message.MessageParameter != null)
                outMessage = message.MessageParameter.Aggregate(outMessage, (current, changeMessage) => current.Replace(changeMessage.Key, changeMessage.Value));

            return RESOURCE_MODE_HELPER.Replace(outMessage);
        }

        internal static string GetMaessage(this IMessage<BinFileErrorCode> message)
        {
            if (BIN_FILE_ERROR_CODE_COLLECTION.CultureInfo == null || BIN_FILE_ERROR_CODE_COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
                BIN_FILE_ERROR_CODE_COLLECTION.ChangeCulture(new CultureInfo(Thread.CurrentThread.CurrentCulture.Name));

            // Missing codes skip parameter substitution; only the description goes through the
            // helper.
            if (!BIN_FILE_ERROR_CODE_COLLECTION.Items.ContainsKey(message.Code.ToString()))
                return RESOURCE_MODE_HELPER.Replace((message.Code).GetDescription());

            var outMessage = BIN_FILE_ERROR_CODE_COLLECTION.Items[message.Code.ToString()];

            if (message.MessageParameter != null)
                outMessage = message.MessageParameter.Aggregate(outMessage, (current, changeMessage) => current.Replace(changeMessage.Key, changeMessage.Value));

            return RESOURCE_MODE_HELPER.Replace(outMessage);
        }
    }
}
