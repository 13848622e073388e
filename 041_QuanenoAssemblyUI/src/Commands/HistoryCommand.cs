/*
 * Shows the revision history dialog, owned by the main window, filled from the history.xml
 * resource embedded in this assembly.
 */
using System.Reflection;
using System.Windows;
using Quaneno.Assembly.UI.ViewModel;
using Quaneno.Gui.Wpf;

namespace Quaneno.Assembly.UI.Commands;

internal class HistoryCommand : CommandBase
{
    private readonly ProjectViewModel _context;

    public HistoryCommand(ProjectViewModel context)
    {
        _context = context;
    }

    public override void Execute(object parameter)
    {
        var dialog = new RevisionHistoryWpf();

        // The using block disposes the resource stream as soon as LoadHistory returns, before the
        // dialog is shown.
        using (var stream = System.Reflection.Assembly.GetAssembly(typeof(HistoryCommand))
                   .GetManifestResourceStream("Quaneno.Assembly.UI.Resource.history.xml"))
        {
            dialog.LoadHistory(stream);
        }

        dialog.Owner = Application.Current.MainWindow;
        dialog.ShowDialog();
    }
}
