/*
 * Creates a window of the requested type and shows it as a modal dialog bound to the given view
 * model. When isSettingOwner is true, the application's main window becomes its owner. The
 * dialog's result is returned, and false is returned when the window can't be created or shown.
 */
using System;
using System.Windows;

namespace Q_Writer.Model
{
    internal class DialogService
    {
        public static bool? ShowDialog<T>(object sender, object viewModel, bool isSettingOwner = true) where T : Window
        {
            return ShowDialog(sender, viewModel, isSettingOwner, typeof(T));
        }

        private static bool? ShowDialog(object sender, object viewModel, bool isSettingOwner, Type dialogType)
        {
            try
            {
                // CreateInstance needs a public parameterless constructor. If the created object
                // is not a Window, nothing is shown and the method falls through to return false.
                if (Activator.CreateInstance(dialogType) is Window window)
                {
                    if (isSettingOwner)
                    {
                        window.Owner = Application.Current.MainWindow;
                    }

                    window.DataContext = viewModel;

                    return window.ShowDialog();
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }
    }
}
