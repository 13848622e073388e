using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Quaneno.Core;
using Quaneno.VoiceEncoder.Factory;
using MenuItemType = Quaneno.VoiceEncoder.Core.MenuItemType;

namespace Quaneno.VoiceEncoder.Gui
{
	/// <summary>
	/// Holds the one main window and its view model.
	/// </summary>
	public static class FormSingleton
	{
		public static Window MainForm { get; private set; }

		public static ViewModel ViewModel { get; private set; }

		/// <summary>
		/// Opens the window on the chip series of the family; a family that no series belongs to
		/// leaves the choice to the last series the user worked on.
		/// </summary>
		public static void Initialize(ChipFamily family)
		{
			MainForm = new DefaultForm();
			ViewModel = new ViewModel(family.GetChipSeries());
			MainForm.DataContext = ViewModel;
			// The closing command asks about files that are not encoded and records the series.
			MainForm.Closing += (object sender, CancelEventArgs e) =>
			{
				ViewModel.Commands[MenuItemType.Closing].Command?.Execute(new KeyValuePair<Window, CancelEventArgs>(MainForm, e));
			};
			MainForm.Closed += (object sender, System.EventArgs e) =>
			{
				ViewModel.Dispose();
			};
		}
	}
}
