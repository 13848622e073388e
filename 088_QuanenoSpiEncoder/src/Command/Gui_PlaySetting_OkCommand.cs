/*
 * Closes the play setting window passed as parameter, with a wait cursor shown meanwhile; any
 * failure only resets the cursor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Factory;

namespace Quaneno.SpiEncoder.Command
{
  internal class Gui_PlaySetting_OkCommand : Abstract_MenuItemCommand
  {   
    #region Properties

    internal Window Window { get; private set; }

    #endregion

    #region Constructor

    internal Gui_PlaySetting_OkCommand(ViewModel viewModel) : base(viewModel, MenuItemType.PlaySetting_Ok)
    {}

    #endregion

    #region Method
    public override void Execute(object parameter)
    {
      try
      {
        Mouse.OverrideCursor = Cursors.Wait;
        if (!this.CanExecute(parameter)) throw new Exception();
        this.Window.Close();
        Mouse.OverrideCursor = null;
      }
      catch { Mouse.OverrideCursor = null; }      
    }

    public override bool CanExecute(object parameter)
    {
      try
      {
        // A non-Window parameter sets Window to null, which disables the command.
        if (null != parameter) this.Window = parameter as Window;
        // A window without a presentation source is not connected to the screen (not yet shown, or
        // already closed), and in that case ClearOldEvent runs.
        if ((null != this.Window) && (null == PresentationSource.FromVisual(this.Window))) this.ClearOldEvent();
        return SetEnabled((null != this.Window));
      }
      catch { return SetEnabled(false); }      
    }
    #endregion 
  }
}
