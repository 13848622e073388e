/*
 * Creates the application's main window as a LoginWindow whose data context is a new ViewModel,
 * and disposes that view model when the window closes.
 */
using System.Windows;

namespace Quaneno.OTP_Writing_Times.Gui
{
    /// <summary>
    /// FormSingleton
    /// </summary>
    public static class FormSingleton
    {
        /// <summary>
        /// MainForm
        /// </summary>
        public static Window MainForm { get; set; }

        /// <summary>
        /// Initialize
        /// </summary>
        public static void Initialize()
        {
            MainForm = new LoginWindow();

            var viewModel = new ViewModel();
            MainForm.DataContext = viewModel;
            // Disposal is tied to the Closed event, so the view model lives as long as this
            // window.
            MainForm.Closed += (sender, args) =>
            {
                viewModel.Dispose();
            };
        }
    }
}
