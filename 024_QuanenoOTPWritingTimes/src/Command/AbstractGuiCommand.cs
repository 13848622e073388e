/*
 * Base class for the WPF commands. CanExecuteChanged subscriptions are forwarded to
 * CommandManager.RequerySuggested, so WPF decides when to requery CanExecute. Each subscribed
 * handler is also recorded in TempEventHandler, which lets derived commands detach old handlers
 * with ClearOldEvent. Subclasses supply Execute and CanExecute and share the ViewModel given at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Quaneno.OTP_Writing_Times.Command
{
  public abstract class AbstractGuiCommand : ICommand
  {
    protected List<EventHandler> TempEventHandler;

    protected AbstractGuiCommand(ViewModel viewModel)
    {
      this.TempEventHandler = new List<EventHandler>();
      this.ViewModel = viewModel;
    }

    protected ViewModel ViewModel { get; private set; }

    #region ICommand Members

    public event EventHandler CanExecuteChanged
    {
      add
      {
        CommandManager.RequerySuggested += value;

        // Re-creates the list if a subclass has set this protected field to null.
        if (this.TempEventHandler == null)
          this.TempEventHandler = new List<EventHandler>();

        this.TempEventHandler.Add(value);
      }
      remove
      {
        CommandManager.RequerySuggested -= value;

        if (this.TempEventHandler.IndexOf(value) != -1)
          this.TempEventHandler.Remove(value);
      }
    }

    public abstract void Execute(object parameter);

    public abstract bool CanExecute(object parameter);

    #endregion

    /// <summary>
    /// Detaches every recorded handler except the newest, oldest first. Each -= runs the remove
    /// accessor, which takes index 0 out of the list, so the count drops by one on each pass.
    /// Returns true if at least one handler was detached.
    /// </summary>
    protected bool ClearOldEvent()
    {
      var isExistEventHandler = false;

      //  最後一個動作一定是 EventHandler
      while (this.TempEventHandler.Count > 1)
      {
        CanExecuteChanged -= this.TempEventHandler[0];
        isExistEventHandler = true;
      }
      return isExistEventHandler;
    }
  }
}
