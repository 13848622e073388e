/*
 * Looks up localized text for ErrorCode values through one shared static MessageCollection. That
 * collection is built from en-US, zh-TW and zh-CN resource strings. Before every lookup it is
 * switched to the current thread's culture, so the result follows the caller's CurrentCulture. It
 * also maps enum-type name prefixes to their per-culture resource strings and capitalizes the
 * first letter of a string.
 */
namespace Quaneno.CALVAVO.Core.Util
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Quaneno.Globalization;

    /// <summary>
    /// メッセージユーティリティを提供します
    /// </summary>
    public static class MessageUtil
    {
        /// <summary>
        /// multi-language format specifications for error codes
        /// </summary>
        private static readonly MessageCollection MESSAGES_COLLECTION = new MessageCollection(
            new Dictionary<string, string>
        {
            {
                "en-US",
                Quaneno.CALVAVO.Core.Properties.Resources.Quaneno_CALVAVO_Core_ErrorCode_Message_en_US
            },
            {
                "zh-TW",
                Quaneno.CALVAVO.Core.Properties.Resources.Quaneno_CALVAVO_Core_ErrorCode_Message_zh_TW
            },
            {
                "zh-CN",
                Quaneno.CALVAVO.Core.Properties.Resources.Quaneno_CALVAVO_Core_ErrorCode_Message_zh_CN
            }
        });

        /// <summary>
        /// Gets multilingual message of error code
        /// </summary>
        /// <param name="code">list of error construct code</param>
        /// <param name="parameter">value that assigned to the message items</param>
        /// <returns>error message</returns>
        public static string GetMaessage(this ErrorCode code, params object[] parameter)
        {
            // Switch to the current thread's language when the message collection is not in that language
            ChangeLanguageCollection();

            // The key is the enum member name, such as "E0006". An unknown code yields an empty
            // string rather than an exception.
            if (!MESSAGES_COLLECTION.Items.ContainsKey(Convert.ToString(code)))
            {
                return string.Empty;
            }

            // The parameters fill the format placeholders. If a placeholder index is past the
            // supplied arguments, string.Format throws FormatException.
            return string.Format(MESSAGES_COLLECTION.Items[Convert.ToString(code)], parameter);
        }

        /// <summary>
        /// 言語切り替え
        /// </summary>
        private static void ChangeLanguageCollection()
        {
            // 現在のスレッドのCultureInfoが言語選択情報と一致が違うか、リソースメッセージ設定がない場合に、再作成
            if (MESSAGES_COLLECTION.CultureInfo == null ||
                MESSAGES_COLLECTION.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)
            {
                // Cultures are compared by LCID, so the collection is reloaded only when the
                // numeric culture ID changes or no culture has been set yet.
                MESSAGES_COLLECTION.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }
        }

        /// <summary>
        /// 特定Enum値と名称の取得
        /// </summary>
        /// <param name="value">列拳体</param>
        /// <returns>リソース情報</returns>
        internal static Dictionary<string, string> GetResourcesString(this string value)
        {
            // Only an exact full type name with a trailing dot matches. Any other value falls to
            // the default case.
            switch (value)
            {
                case "Quaneno.CALVAVO.Core.ItemType.":
                    return new Dictionary<string, string>()
                    {
                        { "en-US", Quaneno.CALVAVO.Core.Properties.Resources.Quaneno_CALVAVO_Core_ItemType_Message_en_US },
                        { "zh-CN", Quaneno.CALVAVO.Core.Properties.Resources.Quaneno_CALVAVO_Core_ItemType_Message_zh_CN },
                        { "zh-TW", Quaneno.CALVAVO.Core.Properties.Resources.Quaneno_CALVAVO_Core_ItemType_Message_zh_TW }
                    };
                case "Quaneno.CALVAVO.Core.UpdateType.":
                    return new Dictionary<string, string>()
                    {
                        { "en-US", Quaneno.CALVAVO.Core.Properties.Resources.Quaneno_CALVAVO_Core_UpdateType_Message_en_US },
                        { "zh-CN", Quaneno.CALVAVO.Core.Properties.Resources.Quaneno_CALVAVO_Core_UpdateType_Message_zh_CN },
                        { "zh-TW", Quaneno.CALVAVO.Core.Properties.Resources.Quaneno_CALVAVO_Core_UpdateType_Message_zh_TW }
                    };
                case "Quaneno.CALVAVO.Core.SectionType.":
                    return new Dictionary<string, string>()
                    {
                        { "en-US", Quaneno.CALVAVO.Core.Properties.Resources.Quaneno_CALVAVO_Core_SectionType_Message_en_US },
                        { "zh-CN", Quaneno.CALVAVO.Core.Properties.Resources.Quaneno_CALVAVO_Core_SectionType_Message_zh_CN },
                        { "zh-TW", Quaneno.CALVAVO.Core.Properties.Resources.Quaneno_CALVAVO_Core_SectionType_Message_zh_TW }
                    };
                default:
                    // Unknown prefixes get only an en-US entry holding an empty LangSettings
                    // document, so there is no text for any member.
                    return new Dictionary<string, string>()
                    {
                        {
                            "en-US", "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />"
                        }
                    };
            }
        }

        /// <summary>
        /// 先頭を大文字交換
        /// </summary>
        /// <param name="text">元文字列値</param>
        /// <returns>先頭文字交換後の文字列値</returns>
        public static string StringHeadToUpper(this string text)
        {
            // A null text throws NullReferenceException here, because an extension method can be
            // called on null.
            if (text.Length <= 0)
            {
                return string.Empty;
            }

            // For example, "flash" becomes "Flash". ToUpper uses the current culture's casing
            // rules.
            return text.Substring(0, 1).ToUpper() + (text.Length > 1 ? text.Substring(1) : string.Empty);
        }
    }
}
