// Stand-in for the IDE host (not in this project): the shared core of its chip configuration
// wizards: the view model base, the page contract and the window helper. (The wizard window contract,
// which names the library's mask ROM, is Miviria.Config.Core.IWizardWindow in 018.)
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Miviria.Config.Core
{
    /// <summary>
    /// Base for the wizards' view models; raises PropertyChanged so WPF bindings refresh.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// One page of a configuration wizard.
    /// </summary>
    public interface IPageViewModel
    {
        string DisplayName { get; }
    }

    public static class WindowExtensions
    {
        private const int GWL_STYLE = -16;
        private const int WS_MINIMIZEBOX = 0x20000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Removes the minimize button from the window's title bar.
        /// </summary>
        public static void HideMinimize(this Window window)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_MINIMIZEBOX);
        }
    }
}
