/*
 * Runs the flashing-lights analysis on the loaded file and shows the result in a modeless window.
 * Any analyzer window that is already open is closed first. A new window is created only if the
 * analysis reports success.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command
{
	internal class FlashingLightsAnalyzerCommand : AbstractMenuItemCommand
	{
		/// <summary>
		/// Holds the open analyzer window; the Closed handler sets it back to null.
		/// </summary>
		protected Window CurrentWindow { get; set; }

		public FlashingLightsAnalyzerCommand(ViewModel viewModel) : base(viewModel, MenuItemType.FlashingLightsAnalyzer, false) { }

		public override void Execute(object parameter)
		{
			var cursor = Mouse.OverrideCursor;
			try
			{
				ViewModel.AllowDrop = false;
				ViewModel.Player?.Stop();
				Mouse.OverrideCursor = cursor;

				GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();
				if (ViewModel.FlashingLightsAnalyzerViewModel.Analysis(Window))
				{
					CurrentWindow = new FlashingLightsAnalyzerWindow() { Owner = Window, DataContext = ViewModel, ShowInTaskbar = false, WindowStartupLocation = WindowStartupLocation.CenterOwner, ResizeMode = ResizeMode.NoResize };
					// The title is a binding to the XmlLanguageDataProvider resource rather than a
					// one-time string lookup, so it can follow changes to that resource while the
					// window stays open.
					CurrentWindow.SetBinding(Window.TitleProperty, new Binding() { Source = System.Windows.Application.Current.Resources["XmlLanguageDataProvider"], XPath = "FlashingLightsAnalyzerTitle" });
					CurrentWindow.Closed += (object sender, EventArgs args) => CurrentWindow = null;
					// Show rather than ShowDialog, so Execute returns at once and the finally
					// block re-enables drop while the window stays open.
					CurrentWindow.Show();
				}
			}
			finally
			{
				ViewModel.AllowDrop = true;
				Mouse.OverrideCursor = cursor;
			}
		}

		protected override bool InternalCanExecute(object parameter) => ViewModel.TelrevanFile is not null && ViewModel.TelrevanFile.SampleDatas.Length != 0;
	}
}
