/*
 * Imports Vixen-format CSV signals into the loaded file as an undoable action. It follows the same
 * path as the logic-analyzer import: the view model opens the file, a styled CSV import window is
 * configured and shown modally, and a confirmed dialog yields an action that is pushed onto the
 * undo stack on success. Here the dialog's Timing value is passed to the action as well.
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
	internal class ImportVixenCsvCommand : AbstractMenuItemCommand
	{
		public ImportVixenCsvCommand(ViewModel viewModel) : base(viewModel, MenuItemType.ImportVixenCsv, false) { }

		public override void Execute(object parameter)
		{
			try
			{
				ViewModel.AllowDrop = false;
				ViewModel.Player?.Stop();

				// Cancelling file selection returns early, and the finally block still re-enables
				// drag-and-drop.
				if (!ViewModel.ImportVixenCSVViewModel.Open(Window)) return;
				// Window layout and styles are the same as in the logic-analyzer import.
				var importCsvFileWindow = new ImportCsvFileWindow()
				{
					Owner = Window,
					Title = GuiFactory.GetXmlDataProviderString("ImportVixenSignalTitle"),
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

				// TimingVisibility and SamplesPerSecond are not set, so they keep the config's own
				// defaults.
				var config = new ImportCsvFileConfig()
				{
					Signals = ViewModel.ImportVixenCSVViewModel.Signals,
					ReplaceLabels = ViewModel.ImportVixenCSVViewModel.Signal,
					ApplyReplaceLabel = true,
					Verify = ViewModel.ImportVixenCSVViewModel.Verify(importCsvFileWindow)
				};
				importCsvFileWindow.Initialize(config);
				// A null or false result from ShowDialog means no import.
				if (importCsvFileWindow.ShowDialog() == true)
				{
					// Timing is read from the window after it closes, together with its
					// CsvSignals.
					var importVixenCsvAction = new ImportVixenCsvAction(ViewModel, importCsvFileWindow.CsvSignals, importCsvFileWindow.Timing);
					if (importVixenCsvAction.Execute()) ViewModel.UndoManager.Push(importVixenCsvAction);
				}
			}
			finally
			{
				ViewModel.AllowDrop = true;
			}
		}

		protected override bool InternalCanExecute(object parameter) => ViewModel.TelrevanFile is not null && ViewModel.TelrevanFile.SampleDatas.Length != 0;
	}
}
