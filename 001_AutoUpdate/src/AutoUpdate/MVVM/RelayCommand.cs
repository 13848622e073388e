using System;

namespace AutoUpdate.MVVM
{
    /// <summary>
    /// A command that runs an action with the command parameter (MVVM Light's WPF command).
    /// </summary>
    internal class RelayCommand<T> : GalaSoft.MvvmLight.CommandWpf.RelayCommand<T>
    {
        public RelayCommand(Action<T> execute) : base(execute)
        {
        }
    }
}
