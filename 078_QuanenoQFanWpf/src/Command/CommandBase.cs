using System;
using System.Windows.Input;
using Quaneno.QFan.Wpf.Model;

namespace Quaneno.QFan.Wpf.Command
{
    /// <summary>
    /// A command on the loaded project: Execute hands the project (null when none is loaded) to
    /// Run. WPF asks CanExecute again whenever it re-queries its commands.
    /// </summary>
    internal class CommandBase : ICommand
    {
        protected CommandBase(DataService service)
        {
            Service = service;
        }

        public DataService Service { get; }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            Service.GetData(Run);
        }

        /// <summary>
        /// Does nothing here; the commands say what they do with the project.
        /// </summary>
        public virtual void Run(DataItem item, Exception e)
        {
        }
    }
}
