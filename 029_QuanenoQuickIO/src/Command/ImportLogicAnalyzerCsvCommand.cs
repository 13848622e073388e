/*
 * Imports logic-analyzer signals from a CSV file into the loaded file as an undoable action. The
 * view model's Open step picks and reads the file first; if Open returns false, nothing else runs.
 * A generic CSV import window is then built with fixed sizes and styles, given a configuration
 * drawn from the same view model, and shown modally. Only a confirmed dialog produces an import
 * action, and that action is pushed onto the undo stack when it succeeds.
 */
using Quaneno.Core;
using Quaneno.Gui;
using Quaneno.Gui.Wpf.Dialog;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Command
{
    internal class ImportLogicAnalyzerCsvCommand : AbstractMenuItemCommand
    {
        public ImportLogicAnalyzerCsvCommand(ViewModel viewModel) : base(viewModel, MenuItemType.ImportLogicAnalyzerCsv, false) { }

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.AllowDrop = false;
                ViewModel.Player?.Stop();

                // Returning here still runs the finally block, so drag-and-drop is restored when
                // file selection is cancelled.
                if (!ViewModel.ImportLogicAnalyzerCSVViewModel.Open(Window)) return;

                // Size, fonts and styles are all set in code; this block matches the one in the
                // Vixen CSV import command.
                var importCsvFileWindow = new ImportCsvFileWindow()
                {
                    Owner = Window,
                    Title = GuiFactory.GetXmlDataProviderString("ImportLogicAnalyzerSignalTitle"),
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ResizeMode = ResizeMode.NoResize,
                    FontFamily = Settings.FontFamily,
                    FontWeight = FontWeights.Normal,
                    Height = 524,
                    Width = 650,
                    ControlHeight = 70,
                    SelectHeaderWidth = 80,
                    SelectHeaderVisibility = Visibility.Visible,
                    DataGridStyle = new(typeof(DataGrid))
                    {
                        Setters =
                        {
                            new Setter(DataGrid.ForegroundProperty, Settings.ElementFontBrush),
                            new Setter(DataGrid.FontWeightProperty, FontWeights.Bold),
                            new Setter(DataGrid.HorizontalGridLinesBrushProperty, Brushes.Black),
                            new Setter(DataGrid.VerticalGridLinesBrushProperty, Brushes.Black),
                            new Setter(DataGrid.RowHeightProperty, Math.Round(31.192307692307693, 3, MidpointRounding.AwayFromZero)),
                            new Setter(DataGrid.ColumnHeaderHeightProperty, Math.Round(31.192307692307693, 3, MidpointRounding.AwayFromZero)),
                            new Setter(DataGrid.CellStyleProperty, new GeneralCellStyle()),
                            new Setter(DataGrid.ColumnHeaderStyleProperty, new GeneralHeaderCellStyle())
                        }
                    },
                    TextBlockStyle = new(typeof(TextBlock))
                    {
                        Setters =
                        {
                            new Setter(TextBlock.FontWeightProperty, FontWeights.Normal)
                        }
                    },
                    ButtonStyle = new(typeof(Button))
                    {
                        Setters =
                        {
                            new Setter(Button.WidthProperty, 81d),
                            new Setter(Button.HeightProperty, 31d),
                            new Setter(Button.MarginProperty, new Thickness(10, 0, 0, 13)),
                            new Setter(Button.VerticalAlignmentProperty, VerticalAlignment.Bottom),
                        }
                    },
                    DockPanelStyle = new(typeof(DockPanel))
                    {
                        Setters =
                        {
                            new Setter(DockPanel.MarginProperty, new Thickness(0, 13, 0, 0))
                        }
                    },
                    LeftCellStyle = new FullRowLeftCellStyle()
                };

                // Every value here comes from the import view model, except SamplesPerSecond,
                // which comes from the loaded file.
                var config = new ImportCsvFileConfig()
                {
                    Signals = ViewModel.ImportLogicAnalyzerCSVViewModel.Signals,
                    ReplaceLabels = ViewModel.ImportLogicAnalyzerCSVViewModel.Signal,
                    ApplyReplaceLabel = true,
                    Verify = ViewModel.ImportLogicAnalyzerCSVViewModel.Verify(importCsvFileWindow),
                    TimingVisibility = Visibility.Hidden,
                    SamplesPerSecond = ViewModel.TelrevanFile.Format.SamplesPerSecond,
                };
                // Initialize runs before ShowDialog, so the window opens with this config already
                // applied.
                importCsvFileWindow.Initialize(config);
                // ShowDialog returns bool?, so comparing with true treats both false and null as a
                // cancel.
                if (importCsvFileWindow.ShowDialog() == true)
                {
                    // The action gets the window's CsvSignals as they stand after the dialog has
                    // closed.
                    var importLogicAnalyzerCsvAction = new ImportLogicAnalyzerCsvAction(ViewModel, importCsvFileWindow.CsvSignals);
                    if (importLogicAnalyzerCsvAction.Execute()) ViewModel.UndoManager.Push(importLogicAnalyzerCsvAction);
                }
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// A loaded file with samples is also needed because Execute reads Format.SamplesPerSecond
        /// from it.
        /// </summary>
        protected override bool InternalCanExecute(object parameter) => ViewModel.TelrevanFile is not null && ViewModel.TelrevanFile.SampleDatas.Length != 0;
    }
}
