using System;
using Quaneno.QCode;
using Quaneno.QCode.Wpf;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel;

namespace Quaneno.QCode.Wpf.Start
{
    /// <summary>
    /// Start of the Q-Code editor: creates the application (its resources take the language
    /// dictionary), brings the settings of an earlier version over, sets the language, hands the
    /// command line (a file to open) to the main view model and runs the application with its
    /// main window.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var app = new App();
            ApplicationSetting.Upgrade();
            CultureService.Initialize();
            MainViewModel.Parameters = args;
            app.Run(new MainWindow());
        }
    }
}
