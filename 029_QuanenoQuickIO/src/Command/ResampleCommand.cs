/*
 * Shows the modal resample dialog for the loaded file, after stopping playback and resetting the
 * resample view model. Drag-and-drop stays off, and once the dialog closes the mouse cursor is put
 * back to what it was.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command
{
	internal class ResampleCommand : AbstractMenuItemCommand
	{
		public ResampleCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Resample, false) { }

		public override void Execute(object parameter)
		{
			var cursor = Mouse.OverrideCursor;
			try
			{
				ViewModel.AllowDrop = false;
				ViewModel.Player?.Stop();
				Mouse.OverrideCursor = cursor;

				ViewModel.ResampleViewModel.Iinitialization();
				var dlg = new ResampleWindow() { Owner = Window, Title = GuiFactory.GetXmlDataProviderString("ResampleTitle"), DataContext = ViewModel, ShowInTaskbar = false, WindowStartupLocation = WindowStartupLocation.CenterOwner, ResizeMode = ResizeMode.NoResize };
				dlg.ShowDialog();
			}
			finally
			{
				ViewModel.AllowDrop = true;
				Mouse.OverrideCursor = cursor;
			}
		}

		/// <summary>
		/// Needs a loaded file that has at least one sample.
		/// </summary>
		protected override bool InternalCanExecute(object parameter) => ViewModel.TelrevanFile is not null && ViewModel.TelrevanFile.SampleDatas.Length != 0;
	}
}
