/*
 * Base for the menu commands: subclasses supply Execute, CanExecute is always true unless
 * overridden, and CanExecuteChanged subscriptions go to CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace Quaneno.BelnoRen.Commands
{
	internal abstract class ICommands : ICommand
	{
		public abstract void Execute(object parameter);

		public virtual bool CanExecute(object parameter)
		{
			return true;
		}

		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}
	}
}
