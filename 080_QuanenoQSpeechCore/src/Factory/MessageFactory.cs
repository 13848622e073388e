/*
 * Formats localized error messages by ErrorCode and supplies per-culture resource strings for a
 * set of type-name prefixes.
 */
using Quaneno.QSpeech.Core.Collection;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Factory
{
    public static class MessageFactory
    {
        /// <summary>
        /// Each access builds a new MessageCollection, so GetMessage constructs one for the lookup
        /// and another for the read.
        /// </summary>
        private static MessageCollection Messages { get { return new MessageCollection(); } }
        /// <summary>
        /// The stored template is filled by string.Format with the parameters in order. A code with
        /// no template gives an empty string.
        /// </summary>
        public static string GetMessage(this ErrorCode code, params object[] parameter)
        {
            if (Messages.ContainsKey(code))
            {
                return string.Format(Messages[code], parameter);
            }
            return string.Empty;
        }

        /// <summary>
        /// Keys are type names ending in a dot. Known prefixes give en-US, zh-CN and zh-TW resource
        /// strings; any other value gives only en-US with an empty LangSettings XML document.
        /// </summary>
        public static Dictionary<string, string> GetResourcesString(this string value)
        {
            switch (value)
            {
                case "Quaneno.QSpeech.Core.Collection.ErrorCode.":
                    return new Dictionary<string, string>() { { "en-US", Properties.Resources.Quaneno_QSpeech_Core_Collection_ErrorCode_Message_en_US }, { "zh-CN", Properties.Resources.Quaneno_QSpeech_Core_Collection_ErrorCode_Message_zh_CN }, { "zh-TW", Properties.Resources.Quaneno_QSpeech_Core_Collection_ErrorCode_Message_zh_TW } };
                case "Quaneno.QSpeech.Core.ItemType.":
                    return new Dictionary<string, string>() { { "en-US", Properties.Resources.Quaneno_QSpeech_Core_ItemTyp_Message_en_US }, { "zh-CN", Properties.Resources.Quaneno_QSpeech_Core_ItemTyp_Message_zh_CN }, { "zh-TW", Properties.Resources.Quaneno_QSpeech_Core_ItemTyp_Message_zh_TW } };
                case "Quaneno.Bin.Core.Options.StepTableType.":
                    return new Dictionary<string, string>() { { "en-US", Properties.Resources.Quaneno_Bin_Core_Options_StepTableType_Message_en_US }, { "zh-CN", Properties.Resources.Quaneno_Bin_Core_Options_StepTableType_Message_zh_CN }, { "zh-TW", Properties.Resources.Quaneno_Bin_Core_Options_StepTableType_Message_zh_TW } };
                default:
                    return new Dictionary<string, string>() { { "en-US", "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />" } };

            }
        }
    }
}
