/*
 * Turns the loaded file's cue points into marks as one undoable step. Drops are switched off and
 * playback is stopped, then a ConvertCueToMarkAction runs and is pushed onto the undo stack only
 * when its Execute reports true. Running out of memory shows error E0013, and AllowDrop is
 * restored in finally.
 */
using System;
using System.Windows.Controls;

using Quaneno.Audio.Telrevan;
using Quaneno.Audio.Wave;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Undo;

namespace Quaneno.Quick_IO.Command
{
  internal class ConvertCueToMarkCommand : AbstractMenuItemCommand
  {
    public ConvertCueToMarkCommand(ViewModel viewModel)
      : base(viewModel, MenuItemType.ConvertCueToMark) { }

    public override void Execute(object? parameter)
    {
      try
      {
        this.ViewModel.AllowDrop = false;
        this.ViewModel.Player?.Stop();
        var convertCueToMarkAction = new ConvertCueToMarkAction(this.ViewModel);
        if (convertCueToMarkAction.Execute())
          this.ViewModel.UndoManager.Push(convertCueToMarkAction);
      }
      catch (OutOfMemoryException)
      {
        MessageFactory.MessageBoxShow(ErrorCode.E0013, FormSingleton.MainForm);
      }
      finally
      {
        this.ViewModel.AllowDrop = true;
      }
    }

    /// <summary>
    /// Enabled only when a file is loaded that has at least one sample and at least one cue point.
    /// </summary>
    protected override bool InternalCanExecute(object? parameter)
      => this.ViewModel.TelrevanFile is not null && this.ViewModel.TelrevanFile.SampleDatas.Length != 0 && this.ViewModel.TelrevanFile.CuePoints is not null && this.ViewModel.TelrevanFile.CuePoints.Length != 0;
  }
}
