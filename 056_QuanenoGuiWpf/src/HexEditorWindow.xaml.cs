/*
 * Hosts the hex editor and lets its ByteProvider data context approve or block closing.
 */
using System.ComponentModel;
using System.Windows;
using Quaneno.Gui.Wpf.Core;

namespace Quaneno.Gui.Wpf;

public partial class HexEditorWindow : Window
{
    public HexEditorWindow()
    {
        InitializeComponent();
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        if (DataContext is ByteProvider byteProvider)
        {
            // Close receives this window, and a false result cancels the close so the window stays
            // open.
            if (byteProvider.Close(this))
            {
                base.OnClosing(e);
            }
            else
            {
                e.Cancel = true;
            }
        }
    }
}
