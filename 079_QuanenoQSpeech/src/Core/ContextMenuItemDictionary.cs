/*
 * Builds one context menu entry for each MenuItemType value. Its title, tooltip and toolbar
 * tooltip come from three resource message collections, whose names are the enum's full type name
 * plus a suffix. The constructor fills the dictionary once and also sets the input gesture, the
 * command from the view model and the visibility for the chip series. LanguageChange later reloads
 * the collections for the current thread culture and rewrites only the three text fields of the
 * existing entries. Commands, gestures and visibility stay as they were built.
 */
using Quaneno.QSpeech.Factory;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Globalization;
using System.Threading;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Core
{
	public class ContextMenuItemDictionary : ObservableDictionary<MenuItemType, ContextMenuItem>
	{
		/// <summary>
		/// Holds the three message collections keyed by their resource prefix; LanguageChange
		/// changes their culture in place, so the same three keys serve the whole lifetime.
		/// </summary>
		private readonly Dictionary<string, MessageCollection> _collections;
		private readonly string MENUITEM_TYPE_COLLECTION_KEY_NAME;
		private readonly string MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME;
		private readonly string MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME;

		public ContextMenuItemDictionary(ViewModel viewModel, ChipSeries chipSeries)
		{
			// Each prefix ends with a dot and names a collection; inside it, items are looked up
			// by the bare enum value name produced by string.Format("{0}", type).
			MENUITEM_TYPE_COLLECTION_KEY_NAME = typeof (MenuItemType).FullName + ".";
			MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName + ".ToolTip.";
			MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME = typeof(MenuItemType).FullName + ".ToolBarToolTip.";

			_collections =
				new Dictionary<string, MessageCollection>
					{
						{MENUITEM_TYPE_COLLECTION_KEY_NAME, new MessageCollection(GuiFactory.GetResourcesString(MENUITEM_TYPE_COLLECTION_KEY_NAME))},
						{MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME, new MessageCollection(GuiFactory.GetResourcesString(MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME))},
						{MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME, new MessageCollection(GuiFactory.GetResourcesString(MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME))}
					};

			foreach (MenuItemType type in Enum.GetValues(typeof(MenuItemType)))
			{
				Add(type,
					new ContextMenuItem
						{
							Title = _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(string.Format("{0}", type)) ? _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[string.Format("{0}", type)] : type.GetDescription(),
							ToolTip = _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(string.Format("{0}", type)) ? _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[string.Format("{0}", type)] : string.Empty,
							ToolBarToolTip = _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(string.Format("{0}", type)) ? _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[string.Format("{0}", type)] : string.Empty,
							InputGesture = MenuItemWords.GetInputGesture(type),
							Command = MenuItemWords.GetCommand(type, viewModel),
							Visibility = GuiFactory.GetVisibility(type, chipSeries),
							IsEnabled = true
						});
			}
		}

		internal void LanguageChange()
		{
			// Only collections whose culture is unset or whose LCID differs from the current
			// thread culture are switched, so a repeated call with the same culture reloads
			// nothing.
			foreach (var collection in _collections.Where(collection => collection.Value.CultureInfo == null || (collection.Value.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID)))
			{
				collection.Value.ChangeCulture(Thread.CurrentThread.CurrentCulture);
			}

			// Filtering with ContainsKey skips enum values that have no entry, so the indexer
			// below is only used for keys that exist.
			foreach (var type in ((MenuItemType[])Enum.GetValues(typeof(MenuItemType))).Where(ContainsKey))
			{
				this[type].Title = _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(string.Format("{0}", type)) ? _collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[string.Format("{0}", type)] : type.GetDescription();
				this[type].ToolTip = _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(string.Format("{0}", type)) ? _collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[string.Format("{0}", type)] : string.Empty;
				this[type].ToolBarToolTip = _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(string.Format("{0}", type)) ? _collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[string.Format("{0}", type)] : string.Empty;
			}
		}
	}
}
