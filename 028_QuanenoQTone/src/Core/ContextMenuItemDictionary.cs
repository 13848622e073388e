/*
 * Builds one ContextMenuItem for every MenuItemType value and keeps their texts in step with the
 * current culture. Three message collections are loaded from resources, keyed by prefixes built
 * from MenuItemType's full name. An item's title, tooltip and toolbar tooltip are looked up in
 * these by the enum name, falling back to the enum description or MenuItemWords when a key is
 * missing. The constructor also asks MenuItemWords for each item's gesture, its command (bound to
 * the given view model) and its visibility (by chip series). LanguageChange, called after the
 * thread culture changes, reloads only the collections whose culture differs and rewrites the
 * three texts of each entry still present.
 */
using Quaneno.Globalization;
using Quaneno.QTone.Gui;
using Quaneno.Util;
using Quaneno.QTone.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
namespace Quaneno.QTone.Core
{
    /// <summary>
    /// 以 dictionary 的方式來儲存 Application 中的 共用功能 mapping 至 
    /// context menu
    /// </summary>
    public class ContextMenuItemDictionary : ObservableDictionary<MenuItemType, ContextMenuItem>
    {
        /// <summary>
        /// 記錄了各個功能所需要的 message dictionary
        /// </summary>
        private readonly Dictionary<string, MessageCollection> _collections;

        /// <summary>
        /// 記錄 Application 內的共用功能, 此值會指向 MenuItemType.ToString()
        /// </summary>
        private readonly string MENUITEM_TYPE_COLLECTION_KEY_NAME;

        /// <summary>
        /// 記錄 Application 內的共用功能的 ToolTip 值, 此值會指向 MenuItemType.ToolTip.ToString()
        /// </summary>
        private readonly string MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME;

        /// <summary>
        /// 記錄 Application 內的共用功能的 ToolTip 值, 此值會指向 MenuItemType.ToolBarToolTip.ToString()
        /// </summary>
        private readonly string MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME;

        /// <summary>
        /// The three prefix fields must be set before _collections, since they serve both as its
        /// keys and as the resource names passed to GuiFactory.
        /// </summary>
        public ContextMenuItemDictionary(ViewModel viewModel, ChipSeries chipSeries)
        {
            MENUITEM_TYPE_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName + ".";

            MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME = string.Concat(typeof(MenuItemType).FullName, ".ToolTip.");

            MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME = string.Concat(typeof(MenuItemType).FullName, ".ToolBarToolTip.");

            _collections = new Dictionary<string, MessageCollection>
            {
                {MENUITEM_TYPE_COLLECTION_KEY_NAME, new MessageCollection(GuiFactory.GetResourcesString(MENUITEM_TYPE_COLLECTION_KEY_NAME))},
                {MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME, new MessageCollection(GuiFactory.GetResourcesString(MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME))},
                {MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME, new MessageCollection(GuiFactory.GetResourcesString(MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME))}
            };

            // Every entry starts enabled. Only the three text properties are refreshed later by
            // LanguageChange, so the command, gesture and visibility stay as built here.
            foreach (var item in Enum.GetValues(typeof(MenuItemType)))
            {
                MenuItemType type = (MenuItemType) item;
                this.Add(type, new ContextMenuItem
                {
                    Title = _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) ? _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[type.ToString()] : type.GetDescription(),
                    ToolTip = _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) ? _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[type.ToString()] : MenuItemWords.GetToolTip(type),
                    ToolBarToolTip = _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(type.ToString()) ? _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[type.ToString()] : MenuItemWords.GetToolBarToolTip(type),
                    InputGesture = MenuItemWords.GetInputGesture(type),
                    Command = MenuItemWords.GetCommand(type, viewModel),
                    Visibility = MenuItemWords.GetVisibility(type, chipSeries),
                    IsEnabled = true
                });
            }
        }

        #region Internal Method
        /// <summary>
        /// 外部呼叫 Language 切換時, 該變 collections 內的資源語系
        /// 該變 ContextMenuItem 的內容
        /// </summary>
        internal void LanguageChange()
        {
            // A collection with no culture yet, or one whose LCID differs from the current thread
            // culture, is switched; collections already matching are not reloaded.
            foreach (var collection in this._collections.Where(collection => collection.Value.CultureInfo == null || collection.Value.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID))
            {
                collection.Value.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            }

            //get menuitem content
            foreach (MenuItemType key in Enum.GetValues(typeof(MenuItemType)).Cast<MenuItemType>().Where(ContainsKey))
            {
                // Uses the same lookup-with-fallback as the constructor: a missing resource key
                // falls back to the enum description, so a partly translated resource still yields
                // a title.
                this[key].Title = _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(key.ToString()) ? _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[key.ToString()] : key.GetDescription();

                this[key].ToolTip = _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(key.ToString()) ? _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[key.ToString()] : MenuItemWords.GetToolTip(key);

                this[key].ToolBarToolTip = _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(key.ToString()) ? _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[key.ToString()] : MenuItemWords.GetToolBarToolTip(key);
            }
        }

        #endregion 
    }
}
