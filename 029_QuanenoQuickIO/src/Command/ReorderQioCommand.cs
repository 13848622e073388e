/*
 * Opens the modal dialog for reordering QIO signals, after stopping playback and resetting the
 * dialog's view model. Drag-and-drop is off while the dialog is open, and the mouse cursor is
 * restored afterwards.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Command
{
    internal class ReorderQioCommand : AbstractMenuItemCommand
    {
        public ReorderQioCommand(ViewModel viewModel) : base(viewModel, MenuItemType.ReorderQio, false) { }

        public override void Execute(object parameter)
        {
            ViewModel.AllowDrop = false;
            var cursor = Mouse.OverrideCursor;
            try
            {
                ViewModel.Player?.Stop();
                ViewModel.ReorderQioViewModel.Iinitialization();
                var dlg = new ReorderQIOWindow() { Owner = Window, DataContext = ViewModel, Title = GuiFactory.GetXmlDataProviderString("ReorderQioSignalTitle"), ShowInTaskbar = false, WindowStartupLocation = WindowStartupLocation.CenterOwner, ResizeMode = ResizeMode.NoResize };
                dlg.ShowDialog();
            }
            finally
            {
                ViewModel.AllowDrop = true;
                Mouse.OverrideCursor = cursor;
            }
        }

        /// <summary>
        /// The third test caps the file's length. Samples × 1000 / samples per second gives
        /// milliseconds, limited to 1,000,000 ms (about 16.7 minutes); for example, 44,100,000
        /// samples at 44,100 per second give exactly 1,000,000 ms and still pass. The 1000L forces
        /// 64-bit arithmetic, so the multiplication cannot overflow int.
        /// </summary>
        protected override bool InternalCanExecute(object parameter) =>
            ViewModel.TelrevanFile is not null &&
            ViewModel.TelrevanFile.SampleDatas.Length != 0 &&
            ViewModel.TelrevanFile.SampleDatas.Length * 1000L / ViewModel.TelrevanFile.Format.SamplesPerSecond <= 1000000;
    }
}
