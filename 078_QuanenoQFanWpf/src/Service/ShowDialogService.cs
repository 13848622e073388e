using System;
using System.Windows;

namespace Quaneno.QFan.Wpf.Service
{
    class ShowDialogService
    {
        /// <summary>
        /// Shows a new window of type T on the view model, modal; with owner set it belongs to the
        /// main window. Returns the window's DialogResult.
        /// </summary>
        public static bool? ShowDialog<T>(object vm, bool owner = true) where T : Window
        {
            Window window = (Window)Activator.CreateInstance(typeof(T));
            window.DataContext = vm;
            if (owner)
            {
                window.Owner = Application.Current.MainWindow;
            }
            return window.ShowDialog();
        }
    }
}
