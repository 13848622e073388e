/*
 * Shows the about dialog, owned by the main window. An Images\AsmIcon.png found next to this
 * assembly is added as the tool logo.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;
using Quaneno.Assembly.UI.ViewModel;
using Quaneno.Gui.Wpf;
using Quaneno.Gui;

namespace Quaneno.Assembly.UI.Commands;

internal class AboutCommand : CommandBase
{
    private readonly ProjectViewModel _context;

    public AboutCommand(ProjectViewModel context)
    {
        _context = context;
    }

    public override void Execute(object parameter)
    {
        var dialog = new AboutDialogWpf();
        var window = Application.Current.MainWindow;
        dialog.Owner = window;

        // CodeBase is a URI; LocalPath turns it into a file path so that the assembly's folder can
        // be combined with the image path.
        var path = new Uri(GetType().Assembly.CodeBase).LocalPath;
        var logoPath = Path.Combine(Path.GetDirectoryName(path), "Images", "AsmIcon.png");
        // If the image file is missing, the dialog opens without a logo.
        if (File.Exists(logoPath))
        {
            var bi3 = new BitmapImage();
            bi3.BeginInit();
            bi3.UriSource = new Uri(logoPath);
            bi3.EndInit();
            dialog.ToolLogo = bi3;
        }
        dialog.ShowDialog();
    }
}
