using System;
using System.Windows;
using Mp3Like.ViewModel;

namespace Mp3Like.Start
{
    /// <summary>
    /// Start of MP3-Like: the view model locator is the application resource "Locator" the views
    /// bind to, and the main window shows its main view model.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var locator = new ViewModelLocator();
            var app = new Application();
            app.Resources["Locator"] = locator;
            app.Run(new MainWindow { DataContext = locator.Main });
        }
    }
}
