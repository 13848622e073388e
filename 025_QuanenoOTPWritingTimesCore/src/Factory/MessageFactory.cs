/*
 * Resolves a message-set key, which is an enum's full name followed by a dot, to that enum's
 * localized resource text keyed by culture name. CollectionText and the ErrorCode
 * MessageCollection call GetResourcesString with such keys. They pass the result to the
 * globalization MessageCollection and then switch it to the thread culture. Each call builds a new
 * dictionary.
 */
using System.Collections.Generic;

using Quaneno.OTP_Writing_Times.Core.Collection;

namespace Quaneno.OTP_Writing_Times.Core.Factory
{
    public static class MessageFactory
    {
        public static Dictionary<string, string> GetResourcesString(this string value)
        {
            // Keys must exactly match the enum's FullName plus a trailing dot. Moving or renaming
            // an enum makes its key fall through to the default below.
            switch (value)
            {
                case "Quaneno.OTP_Writing_Times.Core.Collection.ErrorCode.":
                    return new Dictionary<string, string> {
                            { "en-US", Core.Properties.Resource.Quaneno_OTPWritingTimes_Core_Collection_ErrorCode_Message_en_US },
                            { "zh-CN", Core.Properties.Resource.Quaneno_OTPWritingTimes_Core_Collection_ErrorCode_Message_zh_CN },
                            { "zh-TW", Core.Properties.Resource.Quaneno_OTPWritingTimes_Core_Collection_ErrorCode_Message_zh_TW },
                        };
                case "Quaneno.OTP_Writing_Times.Core.ItemType.":
                    return new Dictionary<string, string>
                    {
                            { "en-US", Core.Properties.Resource.Quaneno_OTPWritingTimes_Core_ItemType_Message_en_US },
                            { "zh-CN", Core.Properties.Resource.Quaneno_OTPWritingTimes_Core_ItemType_Message_zh_CN },
                            { "zh-TW", Core.Properties.Resource.Quaneno_OTPWritingTimes_Core_ItemType_Message_zh_TW },
                    };
                case "Quaneno.OTP_Writing_Times.Core.PartSelectionType.":
                    return new Dictionary<string, string> {
                            { "en-US", Core.Properties.Resource.Quaneno_OTPWritingTimes_Core_PartSelectionType_Message_en_US },
                            { "zh-CN", Core.Properties.Resource.Quaneno_OTPWritingTimes_Core_PartSelectionType_Message_zh_CN },
                            { "zh-TW", Core.Properties.Resource.Quaneno_OTPWritingTimes_Core_PartSelectionType_Message_zh_TW },
                        };
            }
            // An unknown key gets a single en-US entry holding an XML document with an empty
            // LangSettings root rather than null.
            return new Dictionary<string, string> { { "en-US", "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />" } };
        }
    }
}
