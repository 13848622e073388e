/*
 * Builds one ContextMenuItem for each CommandType value. Its title, tooltip and toolbar tooltip
 * come from localized message tables, and its command and key gesture come from the caller's map.
 * Three MessageCollections, each holding en-US, zh-CN and zh-TW resource text, are keyed by
 * prefixes derived from CommandType's full name. The constructor switches every table to the
 * current thread culture before reading any text. LanguageChange later re-reads the tables after
 * the thread culture changes and updates the existing items in place, so bound menus get the new
 * strings through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;

using Quaneno.Gui.Properties;
using Quaneno.Globalization;
using Quaneno.Util;

namespace Quaneno.Gui.Wpf.Core;

public class ContextCommandDictionary : ObservableDictionary<CommandType, ContextMenuItem>
{
    /// <summary>
    /// Message tables keyed by the three prefix strings below; both the constructor and
    /// LanguageChange read them.
    /// </summary>
    private readonly Dictionary<string, MessageCollection> _collections;
    /// <summary>
    /// Each prefix is CommandType's full name with a suffix ending in a dot. The prefixes are used
    /// only as keys into _collections.
    /// </summary>
    private readonly string MENUITEM_TYPE_COLLECTION_KEY_NAME;
    private readonly string MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME;
    private readonly string MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME;

    /// <summary>
    /// collections supplies the ICommand for each command. Any CommandType missing from it gets an
    /// item with a null Command.
    /// </summary>
    public ContextCommandDictionary(IDictionary<CommandType, ICommand> collections)
    {
        MENUITEM_TYPE_COLLECTION_KEY_NAME = $"{typeof(CommandType).FullName}.";
        MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME = $"{typeof(CommandType).FullName}.ToolTip.";
        MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME = $"{typeof(CommandType).FullName}.ToolBarToolTip.";

        _collections = new Dictionary<string, MessageCollection>
        {
            {
                MENUITEM_TYPE_COLLECTION_KEY_NAME,
                new MessageCollection(new Dictionary<string, string>
                {
                    { "en-US", Properties.Resources.Quaneno_Gui_Wpf_Core_CommandType_Message_en_US },
                    { "zh-CN", Properties.Resources.Quaneno_Gui_Wpf_Core_CommandType_Message_zh_CN },
                    { "zh-TW", Properties.Resources.Quaneno_Gui_Wpf_Core_CommandType_Message_zh_TW }
                })
            },
            {
                MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME,
                new MessageCollection(new Dictionary<string, string>
                {
                    { "en-US", Properties.Resources.Quaneno_Gui_Wpf_Core_CommandType_ToolTip_Message_en_US },
                    { "zh-CN", Properties.Resources.Quaneno_Gui_Wpf_Core_CommandType_ToolTip_Message_zh_CN },
                    { "zh-TW", Properties.Resources.Quaneno_Gui_Wpf_Core_CommandType_ToolTip_Message_zh_TW }
                })
            },
            {
                MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME,
                new MessageCollection(new Dictionary<string, string>
                {
                    { "en-US", Properties.Resources.Quaneno_Gui_Wpf_Core_CommandType_ToolBarToolTip_Message_en_US },
                    { "zh-CN", Properties.Resources.Quaneno_Gui_Wpf_Core_CommandType_ToolBarToolTip_Message_zh_CN },
                    { "zh-TW", Properties.Resources.Quaneno_Gui_Wpf_Core_CommandType_ToolBarToolTip_Message_zh_TW }
                })
            }
        };

        // Each table is switched to the current thread culture before any text is read, so items
        // are created in the UI language.
        foreach (var collection in _collections)
        {
            collection.Value.ChangeCulture(Thread.CurrentThread.CurrentCulture);
        }

        // Every enum value gets an item, even values with no text or gesture. A missing title
        // falls back to the value's description, and missing tooltips fall back to empty.
        // string.Format with a single empty argument turns any {0} in the title into nothing, so
        // braces in a title must form valid format items. Every item starts enabled.
        foreach (var type in Enum.GetValues(typeof(CommandType)))
        {
            Add((CommandType)type, new ContextMenuItem
            {
                Title = string.Format(_collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) 
                    ? _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[type.ToString()]
                    : ((Enum)type).GetDescription(), string.Empty),
                ToolTip = _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) 
                    ? _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[type.ToString()]
                    : string.Empty,
                ToolBarToolTip = _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) 
                    ? _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[type.ToString()]
                    : string.Empty,
                InputGesture = CommandWords.GetInputGesture((CommandType)type),
                Command = collections.ContainsKey((CommandType)type) ? collections[(CommandType)type] : null,
                IsEnabled = true
            });
        }
    }

    /// <summary>
    /// Call this after changing Thread.CurrentThread.CurrentCulture. Only tables whose culture is
    /// unset or has a different LCID are switched, so a repeated call with the same culture skips
    /// the switch.
    /// </summary>
    internal void LanguageChange()
    {
        foreach (var collection in _collections.Where(collection => collection.Value.CultureInfo == null
                 || collection.Value.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID))
        {
            collection.Value.ChangeCulture(Thread.CurrentThread.CurrentCulture);
        }

        // Only keys already in the dictionary are updated. The existing ContextMenuItem objects
        // are changed rather than replaced, so each setter raises PropertyChanged for its
        // bindings. InputGesture, Command and IsEnabled stay as they were.
        foreach (var type in Enum.GetValues(typeof(CommandType)).Cast<CommandType>().Where(ContainsKey))
        {
            this[type].Title = string.Format(_collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) 
                ? _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[type.ToString()]
                : type.GetDescription(), string.Empty);
            this[type].ToolTip = _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) 
                ? _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[type.ToString()]
                : string.Empty;
            this[type].ToolBarToolTip = _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) 
                ? _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[type.ToString()]
                : string.Empty;
        }
    }
}
