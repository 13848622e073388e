/*
 * Builds a dictionary that maps every MenuItemType value to a ContextMenuItem, taking titles and
 * tooltips from three localized message collections. The constructor loads the collections,
 * switches them to the current thread culture, and creates each item with its gesture, command and
 * visibility from MenuItemWords. It then calls LinkInformation to fill the placeholder in the
 * logic-analyzer CSV import tooltip. LanguageChange reloads only the collections whose culture
 * differs and rewrites the texts, then fills the same placeholder again. Commands, gestures and
 * visibility are set only at construction.
 */
using Quaneno.Globalization;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Signal;
using Quaneno.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Quaneno.Quick_IO.Core
{
    public class ContextMenuItemDictionary : ObservableDictionary<MenuItemType, ContextMenuItem>
    {
        private readonly Dictionary<string, MessageCollection> _collections;
        /// <summary>
        /// Each key is the enum's full type name plus a suffix. The same string is the dictionary
        /// key and the resource name passed to GuiFactory.GetResourcesString.
        /// </summary>
        private readonly string MENUITEM_TYPE_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName + ".";
        private readonly string MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName + ".ToolTip.";
        private readonly string MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName + ".ToolBarToolTip.";

        public ContextMenuItemDictionary(ViewModel viewModel)
        {
            _collections = new Dictionary<string, MessageCollection>
            {
                { MENUITEM_TYPE_COLLECTION_KEY_NAME, new MessageCollection(GuiFactory.GetResourcesString(MENUITEM_TYPE_COLLECTION_KEY_NAME)) },
                { MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME, new MessageCollection(GuiFactory.GetResourcesString(MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME)) },
                { MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME, new MessageCollection(GuiFactory.GetResourcesString(MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME)) }
            };
            foreach (var collection in _collections)
            {
                // Every collection is switched to the current thread culture once before any text
                // is read.
                collection.Value.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }
            foreach (MenuItemType type in Enum.GetValues(typeof(MenuItemType)))
            {
                var key_gesture = MenuItemWords.GetInputGesture(type);
                // A gesture that uses the Windows modifier is rebuilt with Alt and the same key,
                // so Windows+S becomes Alt+S. Gestures with other modifiers are kept unchanged.
                if (key_gesture != null && key_gesture.Modifiers == System.Windows.Input.ModifierKeys.Windows)
                {
                    key_gesture = new System.Windows.Input.KeyGesture(key_gesture.Key, System.Windows.Input.ModifierKeys.Alt);
                }
                // The title is the localized text for the enum name if present, otherwise the
                // enum's description. "Quick-IO" is then passed to string.Format for {0}, so
                // "About {0}" becomes "About Quick-IO". Tooltips with no localized text are empty
                // strings.
                Add(type, new ContextMenuItem
                {
                    Title = string.Format(_collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) ? _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[type.ToString()] : type.GetDescription(), "Quick-IO"),
                    ToolTip = _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) ? _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[type.ToString()] : string.Empty,
                    ToolBarToolTip = _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) ? _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[type.ToString()] : string.Empty,
                    InputGesture = key_gesture,
                    Command = MenuItemWords.GetCommand(type, viewModel),
                    Visibility = MenuItemWords.GetVisibility(type),
                });
            }
            LinkInformation();
        }

        internal void LanguageChange()
        {
            // Only collections with no culture yet, or whose culture LCID differs from the current
            // thread's, are reloaded. Collections already in the current language are skipped.
            foreach (var collection in _collections.Where(collection => collection.Value.CultureInfo is null || collection.Value.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID))
            {
                collection.Value.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }
            // The Where(ContainsKey) filter skips enum values that have no entry in the
            // dictionary, so the indexer below always finds its key.
            foreach (var type in ((IEnumerable)Enum.GetValues(typeof(MenuItemType))).Cast<MenuItemType>().Where(ContainsKey))
            {
                this[type].Title = string.Format(_collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) ? _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[type.ToString()] : type.GetDescription(), "Quick-IO");
                // The tooltip is reset to the raw localized template here. Because of this,
                // LinkInformation has an unfilled {0} to format again after every language change.
                this[type].ToolTip = _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) ? _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[type.ToString()] : string.Empty;
                this[type].ToolBarToolTip = _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) ? _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[type.ToString()] : string.Empty;
            }
            LinkInformation();
        }

        private void LinkInformation()
        {
            if (ContainsKey(MenuItemType.ImportLogicAnalyzerCsv))
            {
                // Runs after ToolTip has been set from the template, which holds at both call
                // sites. The supported tool names are joined with "/", so tools A and B turn "{0}
                // files" into "A/B files".
                this[MenuItemType.ImportLogicAnalyzerCsv].ToolTip = string.Format(this[MenuItemType.ImportLogicAnalyzerCsv].ToolTip, string.Join("/", SignalFileManager.SupportLogicAnalyzerTool));
            }
        }
    }
}
