/*
 * Opens a modal window of a given Window type, with the view model as its DataContext, and returns
 * ShowDialog's result. The generic entry point only passes typeof(T) to the private worker.
 */
using System;
using System.Windows;

namespace Quaneno.Web.Plugin
{
    internal class DialogService
    {
        #region Methods
        public static bool? ShowDialog<T>(object sender, object viewModel, bool isSettingOwner = true) where T : Window
        {
            return ShowDialog(sender, viewModel, isSettingOwner, typeof(T));
        }

        private static bool? ShowDialog(object sender, object viewModel, bool isSettingOwner, Type dialogType)
        {
            try
            {
                // Needs a public parameterless constructor. Any exception here or during
                // ShowDialog is returned as false, the same result as a cancelled dialog.
                var window = (Window)Activator.CreateInstance(dialogType);
                if (isSettingOwner)
                {
                    // Only when isSettingOwner is true does the dialog get the application's main
                    // window as its owner.
                    window.Owner = Application.Current.MainWindow;
                }
                window.DataContext = viewModel;
                return window.ShowDialog();
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
