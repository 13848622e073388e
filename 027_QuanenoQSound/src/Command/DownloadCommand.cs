/*
 * Saves the open project when needed, then opens the download window for it. Enable keeps the
 * command off while no file is open or a download is running. Run stops if a required save returns
 * false; otherwise it shows DownloadWindow modally over the main form, with the chip from settings
 * preselected.
 */
using Quaneno.Core;
using Quaneno.Gui;
using Quaneno.QSound.Collection;
using Quaneno.QSound.Gui;
using Quaneno.QSound.Gui.Dialog;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Properties;
using Quaneno.QSound.Service;
using Quaneno.Util;
using System.IO;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Quaneno.QSound.Command
{
    internal class DownloadCommand : MenuCommand
    {
        public override Keys ShortKeys { get { return Keys.F9; } }
        public override string Text { get { return "&Download..."; } }
        public override bool Enable { get { return FormSingleton.MainForm != null && FormSingleton.MainForm.OpenForm && !DownloadService.OnDownloading; } }
        public override void Run()
        {
            bool save = true;
            // A save is due when the file is not of NYWB type, the current project has unsaved
            // changes, or no file with the NYWB extension sits beside the current path. The checks
            // run left to right and stop at the first true one.
            if (this.CurrentFile.FileType != FileType.NYWB || ProjectService.CurrentItem.IsFileChange || !System.IO.File.Exists(System.IO.Path.ChangeExtension(CurrentFile.FilePath, FileType.NYWB.GetFileTypeExtension())))
            {
                // In Engineer mode the user is always asked for a path through Save As; otherwise
                // the plain Save is used.
                if (ApplicationInfo.Engineer)
                {
                    save = new MenuCommandSaveAs().SaveAs();
                }
                else
                {
                    save = new MenuCommandSave().Save();
                }
            }
            if (save)
            {
                var model = new DownloadWindowViewModel(this.CurrentFile);
                model.SelectedChip = Settings.Default.DownloadIC;
                var element = new DownloadWindow()
                {
                    DataContext = model,
                };

                // This ties the WPF window to the WinForms main form so that it stays in front of
                // it while shown.
                var result = new WindowInteropHelper(element);
                result.Owner = FormSingleton.MainForm.Handle;

                element.ShowDialog();
            }
        }
    }
}
