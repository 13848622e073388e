using System;
using System.Windows;
using AutoUpdate.ViewModel;

namespace AutoUpdate.View
{
    /// <summary>
    /// Asks whether to install the new version and shows its revision history.
    /// </summary>
    public partial class UpdateWindow : Window
    {
        public UpdateWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// "Never" ticked: the application is no longer checked at start-up.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (DataContext is UpdateViewModel viewModel && viewModel.IsNeverUpdate)
            {
                viewModel.WriteProfileNeverUpdate(viewModel.AppInfo);
            }
        }
    }
}
