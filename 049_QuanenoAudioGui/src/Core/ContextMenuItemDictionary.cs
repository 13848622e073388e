/*
 * Maps every MenuItemType value to a ContextMenuItem whose title and tooltips come from localized
 * message collections, with the enum's own texts as fallback. The constructor loads three
 * collections (titles, tooltips, toolbar tooltips) for the current thread culture. It then creates
 * one entry per enum value, binding its command to the supplied view model. LanguageChange is
 * called after the thread culture changes; it reloads outdated collections and rewrites the texts
 * of existing entries in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Globalization;
using Quaneno.Util;

namespace Quaneno.Audio.Gui.Core
{
    public class ContextMenuItemDictionary<T> : ObservableDictionary<MenuItemType, ContextMenuItem>
    {
        /// <summary>
        /// Keyed by the three prefixes below; the Items of each collection are keyed by enum member
        /// name.
        /// </summary>
        private readonly Dictionary<String, MessageCollection> _collections;
        private readonly String MENUITEM_TYPE_COLLECTION_KEY_NAME;

        private readonly String MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME;
        private readonly String MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME;
        public ContextMenuItemDictionary(T viewModel)
        {
            // Each prefix is the enum's full name plus a suffix, e.g.
            // "Quaneno.Audio.Gui.Core.MenuItemType.ToolTip.". Each must equal a case label in
            // MessageFactory.GetResourcesString, or that collection gets the empty default
            // document.
            MENUITEM_TYPE_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName + ".";
            MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName + ".ToolTip.";
            MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName + ".ToolBarToolTip.";
            _collections = new Dictionary<string, MessageCollection>()
                {
                    {
                        MENUITEM_TYPE_COLLECTION_KEY_NAME, new MessageCollection(
                            MENUITEM_TYPE_COLLECTION_KEY_NAME.GetResourcesString())
                        },
                    {
                        MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME, new MessageCollection(
                            MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME.GetResourcesString())
                        },
                    {
                        MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME, new MessageCollection(
                            MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME.GetResourcesString())
                        },
                };
            // Cultures are set before any lookup, so the first texts already match the current UI
            // language.
            foreach (var collection in _collections)
                collection.Value.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            // For a member named X, the title is the title collection's Items["X"] when present,
            // otherwise the enum's description; the two tooltips follow the same pattern using
            // their own collections and fallbacks.
            foreach (MenuItemType itemType
                in Enum.GetValues(typeof(MenuItemType)))
                this.Add(itemType, new ContextMenuItem()
                    {
                        Title = _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(itemType.ToString()) ? _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[itemType.ToString()] : itemType.GetDescription(),
                        ToolTip = _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(itemType.ToString()) ? _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[itemType.ToString()] : itemType.GetToolTip(),
                        ToolBarToolTip = _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(itemType.ToString()) ? _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[itemType.ToString()] : itemType.GetToolBarToolTip(),
                        InputGesture = itemType.GetInputGesture(),
                        Command = itemType.GetCommand(viewModel),
                        Visibility = itemType.GetVisibility(),
                        Enabled = true,
                    });
        }
        internal void LanguageChange()
        {
            // Only collections with no culture yet, or with a different LCID, are reloaded, so
            // repeated calls with an unchanged culture skip the resource work.
            foreach (var collection in _collections.Where(collection => collection.Value.CultureInfo == null || collection.Value.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID))
                collection.Value.ChangeCulture(Thread.CurrentThread.CurrentCulture);

            // Entries removed from the dictionary are skipped rather than added again. Gesture,
            // command and visibility are left as they were, and the setters notify bound menus
            // only for texts that actually changed.
            foreach (var itemType in Enum.GetValues(typeof(MenuItemType)).Cast<MenuItemType>().Where(ContainsKey))
            {
                base[itemType].Title = _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(itemType.ToString()) ? _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[itemType.ToString()] : itemType.GetDescription();
                base[itemType].ToolTip = _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(itemType.ToString()) ? _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[itemType.ToString()] : itemType.GetToolTip();
                base[itemType].ToolBarToolTip = _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(itemType.ToString()) ? _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[itemType.ToString()] : itemType.GetToolBarToolTip();
            }
        }
    }
}
