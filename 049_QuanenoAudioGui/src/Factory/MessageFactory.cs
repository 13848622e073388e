/*
 * Supplies localized texts: formatted error messages from a shared message collection, per-culture
 * resource text for a key prefix, and message boxes. Each message box is titled with the product
 * name and takes its icon from the error code's description. ContextMenuItemDictionary builds its
 * collections from the culture-name-to-text maps that GetResourcesString returns.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Xml.Serialization;
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Gui.Factory
{
    // Inside the namespace, so that the name is not taken for the namespace Quaneno.Resources.
    using Resources = Quaneno.Audio.Gui.Properties.Resources;

    internal static class MessageFactory
    {
        /// <summary>
        /// A single shared collection; each GetMaessage call points it at the calling thread's
        /// culture before reading it.
        /// </summary>
        private static readonly MessageCollection MESSAGES = new MessageCollection();

        public static string GetMaessage(this ErrorCode code, params object[] parameter)
        {
            // Setting the culture on every call lets a language switch take effect on the next
            // message without a separate reload step.
            MESSAGES.CultureInfo = Thread.CurrentThread.CurrentCulture;
            // An unknown code gives an empty string rather than an exception; String.Format throws
            // FormatException if the message uses more placeholders than parameters supplied.
            return MESSAGES.ContainsKey(code) ? String.Format(MESSAGES[code], parameter) : String.Empty;
        }

        /// <summary>
        /// Keys are prefixes ending in a dot; each known prefix maps the culture names en-US, zh-CN
        /// and zh-TW to that culture's resource text.
        /// </summary>
        public static Dictionary<String, String> GetResourcesString(this String value)
        {
            switch (value)
            {
                case "Quaneno.Audio.Gui.Core.MenuItemType.ToolBarToolTip.":
                    return new Dictionary<string, string>()
                        {
                            {"en-US",Resources.Quaneno_Audio_Gui_Core_MenuItemType_ToolBarToolTip_Message_en_US},
                            {"zh-CN",Resources.Quaneno_Audio_Gui_Core_MenuItemType_ToolBarToolTip_Message_zh_CN},
                            {"zh-TW",Resources.Quaneno_Audio_Gui_Core_MenuItemType_ToolBarToolTip_Message_zh_TW},
                        };
                case "Quaneno.Audio.Gui.Core.MenuItemType.":
                    return new Dictionary<string, string>()
                        {
                            {"en-US",Resources.Quaneno_Audio_Gui_Core_MenuItemType_Message_en_US},
                            {"zh-CN",Resources.Quaneno_Audio_Gui_Core_MenuItemType_Message_zh_CN},
                            {"zh-TW",Resources.Quaneno_Audio_Gui_Core_MenuItemType_Message_zh_TW},
                        };
                case "Quaneno.Audio.Gui.Core.ItemType.":
                    return new Dictionary<string, string>()
                        {
                            {"en-US",Resources.Quaneno_Audio_Gui_Ui_Core_ItemType_Message_en_US},
                            {"zh-CN",Resources.Quaneno_Audio_Gui_Ui_Core_ItemType_Message_zh_CN},
                            {"zh-TW",Resources.Quaneno_Audio_Gui_Ui_Core_ItemType_Message_zh_TW},
                        };
                case "Quaneno.Audio.Gui.Core.ColumnType.":
                    return new Dictionary<string, string>()
                        {
                            {"en-US",Resources.Quaneno_Audio_Gui_Ui_Core_ColumnType_Message_en_US},
                            {"zh-CN",Resources.Quaneno_Audio_Gui_Ui_Core_ColumnType_Message_zh_CN},
                            {"zh-TW",Resources.Quaneno_Audio_Gui_Ui_Core_ColumnType_Message_zh_TW},
                        };
                case "Quaneno.Audio.Gui.Collection.ErrorCode.":
                    return new Dictionary<string, string>()
                        {
                            {"en-US",Resources.Quaneno_Audio_Gui_Collection_ErrorCode_Message_en_US},
                            {"zh-CN",Resources.Quaneno_Audio_Gui_Collection_ErrorCode_Message_zh_CN},
                            {"zh-TW",Resources.Quaneno_Audio_Gui_Collection_ErrorCode_Message_zh_TW},
                        };
                default:
                    // Unmatched keys get a single en-US entry holding an XML declaration and an
                    // empty LangSettings element, which is a document with no messages.
                    return new Dictionary<string, string>() { { "en-US", "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />" } };
            }
        }
        /// <summary>
        /// This overload always uses an OK button; a call whose third argument is not a
        /// MessageBoxButton binds here and passes that argument as a format argument.
        /// </summary>
        internal static MessageBoxResult MessageBoxShow(Window window, ErrorCode errorCode, params object[] args)
            => MessageBoxShow(window, errorCode, MessageBoxButton.OK, args);

        internal static MessageBoxResult MessageBoxShow(Window window, ErrorCode errorCode, MessageBoxButton button = MessageBoxButton.OK, params object[] args)
        {
            // The product name comes from an attribute on the entry assembly. GetEntryAssembly can
            // be null when the process was not started from a managed executable, so the calling
            // assembly is the fallback. A missing attribute leaves the title empty.
            object ret = Attribute.GetCustomAttribute(System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly(), typeof(QuanenoProductNameAttribute));
            var title = String.Empty;
            if (ret != null)
                title = ((QuanenoProductNameAttribute)ret).ProductName;
            return MessageBox.Show(window, GetMaessage(errorCode, args), title, button, errorCode.GetMessageBoxImage());
        }

        private static MessageBoxImage GetMessageBoxImage(this ErrorCode errorCode)
        {
            // The first character of the description picks the icon: a leading E gives Error, a
            // leading W gives Warning, and anything else, lower case included, gives Asterisk.
            return new Regex(@"^[E]{1}").IsMatch(errorCode.GetDescription())
                ? MessageBoxImage.Error
                : new Regex(@"^[W]{1}").IsMatch(errorCode.GetDescription())
                    ? MessageBoxImage.Warning
                    : MessageBoxImage.Asterisk;

        }


    }
}
