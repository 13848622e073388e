/*
 * Builds the menu entries for every MenuItemType value once, at construction, and keeps their
 * texts in step with the thread's culture. Three localized message collections, one per text kind,
 * are loaded under keys formed from the enum's full name. Each entry's text comes from its
 * collection when the member's name is found there, and otherwise from MenuItemWords or the enum
 * description. LanguageChange must be called after the thread culture changes, since nothing here
 * watches for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Quaneno.Globalization;
using Quaneno.OTP_Writing_Times.Factory;
using Quaneno.Util;

namespace Quaneno.OTP_Writing_Times.Core
{
    /// <summary>
    /// One menu entry per MenuItemType, with title and tooltips from the localized message
    /// collections and the command from MenuItemWords.
    /// </summary>
    public class ContextMenuItemDictionary : ObservableDictionary<MenuItemType, ContextMenuItem>
    {
        private readonly Dictionary<string, MessageCollection> _collections;
        /// <summary>
        /// These strings are both the resource names handed to GuiFactory and the keys of
        /// _collections; if two were equal, the dictionary initializer would throw
        /// ArgumentException.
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
            // Each collection is switched to the current thread's culture before any text is read,
            // so the first titles are already localized.
            foreach (var collection in _collections)
            {
                collection.Value.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }
            foreach (MenuItemType type in Enum.GetValues(typeof(MenuItemType)))
            {
                // Gesture, command and visibility are set only here; LanguageChange refreshes the
                // three texts alone.
                Add(type, new ContextMenuItem
                {
                    Title = GetText(MENUITEM_TYPE_COLLECTION_KEY_NAME, type, type.GetDescription()),
                    ToolTip = GetText(MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME, type, MenuItemWords.GetToolTip(type)),
                    ToolBarToolTip = GetText(MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME, type, MenuItemWords.GetToolBarToolTip(type)),
                    InputGesture = MenuItemWords.GetInputGesture(type),
                    Command = MenuItemWords.GetCommand(type, viewModel),
                    Visibility = MenuItemWords.GetVisibility(type),
                    Enabled = true
                });
            }
        }

        /// <summary>
        /// Reloads the collections whose culture differs from the thread's, then the titles and
        /// tooltips.
        /// </summary>
        internal void LanguageChange()
        {
            // A collection whose culture is unset or has a different LCID from the thread's is
            // reloaded. One that already matches is left as is, so a repeat call with no culture
            // change reloads nothing.
            foreach (var collection in _collections.Where(collection => collection.Value.CultureInfo == null || collection.Value.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID))
            {
                collection.Value.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }
            // Where(ContainsKey) skips any enum value whose entry has been removed, so the indexer
            // below cannot throw KeyNotFoundException.
            foreach (MenuItemType type in Enum.GetValues(typeof(MenuItemType)).Cast<MenuItemType>().Where(ContainsKey))
            {
                this[type].Title = GetText(MENUITEM_TYPE_COLLECTION_KEY_NAME, type, type.GetDescription());
                this[type].ToolTip = GetText(MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME, type, MenuItemWords.GetToolTip(type));
                this[type].ToolBarToolTip = GetText(MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME, type, MenuItemWords.GetToolBarToolTip(type));
            }
        }

        /// <summary>
        /// type.ToString() gives the member's name, which is the lookup key in the collection's
        /// Items; when that key is absent, defaultText is returned unchanged.
        /// </summary>
        private string GetText(string collectionKey, MenuItemType type, string defaultText)
            => _collections[collectionKey].Items.ContainsKey(type.ToString()) ? _collections[collectionKey].Items[type.ToString()] : defaultText;
    }
}
