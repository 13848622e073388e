/*
 * Base for WPF commands that receive their data and chip services through properties and leave
 * CanExecute and Execute to subclasses. CanExecuteChanged is forwarded to
 * CommandManager.RequerySuggested, so command state is requeried whenever WPF suggests it.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Service;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Model;
using System;
using System.Threading;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.Command
{
    public abstract class SectionCommandBase : ICommand
    {
        public DataService Service { get; set; }
        public ChipService ChipService { get; set; }
        public abstract bool CanExecute(object parameter);
        public abstract void Execute(object parameter);

        public virtual event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Polls the parser once a second for up to ten tries, about ten seconds. It returns as
        /// soon as the parser is idle, or after the last try even if parsing continues. The sleep
        /// blocks the calling thread, and the wait cursor is always cleared in finally.
        /// </summary>
        protected void WaitParsing()
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                const int MAX_COUNT = 10;
                int count = 0;
                while (count < MAX_COUNT)
                {
                    if (ParserState.Idle == ParserService.ParserState)
                    {
                        break;
                    }
                    count++;
                    Thread.Sleep(1000);
                }

            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
