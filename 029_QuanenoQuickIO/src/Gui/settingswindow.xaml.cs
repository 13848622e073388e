/*
 * Code-behind for the settings window: when the first dropped file has the extension of the Json
 * file type, its path and the window's ViewModel go to SettingsOnDropCommand.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Util;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// SettingsWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SettingsWindow : BaseWindow
    {
        public SettingsWindow()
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
            // Returns for non-file data or an empty list; only the first file counts.
            if (!(drgevent.Data.GetData(DataFormats.FileDrop, false) is string[] filename) || (filename.Length < 1)) return;
            var extension = Path.GetExtension(filename[0]);
            // Path here is System.IO.Path, since no other Path type is imported. The extension is
            // lowercased and loses its dot, so ".JSON" becomes "json".
            extension = extension?.ToLower().Replace(".", string.Empty);
            if ((extension != null) && new[] { FileType.Json }.Any(type => extension == type.GetFileTypeExtension()))
                new SettingsViewModel.SettingsOnDropCommand(filename[0], DataContext as ViewModel).Execute(this);
        }
    }
}
