/*
 * Writes the rows currently shown in the query grid to a CSV file that the user picks. Execute
 * asks for a path with a localized save dialog and refuses paths that SystemInfo reports as having
 * protected access rules. Otherwise it writes one header line and one line per FileInfoViewModel
 * in the grid's default collection view, so the grid's current sort and filter carry over. Columns
 * follow their DisplayIndex, and only bound columns are exported, which keeps header and values
 * aligned. Any exception is shown as an error message. CanExecute needs the window and a grid with
 * a source and at least one item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Microsoft.Win32;

using Quaneno.OTP_Writing_Times.Core;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Factory;
using Quaneno.OTP_Writing_Times.Gui;
using Quaneno.Windows;

namespace Quaneno.OTP_Writing_Times.Command
{
    internal class Query_ExportCvsFileCommand : AbstractMenuItemCommand
    {
        internal Query_ExportCvsFileCommand(ViewModel viewModel)
          : base(viewModel, MenuItemType.ExportCvsFile)
        {
        }

        internal Window? Window { get; private set; }

        internal DataGrid? DataGrid { get; private set; }

        public override void Execute(object? parameter)
        {
            try
            {
                // The filter and title come from the XmlLanguageDataProvider resource, and the
                // suggested name ends with the current date in invariant yyyyMMdd form.
                SaveFileDialog saveFileDialog = new()
                {
                    Filter = GuiFactory.GetXmlDataProviderString((XmlDataProvider)Application.Current.Resources["XmlLanguageDataProvider"], "//CommaSeparatedValues") + " (*.csv)|*.csv",
                    DefaultExt = ".csv",
                    AddExtension = true,
                    Title = GuiFactory.GetXmlDataProviderString((XmlDataProvider)Application.Current.Resources["XmlLanguageDataProvider"], "//SaveAsFileTitle") ?? "",
                    FileName = "OTP_Writing-Times_" + DateTime.Now.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo) + ".csv"
                };
                if ((bool?)saveFileDialog.ShowDialog() == true)
                {
                    // check access rule.
                    if (SystemInfo.AreAccessRulesProtected(saveFileDialog.FileName))
                    {
                        _ = MessageBoxFactory.MessageBoxShow(Window, ErrorCode.E0003, saveFileDialog.FileName);
                    }
                    else
                    {
                        using StreamWriter sw = new(saveFileDialog.FileName, false, Encoding.UTF8);
                        // header (DataGridColumns)
                        IEnumerable<DataGridColumn> dataGridColumns = DataGrid!.Columns.OrderBy(c => c.DisplayIndex);
                        // items
                        ICollectionView collectionView = CollectionViewSource.GetDefaultView(DataGrid.ItemsSource);
                        // write header
                        List<string> row = [];
                        // Each bound column first adds a "-", which is replaced by the header's
                        // Text only when the header is an IOptionBase, so every column keeps its
                        // slot. dataGridColumns is a deferred OrderBy that is sorted again on each
                        // pass, always in the same order.
                        foreach (DataGridBoundColumn column in dataGridColumns.OfType<DataGridBoundColumn>())
                        {
                            row.Add("-");
                            if (column.Header is IOptionBase optionBase)
                            {
                                row[row.Count - 1] = optionBase.Text;
                            }
                        }
                        // The writer was opened to overwrite any existing content, and
                        // Encoding.UTF8 puts a byte order mark before this header line.
                        sw.WriteLine(string.Join(",", [.. row]));
                        // write items
                        foreach (FileInfoViewModel fileInfo in collectionView.OfType<FileInfoViewModel>())
                        {
                            if (!fileInfo.Equals(CollectionView.NewItemPlaceholder))
                            {
                                row = [];
                                foreach (DataGridBoundColumn column in dataGridColumns.OfType<DataGridBoundColumn>())
                                {
                                    row.Add("-");
                                    if (column.Binding is Binding binding)
                                    {
                                        string propertyName = binding.Path.Path;
                                        // The value is found by reflecting on the binding path as
                                        // a single property name. A nested path such as A.B
                                        // therefore finds no property, and the cell stays "-".
                                        object? value = fileInfo.GetType().GetProperty(propertyName)?.GetValue(fileInfo, null);
                                        if (value is not null)
                                        {
                                            // DateTime uses an invariant yyyy/MM/dd HH:mm:ss form,
                                            // strings are wrapped in double quotes, and other
                                            // values use ToString. For example, a string column
                                            // holding a.bin and an int column holding 42 give the
                                            // line "a.bin",42.
                                            if (value is DateTime)
                                            {
                                                row[row.Count - 1] = ((DateTime)value).ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                                            }
                                            else if (value is string)
                                            {
                                                row[row.Count - 1] = "\"" + (string)value + "\"";
                                            }
                                            else
                                            {
                                                row[row.Count - 1] = value.ToString();
                                            }
                                        }
                                    }
                                }
                                sw.WriteLine(string.Join(",", [.. row]));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxFactory.ErrorMessageBoxShow(Window, ex.Message);
            }
        }

        public override bool CanExecute(object? parameter)
        {
            try
            {
                Window ??= parameter as Window;

                DataGrid ??= DependencyFactory.GetFirstChildOfTypes<QueryDataGrid>(Window);

                return SetEnabled((Window is not null) && ((DataGrid?.ItemsSource is not null) && (DataGrid.Items.Count != 0)));
            }
            catch
            {
            }
            // Reached only when the try block threw, after the empty catch swallowed the
            // exception.
            return SetEnabled(false);
        }
    }
}
