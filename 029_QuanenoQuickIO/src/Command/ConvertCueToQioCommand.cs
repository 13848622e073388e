/*
 * Opens the modal dialog that turns the loaded file's cue points into QIO data. Before the dialog
 * view model is reset, drag-and-drop is switched off and playback is stopped. The finally block
 * turns drop back on however the dialog ends.
 */
using Quaneno.Audio.Wave;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System.Windows;

namespace Quaneno.Quick_IO.Command
{
	internal class ConvertCueToQioCommand : AbstractMenuItemCommand
	{
		public ConvertCueToQioCommand(ViewModel viewModel) : base(viewModel, MenuItemType.ConvertCueToQio, false) { }

		public override void Execute(object parameter)
		{
			try
			{
				ViewModel.AllowDrop = false;
				ViewModel.Player?.Stop();
				ViewModel.ConvertCueToQioViewModel.Iinitialization();
				var dlg = new ConvertCueToQIOWindow() { Owner = Window, Title = GuiFactory.GetXmlDataProviderString("ConvertCueToQioTitle"), DataContext = ViewModel, ShowInTaskbar = false, WindowStartupLocation = WindowStartupLocation.CenterOwner, ResizeMode = ResizeMode.NoResize };
				dlg.ShowDialog();
			}
			finally
			{
				ViewModel.AllowDrop = true;
			}
		}

		/// <summary>
		/// When CuePoints is null, the lifted comparison `?.Length &gt; 0` is false, so the command
		/// is disabled rather than throwing.
		/// </summary>
		protected override bool InternalCanExecute(object parameter) => ViewModel.TelrevanFile is not null && ViewModel.TelrevanFile.SampleDatas.Length != 0 && ViewModel.TelrevanFile.CuePoints?.Length > 0;
	}
}
