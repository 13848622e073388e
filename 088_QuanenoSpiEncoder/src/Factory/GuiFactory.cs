/*
 * Provides WPF helpers for a project-editing window, along with a few project and envelope
 * calculations. DataGrid helpers realize virtualized rows and cells by applying templates,
 * updating layout or scrolling before they retry a container lookup. Window helpers cancel or
 * commit edits, call timer methods by reflection, and run a nested dispatcher frame until a task
 * ends. Other helpers read localized strings and resource images, remember the chosen chip series
 * in the registry, and interpolate piecewise-linear node lists by time.
 */
using Quaneno.Core;
using Quaneno.Action.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Windows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using INode = Quaneno.Action.Core.INode;

namespace Quaneno.SpiEncoder.Factory
{
    internal static class GuiFactory
    {
        /// <summary>
        /// Registry value name under Software\Quaneno\SPI_Encoder; RecordLastSeries writes it and
        /// ReloadLastSeries reads it.
        /// </summary>
        internal const string KEYNAME_SPIENCODER_LAST_SERIES = "LastSeries";

        /// <summary>
        /// CodeBase is a URI string, so it is wrapped in a Uri to get a local file path; the
        /// property builds a new Uri on each access.
        /// </summary>
        private static Uri ASSEMBLY_LOCATION => new Uri(System.Reflection.Assembly.GetAssembly(typeof(GuiFactory)).CodeBase);

        /// <summary>
        /// Computed once when the class is first used: the folder that contains this assembly.
        /// </summary>
        internal static readonly string ASSEMBLY_PATH = Path.GetDirectoryName(ASSEMBLY_LOCATION.LocalPath);

        #region GUI

        #region DataGrid

