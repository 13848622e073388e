/*
 * Code-behind for the colour take-turn window. When the first dropped file has the extension of
 * the TakeTurn file type, it passes the path and the window's ViewModel to
 * ColorTakeTurnOnDropCommand. Closing the window disposes its disposable child UserControls.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Undo;
using Quaneno.Quick_IO.Factory;
using Quaneno.Util;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// QColorTakeTurnWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class QColorTakeTurnWindow : BaseWindow, IDisposable
    {
        public QColorTakeTurnWindow()
        {
            InitializeComponent();
            AllowDrop = true;
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            drgevent.Effects = drgevent.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        protected override void OnDrop(DragEventArgs drgevent)
        {
            base.OnDrop(drgevent);
            // Nothing happens for non-file data or an empty list, and files beyond the first are
            // ignored.
            if (!(drgevent.Data.GetData(DataFormats.FileDrop, false) is string[] filename) || (filename.Length < 1)) return;
            var extension = System.IO.Path.GetExtension(filename[0]);
            // Lowercased and stripped of dots, so ".ABC" becomes "abc" before the comparison.
            extension = extension?.ToLower().Replace(".", string.Empty);
            // DataContext is passed as null when it is not a ViewModel.
            if ((extension != null) && new[] { FileType.TakeTurn }.Any(type => extension == type.GetFileTypeExtension()))
                new ColorTakeTurnViewModel.ColorTakeTurnOnDropCommand(filename[0], DataContext as ViewModel).Execute(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Disposal follows base.OnClosed, after the ClosedCommand has run.
            Dispose();
        }

        public void Dispose()
        {
            foreach (var userControl in DependencyFactory.GetChildOfTypes<UserControl>(this).OfType<IDisposable>()) userControl.Dispose();
        }
    }
}
