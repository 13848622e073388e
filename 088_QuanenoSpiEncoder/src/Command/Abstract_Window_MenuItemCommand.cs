/*
 * Base for menu commands that act on a window. CanExecute(object) resolves the window from the
 * command parameter and records the enabled state. The sealed Execute(object) runs the subclass's
 * parameterless Execute between setup steps (drop off, load timer stopped) and teardown steps.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
  internal abstract class Abstract_Window_MenuItemCommand: Abstract_MenuItemCommand
  {
    #region DataField

    private readonly bool _isCancelUiEdit;
    #endregion

    #region Properties

    protected internal Window Window { get; protected set; }
    #endregion

    #region Constructor

    protected Abstract_Window_MenuItemCommand(ViewModel viewModel, MenuItemType menuItemType, bool isCancelUiEdit = true) : base(viewModel, menuItemType) => this._isCancelUiEdit = isCancelUiEdit;
    #endregion
    
    #region Abstract Methods
    protected abstract void Execute();
    protected abstract bool CanExecute();
    #endregion

    #region Methods
    sealed public override void Execute(object parameter) 
    {
      try
      {
        // Any failure, including a false CanExecute, goes to ExecuteException, and the finally
        // block still restarts the load timer and turns drop back on.
        if (!CanExecute(parameter)) throw new Exception();
        ViewModel.AllowDrop = false;
        Window?.LoadTimerStop();
        // Pending UI edits are cancelled first unless the constructor was given false.
        if ( this._isCancelUiEdit ) Window?.CancelUiEdit();
        Execute();
        return;
      }
      catch { this.ExecuteException(); return; }  
      finally
      {
        Window?.LoadTimerStart();
        if (null != ViewModel) ViewModel.AllowDrop = true;
      }
    }

    public override bool CanExecute(object parameter)
    {
      // The window is taken from the first non-null parameter and kept from then on.
      if ((null != parameter) && (null == this.Window)) this.Window = parameter.GetWindow();
      return SetEnabled(this.CanExecute());
    }

    protected virtual void ExecuteException() {}

    protected void RunExternalCommand(ICommand command, object parameter)
    {
      if (command.CanExecute(parameter))
      {
        command.Execute(parameter);
        ViewModel.AllowDrop = false;
      }
    }
    #endregion 
  }  
}
