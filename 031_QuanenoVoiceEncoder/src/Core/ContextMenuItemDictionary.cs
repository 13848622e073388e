/*
 * Holds one ContextMenuItem per MenuItemType member. Each item's title, tooltip and toolbar
 * tooltip come from three localized message collections, and each falls back to the enum
 * description or MenuItemWords defaults when a collection lacks the member name. The constructor
 * fills every entry once, including gesture, command, visibility and enabled state. LanguageChange
 * must run after the thread culture changes. It re-cultures only the stale collections and
 * rewrites just the three text properties of entries still present.
 */
using System.Collections.Generic;
using System.Globalization;

using Quaneno.Globalization;
using Quaneno.Util;

using Quaneno.VoiceEncoder.Core;

using System.Linq;
using System;
using System.Resources;

namespace Quaneno.VoiceEncoder.Core
{
    #region　ContextMenuItemDictionary

    public class ContextMenuItemDictionary : ObservableDictionary<MenuItemType, ContextMenuItem>
    {
        #region 成員宣告

        /// <summary>
        /// 語系集合字典。
        /// </summary>
        private readonly Dictionary<string, MessageCollection> _collections;

        /// <summary>
        /// 字串語系集合名稱。
        /// </summary>
        private readonly string MENUITEM_TYPE_COLLECTION_KEY_NAME;

        /// <summary>
        /// 工具提示語系集合名稱。
        /// </summary>
        private readonly string MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME;

        /// <summary>
        /// 工具列提示語系集合名稱。
        /// </summary>
        private readonly string MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME;

        #endregion

        #region 建構函式

        public ContextMenuItemDictionary(VoiceEncoder.ViewModel viewModel)
        {
            #region 成員羅列

            // Prefixes are MenuItemType's full name plus a suffix. Inside each collection, entries
            // are looked up by the enum member name from value.ToString().
            MENUITEM_TYPE_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName + ".";
            MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName + ".ToolTip.";
            MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName + ".ToolBarToolTip.";

            _collections = new Dictionary<string, MessageCollection>
            {
                { MENUITEM_TYPE_COLLECTION_KEY_NAME, new MessageCollection(GuiFactory.GetResourcesString(MENUITEM_TYPE_COLLECTION_KEY_NAME)) },
                { MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME, new MessageCollection(GuiFactory.GetResourcesString(MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME)) },
                { MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME, new MessageCollection(GuiFactory.GetResourcesString(MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME)) }
            };

            #endregion

            #region 設定語系集合

            // Every collection is switched to the thread's current culture before any Items lookup
            // in the loop below.
            foreach (var collection in _collections)
            {
                collection.Value.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
            }

            #endregion

            #region 設定字典集合

            foreach (MenuItemType value in Enum.GetValues(typeof(MenuItemType)))
            {
                // Each text uses the collection entry when the member name is a key and the
                // fallback otherwise. InputGesture, Command and Visibility come only from
                // MenuItemWords, and every item starts enabled.
                Add(value, new ContextMenuItem()
                    {
                        Title = (_collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString())
                                    ? _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[value.ToString()]
                                    : value.GetDescription()),
                        ToolTip = (_collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString())
                                    ? _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[value.ToString()]
                                    : MenuItemWords.GetToolTip(value)),
                        ToolBarToolTip = (_collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString())
                                    ? _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[value.ToString()]
                                    : MenuItemWords.GetToolBarToolTip(value)),
                        InputGesture = MenuItemWords.GetInputGesture(value),
                        Command = MenuItemWords.GetCommand(value, viewModel),
                        Visibility = MenuItemWords.GetVisibility(value),
                        Enabled = true
                    });
            }

            #endregion
        }

        #endregion

        #region 語系改變

        /// <summary>
        /// Call after the thread culture has changed. This method leaves the dictionary's keys and
        /// the non-text properties untouched.
        /// </summary>
        internal void LanguageChange()
        {
            #region 判斷需要改變的語系集合
            // Only collections with no culture, or a culture whose LCID differs from the thread's,
            // are switched. Two cultures with the same LCID count as unchanged.
            foreach (var collection in _collections.Where(collection => collection.Value.CultureInfo == null || collection.Value.CultureInfo.LCID != System.Threading.Thread.CurrentThread.CurrentCulture.LCID))
            {
                collection.Value.ChangeCulture(System.Threading.Thread.CurrentThread.CurrentCulture);
            }
            #endregion

            #region 修改需要改變的字典集合
            // Where(ContainsKey) skips members whose entries were removed after construction, so
            // the indexer below cannot throw for a missing key.
            foreach (MenuItemType value in Enum.GetValues(typeof(MenuItemType))
                                            .Cast<MenuItemType>()
                                            .Where(ContainsKey))
            {
                // The existing ContextMenuItem objects are updated in place. InputGesture,
                // Command, Visibility and Enabled keep their values.
                this[value].Title = (_collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString())
                                    ? _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[value.ToString()]
                                    : value.GetDescription());
                this[value].ToolTip = (_collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString())
                                    ? _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[value.ToString()]
                                    : MenuItemWords.GetToolTip(value));
                this[value].ToolBarToolTip = (_collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString())
                                    ? _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[value.ToString()]
                                    : MenuItemWords.GetToolBarToolTip(value));
            }
            #endregion
        }

        #endregion
    }

    #endregion
}
