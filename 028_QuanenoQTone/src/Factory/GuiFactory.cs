/*
 * Static extension helpers for the WPF front end. They load bitmaps from embedded resources, parse
 * colours, look up per-series settings and utilities, move the focus in data grids and tab pages
 * by walking child controls, map keypad matrix sizes to pin arrays, return localized string
 * tables, and read text from XML data providers. They also remember the last chip series and chip
 * body under the current user's registry key. RecordLastSeries and RecordLastBody write the values
 * that GetLastSeries and ReloadLastBody read back. A read value is applied only when it parses as
 * the enum and is among the choices passed in.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Collection;
using Quaneno.QTone.Core;
using Quaneno.QTone.Gui;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Windows = System.Windows;
namespace Quaneno.QTone.Factory
{
    /// <summary>
    /// GUI的工廠
    /// </summary>
    internal static class GuiFactory
    {
        /// <summary>
        /// 最後使用晶片本體的登錄機碼名稱
        /// </summary>
        private const string KEYNAME_QTONE_LAST_BODY = "LastBody";
        /// <summary>
        /// 取得Resources中Bitmap
        /// </summary>
        /// <param name="data">傳入的字串</param>
        /// <param name="decodePixelHeight">Decode pixel height</param>
        /// <param name="decodePixelWidth">Decode pixel width</param>
        /// <returns>Bitmap來源</returns>
        internal static BitmapImage StringToBitmapImage(this string data, int? decodePixelHeight = null, int? decodePixelWidth = null)
        {
            // GetStream returns null when no resource has this name, so the caller gets null
            // instead of an exception.
            var stream = Properties.Resources.ResourceManager.GetStream(data);
            if (stream is null)
                return null;
            else
            {
                var bitmapImage = new BitmapImage();
                #region 設定圖片
                // DecodePixelHeight and DecodePixelWidth only take effect when set between
                // BeginInit and EndInit, and EndInit starts the decode. If only one of them is
                // set, WPF keeps the aspect ratio. For example, a 200×100 image with
                // decodePixelHeight 50 decodes at 100×50.
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = stream;
                if (decodePixelHeight.HasValue)
                    bitmapImage.DecodePixelHeight = decodePixelHeight.Value;
                if (decodePixelWidth.HasValue)
                    bitmapImage.DecodePixelWidth = decodePixelWidth.Value;
                bitmapImage.EndInit();
                #endregion 
                return bitmapImage;
            }
        }
        /// <summary> 
        /// 字串轉換為顏色
        /// </summary>
        /// <param name="data">顏色字串</param>
        /// <returns>顏色</returns>
        internal static Color StringToColor(this string data)
        {
            // Accepts colour names such as "Red" and hex forms such as "#FF0000". A null
            // conversion result falls back to white instead of being unboxed.
            var color = ColorConverter.ConvertFromString(data);
            if (color is null)
                return Colors.White;
            return (Color)color;
        }
        #region 取得QTone基本資料貯存區域
        /// <summary>
        /// 取得Q-Tone IC系列設定集合
        /// </summary>
        private static ChipSeriesSettingCollection CHIP_SERIES_SETTING_COLLECTION { get { return new ChipSeriesSettingCollection(); } }
        /// <summary>
        /// 取得Q-Tone功能集合
        /// </summary>
        private static UtilityCollection UTILITY_COLLECTION { get { return new UtilityCollection(); } }
        #endregion
        #region 取得Q-Tone晶片系列資料
        /// <summary>
        /// 取得Q-Tone晶片系列的名稱
        /// </summary>
        /// <param name="series">晶片系列</param>
        /// <returns>晶片系列名稱</returns>
        internal static string GetChipSeriesTitle(this ChipSeries series)
        {
            // The property getter builds a new ChipSeriesSettingCollection on each access, so the
            // ContainsKey check and the indexer below work on separate instances. A series without
            // an entry falls back to its enum description.
            if (!CHIP_SERIES_SETTING_COLLECTION.ContainsKey(series))
                return series.GetDescription();
            return CHIP_SERIES_SETTING_COLLECTION[series].Title;
        }
        /// <summary>
        /// 取得Q-Tone晶片系列的設定
        /// </summary>
        /// <param name="series">晶片系列</param>
        /// <returns>晶片設定</returns>
        internal static AbstractSetting GetChipSeriesSetting(this ChipSeries series)
        {
            // An unknown series yields a Null_Setting object, so callers of this method never get
            // null. GetChipSeriesUtility below returns null in the same case.
            if (!CHIP_SERIES_SETTING_COLLECTION.ContainsKey(series))
                return new Null_Setting();
            return CHIP_SERIES_SETTING_COLLECTION[series];
        }
        /// <summary>
        /// 取得Q-Tone晶片系列的功能集合
        /// </summary>
        /// <param name="series">晶片系列</param>
        /// <returns>晶片功能</returns>
        internal static AbstractProjectUtility GetChipSeriesUtility(this ChipSeries series)
        {
            // Unlike GetChipSeriesSetting, a missing series returns null here, so callers must
            // check the result before use.
            if (!UTILITY_COLLECTION.ContainsKey(series))
                return null;
            return UTILITY_COLLECTION[series];
        }
        #endregion
        #region 資料表格相關
        /// <summary>
        /// 改變網格中的醜選格
        /// </summary>
        /// <param name="dataGrid">傳入的網格物件</param>
        /// <param name="rowindex">行數</param>
        /// <param name="columnIndex">列數</param>
        internal static void ChangeDataGridCurrentCell(this DataGrid dataGrid, int rowindex, int columnIndex)
        {
            // rowindex and columnIndex must lie inside Items and Columns, or the indexers throw.
            // The cell is made current first, then scrolled into view, then the selection is
            // cleared and refilled, so only this one cell ends up selected.
            dataGrid.CurrentCell = new DataGridCellInfo(dataGrid.Items[rowindex], dataGrid.Columns[columnIndex]);
            dataGrid.ScrollIntoView(dataGrid.Items[rowindex]);
            dataGrid.SelectedCells.Clear();
            dataGrid.SelectedCells.Add(dataGrid.CurrentCell);
        }
        #endregion
        #region TAB頁窗相關
        /// <summary>
        /// 選擇索引
        /// </summary>
        /// <param name="window">傳入的視窗</param>
        /// <param name="type">選單的類型</param>
        internal static void ChangeTabItem(this DependencyObject window, MenuItemType type)
        {
            // Finds every SpecialTabItem under the window whose Source binding carries a converter
            // parameter equal to the requested MenuItemType. Focusing a TabItem selects it, and
            // UpdateLayout lays out its content before the method returns. Each bound tab's
            // ConverterParameter must be a MenuItemType, or the cast throws.
            foreach (var tabItem in window.GetChildOfTypes<SpecialTabItem>().Select(tabItem => new { tabItem, binding = BindingOperations.GetBinding(tabItem, SpecialTabItem.SourceProperty) })
                .Where(d => d.binding != null && ((MenuItemType)d.binding.ConverterParameter) == type).Select(d => d.tabItem))
            {
                tabItem.Focus();
                tabItem.UpdateLayout();
            }
        }
        /// <summary>
        /// 初始化TabControl
        /// </summary>
        /// <param name="window">傳入的視窗</param>
        internal static void InitializationPinTabItem(this DependencyObject window)
        {
            // Uses the same binding filter as ChangeTabItem, fixed to MenuItemType.Options. It
            // then selects the first page of each TabControl nested inside those tabs.
            foreach (var tabItem in window.GetChildOfTypes<SpecialTabItem>().Select(tabItem => new { tabItem, binding = BindingOperations.GetBinding(tabItem, SpecialTabItem.SourceProperty) })
                .Where(d => d.binding != null && ((MenuItemType)d.binding.ConverterParameter) == MenuItemType.Options).Select(d => d.tabItem))
            {
                tabItem.InitializationPinTabItem();
            }
        }
        /// <summary>
        /// 初始化TabControl
        /// </summary>
        /// <param name="tabItem">傳入的TabItem</param>
        internal static void InitializationPinTabItem(this SpecialTabItem tabItem)
        {
            // Skips TabControls with no items. OfType drops first items that are plain data
            // objects rather than TabItem containers, so those controls are left unchanged.
            foreach (var pinTabItem in tabItem.GetChildOfTypes<TabControl>().Where(pinTabControl => pinTabControl.Items.Count > 0).Select(pinTabControl => pinTabControl.Items[0]).OfType<TabItem>())
            {
                pinTabItem.Focus();
                pinTabItem.UpdateLayout();
            }
        }
        #endregion
        #region Silverlissht相關
        /// <summary>
        /// 取消UI編輯
        /// </summary>
        /// <param name="window">傳入的視窗</param>
        internal static void CancelUiEdit(this Window window)
        {
            // Discards pending row and cell edits in every DataGrid first. Then it pushes each
            // bound TextBox's current text to its source, so text typed but not yet committed is
            // kept.
            foreach (var dataGrid in window.GetChildOfTypes<DataGrid>())
                dataGrid.CancelEdit();
            foreach (var bindingExpression in window.GetChildOfTypes<TextBox>().Select(textBox => textBox.GetBindingExpression(TextBox.TextProperty)).Where(bindingExpression => bindingExpression != null))
                bindingExpression.UpdateSource();
        }
        /// <summary>
        /// 取得矩陣組合對應的行腳位
        /// </summary>
        /// <param name="type">矩陣組合</param>
        /// <returns>腳位</returns>
        internal static PinType[] GetMatrixCombinationToRows(this MatrixCombinationType type)
        {
            // The first number of the combination selects the row pins. Two rows give ROW_PIN_0
            // and ROW_PIN_5, a third row adds ROW_PIN_1, and a fourth adds ROW_PIN_2. Any other
            // value returns an empty array, not null.
            switch (type)
            {
                case MatrixCombinationType.MATRIX_COMBINATION_2x3:
                case MatrixCombinationType.MATRIX_COMBINATION_2x4:
                    return new PinType[] { PinType.ROW_PIN_0, PinType.ROW_PIN_5 };
                case MatrixCombinationType.MATRIX_COMBINATION_3x3:
                case MatrixCombinationType.MATRIX_COMBINATION_3x4:
                    return new PinType[] { PinType.ROW_PIN_0, PinType.ROW_PIN_5, PinType.ROW_PIN_1 };
                case MatrixCombinationType.MATRIX_COMBINATION_4x3:
                case MatrixCombinationType.MATRIX_COMBINATION_4x4:
                    return new PinType[] { PinType.ROW_PIN_0, PinType.ROW_PIN_5, PinType.ROW_PIN_1, PinType.ROW_PIN_2 };
                default:
                    return new PinType[0];
            }
        }
        /// <summary>
        /// 取得矩陣組合對應的列腳位
        /// </summary>
        /// <param name="type">矩陣組合</param>
        /// <returns>腳位</returns>
        internal static PinType[] GetMatrixCombinationTocCloums(this MatrixCombinationType type)
        {
            // The second number of the combination selects the column pins. "x3" gives
            // COLUMN_PIN_E and COLUMN_PIN_C, and "x4" adds COLUMN_PIN_D. Unmatched values return
            // an empty array.
            switch (type)
            {
                case MatrixCombinationType.MATRIX_COMBINATION_2x3:
                case MatrixCombinationType.MATRIX_COMBINATION_3x3:
                case MatrixCombinationType.MATRIX_COMBINATION_4x3:
                    return new PinType[] { PinType.COLUMN_PIN_E, PinType.COLUMN_PIN_C };
                case MatrixCombinationType.MATRIX_COMBINATION_2x4:
                case MatrixCombinationType.MATRIX_COMBINATION_3x4:
                case MatrixCombinationType.MATRIX_COMBINATION_4x4:
                    return new PinType[] { PinType.COLUMN_PIN_E, PinType.COLUMN_PIN_C, PinType.COLUMN_PIN_D };
                default:
                    return new PinType[0];
            }
        }

        /// <summary>
        /// Gets the localized strings.
        /// </summary>
        /// <param name="value">The key.</param>
        /// <returns>Strings by culture.</returns>
        internal static Dictionary<string, string> GetResourcesString(this string value)
        {
            // Keys are type-name prefixes ending in a dot. Each match returns a new dictionary
            // from culture name (en-US, zh-CN, zh-TW) to the matching resource string. Any other
            // key is passed on to MessageFactory.GetResourcesString.
            switch (value)
            {
                case "Quaneno.Bin.Core.Options.SwitchType.":
                    return new Dictionary<string, string>()
                    {
                           {"en-US", Properties.Resources.Quaneno_Bin_Core_Options_SwitchType_Message_en_US },
                           {"zh-CN", Properties.Resources.Quaneno_Bin_Core_Options_SwitchType_Message_zh_CN },
                           {"zh-TW", Properties.Resources.Quaneno_Bin_Core_Options_SwitchType_Message_zh_TW }
                    };
                case "Quaneno.QTone.Core.ActionModeType.":
                    return new Dictionary<string, string>()
                    {
                           {"en-US", Properties.Resources.Quaneno_QTone_Core_ActionModeType_Message_en_US },
                           {"zh-CN", Properties.Resources.Quaneno_QTone_Core_ActionModeType_Message_zh_CN },
                           {"zh-TW", Properties.Resources.Quaneno_QTone_Core_ActionModeType_Message_zh_TW }
                    };
                case "Quaneno.QTone.Core.ColumnType.":
                    return new Dictionary<string, string>()
                    {
                            {"en-US", Properties.Resources.Quaneno_QTone_Core_ColumnType_Message_en_US },
                            {"zh-CN", Properties.Resources.Quaneno_QTone_Core_ColumnType_Message_zh_CN },
                            {"zh-TW", Properties.Resources.Quaneno_QTone_Core_ColumnType_Message_zh_TW }
                    };
                case "Quaneno.QTone.Core.MenuItemType.":
                    return new Dictionary<string, string>()
                    {
                            {"en-US", Properties.Resources.Quaneno_QTone_Core_MenuItemType_Message_en_US },
                            {"zh-CN", Properties.Resources.Quaneno_QTone_Core_MenuItemType_Message_zh_CN },
                            {"zh-TW", Properties.Resources.Quaneno_QTone_Core_MenuItemType_Message_zh_TW }
                    };
                case "Quaneno.QTone.Core.MenuItemType.ToolBarToolTip.":
                    return new Dictionary<string, string>()
                    {
                            {"en-US", Properties.Resources.Quaneno_QTone_Core_MenuItemType_ToolBarToolTip_Message_en_US },
                            {"zh-CN", Properties.Resources.Quaneno_QTone_Core_MenuItemType_ToolBarToolTip_Message_zh_CN },
                            {"zh-TW", Properties.Resources.Quaneno_QTone_Core_MenuItemType_ToolBarToolTip_Message_zh_TW }
                    };
                case "Quaneno.QTone.Core.MenuItemType.ToolTip.":
                    return new Dictionary<string, string>()
                    {
                            {"en-US", Properties.Resources.Quaneno_QTone_Core_MenuItemType_ToolTip_Message_en_US },
                            {"zh-CN", Properties.Resources.Quaneno_QTone_Core_MenuItemType_ToolTip_Message_zh_CN },
                            {"zh-TW", Properties.Resources.Quaneno_QTone_Core_MenuItemType_ToolTip_Message_zh_TW }
                    };
                case "Quaneno.QTone.Core.RadixType.":
                    return new Dictionary<string, string>()
                    {
                            {"en-US", Properties.Resources.Quaneno_QTone_Core_RadixType_Message_en_US },
                            {"zh-CN", Properties.Resources.Quaneno_QTone_Core_RadixType_Message_zh_CN },
                            {"zh-TW", Properties.Resources.Quaneno_QTone_Core_RadixType_Message_zh_TW }
                    };
                case "Quaneno.QTone.Core.Ui.":
                    return new Dictionary<string, string>()
                    {
                            {"en-US", Properties.Resources.Quaneno_QTone_Core_Ui_Language_en_US },
                            {"zh-CN", Properties.Resources.Quaneno_QTone_Core_Ui_Language_zh_CN },
                            {"zh-TW", Properties.Resources.Quaneno_QTone_Core_Ui_Language_zh_TW }
                    };
                default:
                    return Quaneno.QTone.Core.Factory.MessageFactory.GetResourcesString(value);
            }
        }
        /// <summary>
        /// Xmls the data provider string.
        /// </summary>
        /// <param name="xmlDataProvider">The XML data provider.</param>
        /// <param name="xpath">The xpath.</param>
        /// <returns>System.String.</returns>
        internal static string GetXmlDataProviderString(this XmlDataProvider xmlDataProvider, string xpath)
        {
            // A null provider, a provider with no loaded document, or an XPath with no match all
            // give an empty string. Otherwise the result is the node's InnerText, which joins the
            // text of the node and all its descendants.
            var node = xmlDataProvider?.Document?.SelectSingleNode(xpath);
            return node is null ? string.Empty : node.InnerText;
        }
        #endregion
        #region 最近使用記錄
        /// <summary>
        /// 記錄最後使用的晶片本體
        /// </summary>
        /// <param name="project">專案</param>
        internal static void RecordLastBody(QToneProject project)
        {
            // Writes the body's description as value LastBody under
            // Software\Quaneno\Q-Tone\RecentFile\<series description>, so each chip series keeps
            // its own last body. ReloadLastBody reads the same key.
            Quaneno.Windows.Registry.SetValue(Quaneno.Windows.RegistryLocation.CurrentUser, Path.Combine(KEYNAME_QTONERECENT, project.Chip.ICSeries.GetDescription()), KEYNAME_QTONE_LAST_BODY, project.Chip.Value.GetDescription());
        }
        /// <summary>
        /// 重新載入最後使用的晶片本體
        /// </summary>
        /// <param name="project">專案</param>
        internal static void ReloadLastBody(QToneProject project)
        {
            ICBody body;
            // Casting a missing registry value gives null, and TryParse then fails. Chip.Value
            // changes only when the stored text parses as an ICBody member and that body is in
            // project.Chip.List; otherwise the current body stays.
            if (Enum.TryParse<ICBody>((string)Quaneno.Windows.Registry.GetValue(Quaneno.Windows.RegistryLocation.CurrentUser, Path.Combine(KEYNAME_QTONERECENT, project.Chip.ICSeries.GetDescription()), KEYNAME_QTONE_LAST_BODY), out body) && project.Chip.List.Contains(body))
                project.Chip.Value = body;
        }
        /// <summary>
        /// 記錄最後使用的晶片系列
        /// </summary>
        /// <param name="series">晶片系列</param>
        internal static void RecordLastSeries(ChipSeries series)
        {
            // Stores the enum name from ToString as LastSeries directly under
            // Software\Quaneno\Q-Tone, in the form GetLastSeries parses back.
            Quaneno.Windows.Registry.SetValue(Quaneno.Windows.RegistryLocation.CurrentUser, "Software\\Quaneno\\Q-Tone", KEYNAME_QTONE_LAST_SERIES, series.ToString());
        }
        /// <summary>
        /// 取得最後使用的晶片系列
        /// </summary>
        /// <param name="chipSeries">可用的晶片系列</param>
        /// <returns>是否取得與晶片系列</returns>
        internal static Tuple<bool, ChipSeries> GetLastSeries(ChipSeries[] chipSeries)
        {
            ChipSeries series;
            // A missing value, unparsable text, or a series not in the supplied array returns
            // false paired with default(ChipSeries). Callers must test Item1 before using Item2.
            if (!Enum.TryParse<ChipSeries>((string)Quaneno.Windows.Registry.GetValue(Quaneno.Windows.RegistryLocation.CurrentUser, "Software\\Quaneno\\Q-Tone", KEYNAME_QTONE_LAST_SERIES), out series) || !chipSeries.Contains(series))
                return new Tuple<bool, ChipSeries>(false, default(ChipSeries));
            return new Tuple<bool, ChipSeries>(true, series);
        }
        /// <summary>
        /// 最後使用晶片系列的登錄機碼名稱
        /// </summary>
        private static string KEYNAME_QTONE_LAST_SERIES = "LastSeries";
        /// <summary>
        /// 最近使用檔案的登錄路徑
        /// </summary>
        private static string KEYNAME_QTONERECENT = Path.Combine("Software\\Quaneno\\Q-Tone", "RecentFile");
        #endregion
    }
}
