/*
 * Base WPF menu command. Execute fetches the current project through DataService.GetData and hands
 * it to Run, which subclasses override, while CanExecute defaults to true.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.Command.Menu
{
    public class MenuCommand : ICommand, INotifyPropertyChanged
    {
        public MenuCommand(DataService service)
        {
            Service = service;
        }

        /// <summary>
        /// Forwarded to CommandManager.RequerySuggested, so WPF re-evaluates CanExecute on its own
        /// requery triggers, such as focus or input changes, instead of this class raising the
        /// event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public DataService Service { get; }

        public virtual bool CanExecute(object parameter) { return true; }
        public virtual void Execute(object parameter)
        {
            Service.GetData((current, e) =>
            {
                Run(current);
            });
        }
        /// <summary>
        /// Does nothing by default, so a subclass that overrides neither Execute nor Run has no
        /// effect.
        /// </summary>
        public virtual void Run(IProject current)
        {

        }
    }
}
