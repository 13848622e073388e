/*
 * Base for WPF commands: subclasses supply Execute, CanExecute defaults to true, and
 * CanExecuteChanged forwards to CommandManager.RequerySuggested so WPF re-queries on its own
 * triggers.
 */
using System;
using System.Windows.Input;

namespace Quaneno.SpiEncoder.Command
{
   public abstract class ICommands : ICommand
   {
      public abstract void Execute(object parameter);

      public virtual bool CanExecute(object parameter)
      {
         return true;
      }
      
      public event EventHandler CanExecuteChanged
      {
         add => CommandManager.RequerySuggested += value;
         remove => CommandManager.RequerySuggested -= value;
      }
   }
}