        /// <summary>
        /// Finds the cells presenter in the row; if the row's template has not been applied yet,
        /// applying it creates the presenter. A cell that is virtualized away is brought into view
        /// and then looked up again. Returns null when the row is null or no presenter exists. A
        /// column index outside dataGrid.Columns throws when scrolling.
        /// </summary>
        internal static DataGridCell GetCell(this DataGrid dataGrid, DataGridRow rowContainer, int column)
        {
            if (rowContainer != null)
            {
                var presenter = rowContainer.GetFirstChildOfTypes<DataGridCellsPresenter>();
                if (presenter == null)
                {
                    rowContainer.ApplyTemplate();
                    presenter = rowContainer.GetFirstChildOfTypes<DataGridCellsPresenter>();
                }

                if (presenter != null)
                {
                    var cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    if (cell == null)
                    {
                        dataGrid.ScrollIntoView(rowContainer.Item, dataGrid.Columns[column]);
                        cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    }

                    return cell;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the row-container overload, this one does not apply the row template, so a row
        /// without a presenter yields null. The hard cast throws if the generated container is not
        /// a DataGridCell.
        /// </summary>
        internal static DataGridCell GetCell(this DataGrid dataGrid, int row, int column)
        {
            var rowContainer = dataGrid.GetRow(row);
            if (rowContainer != null)
            {
                var presenter = rowContainer.GetFirstChildOfTypes<DataGridCellsPresenter>();
                if (presenter == null)
                {
                    return null;
                }

                var cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
                if (cell == null)
                {
                    dataGrid.ScrollIntoView(rowContainer.Item, dataGrid.Columns[column]);
                    cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
                }
                return cell;
            }

            return null;
        }

        /// <summary>
        /// A virtualized row has no container until it is realized. The layout is updated and the
        /// item scrolled into view before one retry, which can still return null. The index must be
        /// valid for dataGrid.Items.
        /// </summary>
        internal static DataGridRow GetRow(this DataGrid dataGrid, int index)
        {
            var row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
            if (row == null)
            {
                dataGrid.UpdateLayout();
                dataGrid.ScrollIntoView(dataGrid.Items[index]);
                row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }

        /// <summary>
        /// Unset items mark placeholder cell infos with no row. The cell is the parent of the
        /// column's generated content, so content that has not been generated yields null.
        /// </summary>
        internal static DataGridCell GetDataGridCell(this DataGridCellInfo cellInfo)
        {
            if (cellInfo.Item == DependencyProperty.UnsetValue)
            {
                return null;
            }

            return (DataGridCell)cellInfo.Column.GetCellContent(cellInfo.Item)?.Parent;
        }

        #endregion DataGrid

        #region Window

        /// <summary>
        /// Row edits in each DataGrid that GetChildOfTypes finds are discarded first. Then each
        /// TextBox with a Text binding writes its current text back to the source.
        /// </summary>
        internal static void CancelUiEdit(this Window window)
        {
            foreach (var dataGrid in window.GetChildOfTypes<DataGrid>())
            {
                dataGrid.CancelEdit();
            }

            foreach (var bindingExpression in window.GetChildOfTypes<TextBox>()
                .Select(textBox => textBox.GetBindingExpression(TextBox.TextProperty))
                .Where(bindingExpression => bindingExpression != null))
            {
                bindingExpression.UpdateSource();
            }
        }

        /// <summary>
        /// Looks up a public method by name on the window's runtime type and calls it with no
        /// arguments. Windows without such a method are left untouched.
        /// </summary>
        internal static void LoadTimerStop(this Window window)
        {
            window.GetType().GetMethod("LoadTimerStop")?.Invoke(window, null);
        }

        internal static void LoadTimerStart(this Window window)
        {
            window.GetType().GetMethod("LoadTimerStart")?.Invoke(window, null);
        }

        /// <summary>
        /// Keeps the dispatcher running until a started task has ended, so what the task adds is
        /// complete when it is read. A task that never started is not waited for.
        /// </summary>
        internal static void PumpUntilEnded(System.Threading.Tasks.Task task)
        {
            // A task still in Created state has not been scheduled, so its continuation would
            // never clear the frame and PushFrame would never return.
            if (task.Status == System.Threading.Tasks.TaskStatus.Created) return;
            var frame = new System.Windows.Threading.DispatcherFrame();
            // The continuation runs however the task ends, whether it completes, faults or is
            // cancelled. This ends the nested frame, and PushFrame keeps handling dispatcher
            // messages until then.
            task.ContinueWith(t => frame.Continue = false);
            System.Windows.Threading.Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// Non-dependency objects give null, as do elements that are not hosted in a window.
        /// </summary>
        internal static Window GetWindow(this object obj)
        {
            if (obj is DependencyObject dependencyObject)
            {
                return Window.GetWindow(dependencyObject);
            }
            else
            {
                return null;
            }
        }

        #endregion Window

        #region i18n GUI

        /// <summary>
        /// Maps a key prefix to culture codes and their resource strings. An unknown key gets an
        /// "en-US" entry only, holding an empty LangSettings document, so lookups for other
        /// cultures find no entry.
        /// </summary>
        internal static Dictionary<string, string> GetResourcesString(this string value)
        {
            switch (value)
            {
                case "Quaneno.SpiEncoder.Core.MenuItemType.":
                    return new Dictionary<string, string>
                    {
                        { "en-US", Properties.Resources.Quaneno_SpiEncoder_Core_MenuItemType_Message_en_US },
                        { "zh-CN", Properties.Resources.Quaneno_SpiEncoder_Core_MenuItemType_Message_zh_CN },
                        { "zh-TW", Properties.Resources.Quaneno_SpiEncoder_Core_MenuItemType_Message_zh_TW },
                    };

                case "Quaneno.SpiEncoder.Core.MenuItemType.ToolBarToolTip.":
                    return new Dictionary<string, string>
                    {
                        { "en-US", Properties.Resources.Quaneno_SpiEncoder_Core_MenuItemType_ToolBarToolTip_Message_en_US },
                        { "zh-CN", Properties.Resources.Quaneno_SpiEncoder_Core_MenuItemType_ToolBarToolTip_Message_zh_CN },
                        { "zh-TW", Properties.Resources.Quaneno_SpiEncoder_Core_MenuItemType_ToolBarToolTip_Message_zh_TW },
                    };

                case "Quaneno.SpiEncoder.Core.MenuItemType.ToolTip.":
                    return new Dictionary<string, string>
                    {
                        { "en-US", Properties.Resources.Quaneno_SpiEncoder_Core_MenuItemType_ToolTip_Message_en_US },
                        { "zh-CN", Properties.Resources.Quaneno_SpiEncoder_Core_MenuItemType_ToolTip_Message_zh_CN },
                        { "zh-TW", Properties.Resources.Quaneno_SpiEncoder_Core_MenuItemType_ToolTip_Message_zh_TW },
                    };

                case "Quaneno.SpiEncoder.Core.Ui.":
                    return new Dictionary<string, string>
                    {
                        { "en-US", Properties.Resources.Quaneno_SpiEncoder_Ui_Language_en_US },
                        { "zh-CN", Properties.Resources.Quaneno_SpiEncoder_Ui_Language_zh_CN },
                        { "zh-TW", Properties.Resources.Quaneno_SpiEncoder_Ui_Language_zh_TW },
                    };

                default:
                    return new Dictionary<string, string>
                    {
                        { "en-US", "<?xml version=\"1.0\" encoding=\"utf-8\"?><LangSettings />" },
                    };
            }
        }

        /// <summary>
        /// A null provider, a missing document or an XPath with no match all give String.Empty;
        /// otherwise the inner text of the first matching node is returned.
        /// </summary>
        internal static string GetXmlDataProviderString(this XmlDataProvider xmlDataProvider, string xpath)
        {
            return xmlDataProvider?.Document?.SelectSingleNode(xpath)?.InnerText ?? String.Empty;
        }

        internal static string GetXmlDataProviderString(string xpath)
        {
            // The "//" prefix matches the element at any depth, so "Title" becomes "//Title". A
            // missing resource key gives a null provider and so an empty string.
            return ((XmlDataProvider)Application.Current.Resources["XmlLanguageDataProvider"]).GetXmlDataProviderString($"//{xpath}");
        }

        #endregion i18n GUI

        #region Bit Map Image

        /// <summary>
        /// The name is looked up as a stream in the project resources, and null is returned when
        /// none exists. Decode sizes must be set between BeginInit and EndInit; giving only one
        /// keeps the aspect ratio.
        /// </summary>
        internal static BitmapImage StringToBitmapImage(this string data, int? decodePixelHeight = null, int? decodePixelWidth = null)
        {
            var bitMap = Properties.Resources.ResourceManager.GetStream(data);
            if (bitMap == null)
            {
                return null;
            }

            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = bitMap;
            if (decodePixelHeight != null)
            {
                bitmapImage.DecodePixelHeight = decodePixelHeight.Value;
            }
            if (decodePixelWidth != null)
            {
                bitmapImage.DecodePixelWidth = decodePixelWidth.Value;
            }

            bitmapImage.EndInit();

            return bitmapImage;
        }

        internal static Color StringToColor(this string data)
        {
            // Any conversion result that is not a Color falls back to White.
            if (ColorConverter.ConvertFromString(data) is Color color)
            {
                return color;
            }

            return Colors.White;
        }

        /// <summary>
        /// Selects tabs whose Source binding has an enum ConverterParameter equal to type. Only the
        /// first match counts: if it is already selected the loop stops, otherwise it is selected,
        /// focused and laid out before returning.
        /// </summary>
        internal static void ChangeTabItem(this DependencyObject window, MenuItemType type)
        {
            foreach (var tabItem in window.GetChildOfTypes<SpecialTabItem>()
                .Select(tabItem => new { tabItem, binding = BindingOperations.GetBinding(tabItem, SpecialTabItem.SourceProperty) })
                .Where(a => a.binding?.ConverterParameter != null && a.binding.ConverterParameter.GetType().IsEnum && (MenuItemType)a.binding.ConverterParameter == type)
                .Select(a => a.tabItem))
            {
                if (tabItem.IsSelected)
                {
                    break;
                }

                tabItem.IsSelected = true;
                tabItem.Focus();
                tabItem.UpdateLayout();

                return;
            }
        }

        #endregion Bit Map Image

        #endregion GUI

        #region Project

        /// <summary>
        /// When the project has voice items, MIDI items with the tone file enabled, or action items
        /// with the action section enabled, but no sentences yet, AddStep(0, null) is called. A
        /// project that already has sentences is never changed.
        /// </summary>
        internal static void AutoAddStep(this SpiEncoderProject project)
        {
            if ((project.VoiceSection.Items.Count != 0) ||
                (project.ToneFile.Enabled && project.MidiSection.Items.Count != 0) ||
                (project.ActionSection.Enabled && project.ActionSection.Items.Count != 0))
            {
                if (project.Sentences.Items.Count == 0)
                {
                    project.AddStep(0, null);
                }
            }
        }

        internal static void RecordLastSeries(SpiEncoderProject project)
        {
            // Stores the chip enum's description text, not its member name.
            Registry.SetValue(RegistryLocation.CurrentUser, @"Software\Quaneno\SPI_Encoder", GuiFactory.KEYNAME_SPIENCODER_LAST_SERIES, Util.EnumEx.GetDescription(project.Info.Chip.Value));
        }

        internal static void ReloadLastSeries(SpiEncoderProject project)
        {
            // Enum.TryParse matches the stored text against ChipSeries names or numbers. A null
            // value fails the parse, and a parsed series is applied only if the project's chip
            // list contains it.
            if (Enum.TryParse((string)Registry.GetValue(RegistryLocation.CurrentUser, @"Software\Quaneno\SPI_Encoder", GuiFactory.KEYNAME_SPIENCODER_LAST_SERIES), out ChipSeries series) && project.Info.Chip.List.Contains(series))
            {
                project.Info.Chip.Value = series;
            }
        }

        #endregion Project

        #region DataList

        /// <summary>
        /// Returns the nodes spanning start..end, where end = start + length - 1, assuming the list
        /// is ordered by Time. The first node is at start: an existing node whose rounded Time
        /// equals start, or a new node interpolated and clamped to 0..100. When length is 1 the
        /// result holds only that node. If start lies outside every segment, the result is empty.
        /// </summary>
        public static List<INode> GetDataList(List<INode> lists, int start, int length)
        {
            int end = start + length - 1;
            List<INode> result = new List<INode>();
            for (int i = 0; i < lists.Count - 1; i++)
            {
                int temp = result.Count;
                if (result.Count == 0 && lists[i].Time <= start && start <= lists[i + 1].Time)
                {
                    if ((int)Math.Round(lists[i].Time, MidpointRounding.AwayFromZero) == start)
                    {
                        result.Add(lists[i]);
                    }
                    else if ((int)Math.Round(lists[i + 1].Time, MidpointRounding.AwayFromZero) == start)
                    {
                        result.Add(lists[i + 1]);
                    }
                    else
                    {
                        // Example: nodes (0,0),(10,100),(20,50),(30,50) with start 5 and length 21
                        // give end 25. At i=0 the slope is 10, producing (5,50). At i=1 end is
                        // outside 10..20, so (10,100) is appended. At i=2 the slope is 0,
                        // producing (25,50) and a return.
                        var slope = (double)(lists[i + 1].Level - lists[i].Level) / (lists[i + 1].Time - lists[i].Time);
                        var y = Math.Round(((start - lists[i].Time) * slope) + lists[i].Level, MidpointRounding.AwayFromZero);
                        if (y > 100)
                        {
                            y = 100;
                        }

                        if (y < 0)
                        {
                            y = 0;
                        }

                        result.Add(new GeneralNode(start, (byte)y));
                    }
                }

                if (result.Count > 0)
                {
                    if (length == 1)
                    {
                        return result;
                    }

                    // The end node is found in the same way as the start node and ends the search.
                    // If end lies beyond the last node, the loop finishes and returns only the
                    // start node and the nodes appended so far.
                    if (lists[i].Time <= end && end <= lists[i + 1].Time)
                    {
                        if ((int)Math.Round(lists[i].Time, MidpointRounding.AwayFromZero) == end)
                        {
                            result.Add(lists[i]);
                        }
                        else if ((int)Math.Round(lists[i + 1].Time, MidpointRounding.AwayFromZero) == end)
                        {
                            result.Add(lists[i + 1]);
                        }
                        else
                        {
                            var slope = (lists[i + 1].Level - lists[i].Level) / (lists[i + 1].Time - lists[i].Time);
                            var y = Math.Round(((end - lists[i].Time) * slope) + lists[i].Level, MidpointRounding.AwayFromZero);
                            if (y > 100)
                            {
                                y = 100;
                            }

                            if (y < 0)
                            {
                                y = 0;
                            }

                            result.Add(new GeneralNode(end, (byte)y));
                        }

                        return result;
                    }
                }

                // On a pass that added nothing, the segment's left node is appended as an interior
                // point, unless it is already the last entry.
                if ((result.Count > 0) && (temp == result.Count) && !ReferenceEquals(result[result.Count - 1], lists[i]))
                {
                    result.Add(lists[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the level at index by linear interpolation between the two nodes around it,
        /// assuming the list is ordered by Time. Example: nodes (0,20),(4,60) and index 1 give
        /// slope 10 and a value of 30. Exact node matches return Level without clamping. An index
        /// outside every segment, or a list of fewer than two nodes, gives 0.
        /// </summary>
        public static short GetData(List<INode> lists, long index, bool limit = true)
        {
            for (int i = 0; i < lists.Count - 1; i++)
            {
                if (lists[i].Time <= index && index <= lists[i + 1].Time)
                {
                    if ((int)Math.Round(lists[i].Time, MidpointRounding.AwayFromZero) == index)
                    {
                        return (short)(lists[i].Level);
                    }

                    if ((int)Math.Round(lists[i + 1].Time, MidpointRounding.AwayFromZero) == index)
                    {
                        return (short)(lists[i + 1].Level);
                    }

                    var slope = (double)(lists[i + 1].Level - lists[i].Level) / (lists[i + 1].Time - lists[i].Time);
                    var y = Math.Round(((index - lists[i].Time) * slope) + lists[i].Level, MidpointRounding.AwayFromZero);

                    // With limit set, the value is clamped to 0..100, which fits the sbyte
                    // conversion below. Without it, the rounded value goes through sbyte unchanged
                    // before it is widened to short.
                    if (limit)
                    {
                        if (y > 100)
                        {
                            y = 100;
                        }

                        if (y < 0)
                        {
                            y = 0;
                        }
                    }

                    return (sbyte)y;
                }
            }

            return 0;
        }

        #endregion DataList
    }
}
