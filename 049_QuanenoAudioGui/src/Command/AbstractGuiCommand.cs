/*
 * Base for the GUI's WPF commands, holding the view model they act on. CanExecuteChanged
 * subscribers are passed to CommandManager.RequerySuggested, so WPF requeries every command on its
 * own input events. The same subscribers are also recorded in a list, so a subclass can later
 * unsubscribe all but the newest.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Quaneno.Audio.Gui.Command
{
    public abstract class AbstractGuiCommand<T> : ICommand
    {
        #region Properties
        protected virtual T ViewModel { get; }
        /// <summary>
        /// Mirrors every handler added through CanExecuteChanged, in order, so ClearOldEvent can
        /// remove them. RequerySuggested holds handlers only weakly, and this list keeps them
        /// referenced.
        /// </summary>
        protected List<EventHandler> TempEventHandler { get; } = new List<EventHandler>();
        #endregion

        #region Event
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
                this.TempEventHandler.Add(value);
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
                if (this.TempEventHandler.Contains(value) == true)
                {
                    this.TempEventHandler.Remove(value);
                }
            }
        }
        #endregion

        protected AbstractGuiCommand(T viewModel)
        {
            this.ViewModel = viewModel;
        }

        public abstract void Execute(object parameter);
        public abstract bool CanExecute(object parameter);

        /// <summary>
        /// Unsubscribes the oldest handler until only the newest remains. Each pass goes through
        /// the remove accessor, which also drops that handler from the list, so the loop ends.
        /// Returns true if anything was removed, and false when the list already has one handler or
        /// none.
        /// </summary>
        protected bool ClearOldEvent()
        {
            bool result = false;
            while (this.TempEventHandler.Count > 1)
            {
                this.CanExecuteChanged -= this.TempEventHandler[0];
                result = true;
            }
            return result;
        }
    }
}
