/*
 * Holds the bindable data for menu entries and builds one entry per MenuItemType value with
 * localized texts. ContextMenuItemDictionary loads three message collections, one each for titles,
 * tooltips and toolbar tooltips, and switches each to the current thread culture. It then fills
 * one ContextMenuItem per enum member, taking each text from a collection when that collection has
 * the member's name as a key and falling back otherwise. Gesture, command and visibility come from
 * MenuItemWords and are set only at construction. After the thread culture changes, LanguageChange
 * must be called to push new texts into the existing items, whose change notifications update the
 * bound UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Quaneno.Globalization;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// メニューアイテム情報
    /// </summary>
    public class ContextMenuItem : NotifyData
    {
        #region Field
        private bool _isEnabled;
        private ICommand _command;
        private string _toolBarToolTip;
        private string _toolTip;
        private string _title;
        private Visibility _visibility;
        #endregion

        #region Property
        /// <summary>
        /// メニューのタイトル
        /// </summary>
        public string Title
        {
            get => _title;
            // Raises a change on every set, even when the value is unchanged, unlike IsEnabled and
            // Command below, which notify only on a real change.
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }
        /// <summary>
        /// メニューの説明
        /// </summary>
        public string ToolTip
        {
            get => _toolTip;
            set
            {
                _toolTip = value;
                OnPropertyChanged("ToolTip");
            }
        }
        /// <summary>
        /// Tooltip text for the toolbar, filled from its own message collection and left empty when
        /// that collection has no entry for the item.
        /// </summary>
        public string ToolBarToolTip
        {
            get => _toolBarToolTip;
            set
            {
                _toolBarToolTip = value;
                OnPropertyChanged("ToolBarToolTip");
            }
        }

        /// <summary>
        /// 表示状態
        /// </summary>
        public Visibility Visibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                OnPropertyChanged("Visibility");
            }
        }
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // Comparing first keeps repeated assignments of the same value from raising
                // notifications.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }

        }

        /// <summary>
        /// コマンド
        /// </summary>
        public ICommand Command
        {
            get => _command;
            set
            {
                // For ICommand this compares references, so only assigning a different instance
                // raises Command.
                if (_command != value)
                {
                    _command = value;
                    OnPropertyChanged("Command");
                }
            }
        }
        /// <summary>
        /// コマンドパラメータ
        /// </summary>
        public object CommandParameter { get; set; }

        /// <summary>
        /// キー操作情報
        /// </summary>
        public InputGesture InputGesture { get; set; }
        /// <summary>
        /// キー操作情報
        /// </summary>
        public string InputGestureText => (InputGesture as KeyGesture)?.DisplayString ?? string.Empty;
        #endregion
    }
}
namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// メニューアイテム情報
    /// </summary>
    public class ContextMenuItemDictionary : ObservableDictionary<MenuItemType, ContextMenuItem>
    {
        // ReSharper disable InconsistentNaming
        private readonly string MENUITEM_TYPE_COLLECTION_KEY_NAME;
        private readonly string MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME;
        private readonly string MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME;
        // ReSharper restore InconsistentNaming
        private readonly Dictionary<string, MessageCollection> _collections;

        /// <summary>
        /// The view model is only handed on to MenuItemWords.GetCommand, so each item's command is
        /// bound to it.
        /// </summary>
        public ContextMenuItemDictionary(ViewModel viewModel)
        {
            // Each name is the enum's full type name plus a dot, with ToolTip or ToolBarToolTip
            // inserted for the other two; the same string is both the key into _collections and
            // the resource name given to GuiFactory.GetResourcesString.
            this.MENUITEM_TYPE_COLLECTION_KEY_NAME = $@"{typeof(MenuItemType).FullName}.";
            this.MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME = $@"{typeof(MenuItemType).FullName}.ToolTip.";
            this.MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME = $@"{typeof(MenuItemType).FullName}.ToolBarToolTip.";

            this._collections = new Dictionary<string, MessageCollection>
            {
                {
                    this.MENUITEM_TYPE_COLLECTION_KEY_NAME,
                    new MessageCollection(GuiFactory.GetResourcesString(this.MENUITEM_TYPE_COLLECTION_KEY_NAME))
                },
                {
                    this.MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME,
                    new MessageCollection(GuiFactory.GetResourcesString(this.MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME))
                },
                {
                    this.MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME,
                    new MessageCollection(GuiFactory.GetResourcesString(this.MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME))
                }
            };
            // The collections are switched to the current thread culture before any text is read,
            // so the first fill already uses that language.
            foreach (var collection in this._collections)
                collection.Value.ChangeCulture(Thread.CurrentThread.CurrentCulture);

            // Keys within each collection are the member's ToString name, so renaming an enum
            // member also changes which resource entry it reads.
            foreach (MenuItemType value in Enum.GetValues(typeof(MenuItemType)))
            {
                // Title falls back to the member's description when the collection lacks the name;
                // either way it goes through string.Format with the fixed name string as argument
                // 0, so a text with braces that are not a valid placeholder throws
                // FormatException. Tooltips fall back to an empty string. IsEnabled is set to
                // true, which raises a notification because the field starts out false.
                this.Add(value, new ContextMenuItem
                {
                    Title = string.Format(
                        this._collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString())
                            ? 
                            this._collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[value.ToString()]
                            :
                            value.GetDescription(), @"SPI_Encoder"),
                    ToolTip = this._collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString())
                            ?
                            this._collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[value.ToString()]
                            :
                            string.Empty,
                    ToolBarToolTip = this._collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString())
                            ?
                            this._collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[value.ToString()]
                            :
                            string.Empty,
                    InputGesture = MenuItemWords.GetInputGesture(value),
                    Command = MenuItemWords.GetCommand(value, viewModel),
                    Visibility = MenuItemWords.GetVisibility(value),
                    IsEnabled = true
                });
            }
        }
        /// <summary>
        /// Only collections whose culture is unset or whose LCID differs from the current thread
        /// culture are switched again; a repeated call with no culture change switches none but
        /// still reassigns every text.
        /// </summary>
        internal void LanguageChange()
        {
            var collections =
                this._collections.Where(
                collection => collection.Value.CultureInfo == null || collection.Value.CultureInfo.LCID != Thread.CurrentThread.CurrentCulture.LCID);
            foreach (var collection in collections)
                collection.Value.ChangeCulture(Thread.CurrentThread.CurrentCulture);
            // The ContainsKey filter skips members no longer in the dictionary, so the indexer
            // below never looks up a missing key. Commands, gestures and visibility are not
            // touched here.
            var enums = Enum.GetValues(typeof(MenuItemType)).Cast<MenuItemType>().Where(this.ContainsKey);
            foreach (var value in enums)
            {
                // As in the constructor, the product name is passed as the format argument for a
                // title text containing {0}.
                this[value].Title = string.Format(
                    this._collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString())
                        ?
                        this._collections[MENUITEM_TYPE_COLLECTION_KEY_NAME].Items[value.ToString()]
                        :
                        value.GetDescription(), @"SPI_Encoder");
                // Tooltips use the same fallback as the constructor: empty when the current
                // collection has no entry.
                this[value].ToolTip =
                    this._collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString())
                        ?
                        this._collections[MENUITEM_TYPE_TOOLTIP_COLLECTION_KEY_NAME].Items[value.ToString()]
                        :
                        string.Empty;
                this[value].ToolBarToolTip =
                    this._collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items.ContainsKey(value.ToString())
                        ?
                        this._collections[MENUITEM_TYPE_TOOLBAR_TOOLTIP_COLLECTION_KEY_NAME].Items[value.ToString()]
                        :
                        string.Empty;
            }
        }
    }
}
