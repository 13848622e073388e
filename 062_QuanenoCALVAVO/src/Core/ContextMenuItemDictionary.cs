/*
 * Builds one ContextMenuItem for every MenuItemType value, keyed by that value. Each item's title,
 * tooltip and toolbar tooltip come from three message collections, and its gesture, command and
 * visibility come from MenuItemWords. The constructor loads the three collections, switches them
 * to the current thread culture, and then fills the dictionary. ChangeLanguage later re-cultures
 * any collection that no longer matches the thread culture and rewrites only the three text
 * properties of existing entries.
 */
using Quaneno.Globalization;
using Quaneno.CALVAVO.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// 語系選單字典
    /// </summary>
    internal class ContextMenuItemDictionary : ObservableDictionary<MenuItemType, ContextMenuItem>
    {
        /// <summary>
        /// 語系選單資源字典
        /// </summary>
        private readonly Dictionary<string, MessageCollection> COLLECTION;
        /// <summary>
        /// 獲取選單項目標題資源字典集合名稱
        /// </summary>
        private readonly string MENUITEM_TYPE_COLLECTION_KEY_NAME;
        /// <summary>
        /// 獲取選單項目提示集合名稱
        /// </summary>
        private readonly string MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME;
        /// <summary>
        /// 獲取選單項目工具條提示集合名稱
        /// </summary>
        private readonly string MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME;

        /// <summary>
        /// 語系選單字典
        /// </summary>
        /// <param name="viewModel">視圖模型</param>
        public ContextMenuItemDictionary(ViewModel viewModel)
        {
            // Each of the three key prefixes is the enum's full type name plus a dot-ended suffix,
            // for example ".ToolTip.". The same string serves as the COLLECTION key and as the
            // name passed to GetResourcesString.
            MENUITEM_TYPE_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName + ".";
            MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName +".ToolTip.";
            MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName + ".ToolBarToolTip.";
            COLLECTION = new Dictionary<string, MessageCollection>()
            {
                { MENUITEM_TYPE_COLLECTION_KEY_NAME, new MessageCollection(GuiUtil.GetResourcesString(MENUITEM_TYPE_COLLECTION_KEY_NAME)) },
                { MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME, new MessageCollection(GuiUtil.GetResourcesString(MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME)) },
                { MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME, new MessageCollection(GuiUtil.GetResourcesString(MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME)) },
            };
            // This runs before the loop below so that the Items the loop reads come from the
            // current thread culture.
            foreach (MessageCollection collection in COLLECTION.Values) { collection.ChangeCulture(Thread.CurrentThread.CurrentCulture); }
            foreach (MenuItemType key in Enum.GetValues(typeof(MenuItemType)))
            {
                // The title text goes through string.Format with the program name as argument {0},
                // so a stored title such as "About {0}" becomes "About CALVAVO". A missing title
                // key falls back to the enum's description, and a missing tooltip becomes an empty
                // string. A literal brace in a title must be doubled, or Format throws.
                Add(key, new ContextMenuItem()
                {
                    Title = string.Format(COLLECTION[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(key.ToString()) ? COLLECTION[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[key.ToString()] : key.GetDescription(),"CALVAVO"),
                    ToolTip = COLLECTION[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(key.ToString()) ? COLLECTION[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[key.ToString()] : string.Empty,
                    ToolBarToolTip = COLLECTION[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(key.ToString()) ? COLLECTION[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[key.ToString()] : string.Empty,
                    InputGesture = MenuItemWords.GetInputGesture(key),
                    Command = MenuItemWords.GetCommand(key, viewModel),
                    Visibility =  MenuItemWords.GetVisibility(key),
                    IsEnabled = true
                });
            }
        }

        /// <summary>
        /// 改變語系
        /// </summary>
        internal void ChangeLanguage()
        {
            // Only collections with no culture yet, or whose LCID differs from the thread
            // culture's, get ChangeCulture. Calling this twice without a culture change therefore
            // switches nothing the second time.
            foreach (MessageCollection collection in COLLECTION.Where(collection => collection.Value.CultureInfo == null || collection.Value.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID).Select(collection => collection.Value)) 
            {
                collection.ChangeCulture(Thread.CurrentThread.CurrentCulture); 
            }
            // This runs after the collections are updated so that the new texts are read, and it
            // touches only enum values present as keys. Command, InputGesture, Visibility and
            // IsEnabled keep their constructor values.
            foreach (MenuItemType key in Enum.GetValues(typeof(MenuItemType)).Cast< MenuItemType>().Where(ContainsKey))
            {
                this[key].Title = string.Format(COLLECTION[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(key.ToString()) ? COLLECTION[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[key.ToString()] : key.GetDescription(), "CALVAVO");
                this[key].ToolTip = COLLECTION[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(key.ToString()) ? COLLECTION[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[key.ToString()] : string.Empty;
                this[key].ToolBarToolTip = COLLECTION[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(key.ToString()) ? COLLECTION[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[key.ToString()] : string.Empty;
            }
        }
    }
}
