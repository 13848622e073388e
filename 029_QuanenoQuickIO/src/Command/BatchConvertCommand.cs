/*
 * Opens the batch conversion dialog from a menu item. Drag-and-drop on the main view model is
 * switched off, any playback is stopped, and the batch view model is reset through Iinitialization
 * before a modal BatchConvertWindow is shown. The finally block turns drops back on whether the
 * dialog closes normally or throws.
 */
using System.IO;
using System.Windows;
using System.Windows.Threading;
using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Common;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Undo;

namespace Quaneno.Quick_IO.Command
{
  internal class BatchConvertCommand : AbstractMenuItemCommand
  {
    public BatchConvertCommand(ViewModel viewModel)
      : base(viewModel, MenuItemType.BatchConvert) { }

    public override void Execute(object? parameter)
    {
      try
      {
        this.ViewModel.AllowDrop = false;
        this.ViewModel.Player?.Stop();
        this.ViewModel.BatchConvertViewModel.Iinitialization();
        var wnd = new BatchConvertWindow()
        {
          Owner = this.Window!,
          Title = GuiFactory.GetXmlDataProviderString("BatchConvertTitle"),
          DataContext = this.ViewModel,
          ShowInTaskbar = false,
          WindowStartupLocation = WindowStartupLocation.CenterOwner,
          ResizeMode = ResizeMode.NoResize
        };
        // These bindings use BatchConvertViewModel as their Source rather than the window's
        // DataContext, which is the main ViewModel, so drops and double-clicks in the window reach
        // the batch commands.
        wnd.SetBinding(BatchConvertWindow.SingleFileDropCommandProperty, new System.Windows.Data.Binding() { Source = this.ViewModel.BatchConvertViewModel, Path = new PropertyPath("SingleFileDropCommand") });
        wnd.SetBinding(BatchConvertWindow.MultiFileDropCommandProperty, new System.Windows.Data.Binding() { Source = this.ViewModel.BatchConvertViewModel, Path = new PropertyPath("MultiFileDropCommand") });
        wnd.SetBinding(BatchConvertWindow.ReplaceAudioFileMouseDoubleClickCommandProperty, new System.Windows.Data.Binding() { Source = this.ViewModel.BatchConvertViewModel, Path = new PropertyPath("ReplaceAudioFileMouseDoubleClickCommand") });
        // ShowDialog blocks until the window closes, so AllowDrop stays false for the dialog's
        // whole lifetime.
        wnd.ShowDialog();
      }
      finally
      {
        this.ViewModel.AllowDrop = true;
      }
    }

    /// <summary>
    /// The command is always enabled, even when no file is loaded.
    /// </summary>
    protected override bool InternalCanExecute(object? parameter) => true;
  }
}
