/*
 * Menu commands for opening voice files: Run first offers to save unsaved changes through
 * CloseCurrentFile, then shows an open dialog, loads the chosen file into ProjectService and the
 * wave and split-preview views, and moves its path to the top of the recent-files setting. The
 * shared base class also supplies the dialog filter strings and the open, save-prompt and
 * recent-file steps for other file commands.
 */
using Quaneno.QSound.Service;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Quaneno.QSound.Command
{
    internal abstract class FileHandleCommand : MenuCommand
    {
        /// <summary>
        /// Upper bound on kept recent-file positions, checked against each entry's index before the
        /// new path is inserted.
        /// </summary>
        public const int RECENT_FILE_COUNT = 10;

        protected string OpenFileFilter
        {
            get
            {
                // Builds one combined filter followed by one per extension, e.g. "Voice File
                // (*.nyw, *.wav, *.mp3, *.wsk)|*.nyw;*.wav;*.mp3;*.wsk|NYW File
                // (*.nyw)|*.nyw|..."; the combined entry is first, so the dialog starts on it.
                string[] extensions = new string[] { "*.nyw", "*.wav", "*.mp3", "*.wsk" };
                var filter = new System.Collections.Generic.List<string>() { "Voice File (" + string.Join(", ", extensions) + ")|" + string.Join(";", extensions) };
                filter.AddRange(extensions.Select(extension => string.Format("{1} File ({0})|{0}", extension, extension.Replace("*.", string.Empty).ToUpper())));
                return string.Join("|", filter);
            }
        }

        protected string CloseFileFilter
        {
            get
            {
                // WAV is offered as a target only in engineer mode with the main form locked;
                // otherwise NYW is the only choice.
                if (ApplicationInfo.Engineer && FormSingleton.MainForm.Locked)
                {
                    return "WAV File (*.wav)|*.wav|NYW File (*.nyw)|*.nyw";
                }
                else
                {
                    return "NYW File (*.nyw)|*.nyw";
                }
            }
        }
        /// <summary>
        /// Returns false only when the user cancels the save prompt; Yes saves through
        /// MenuCommandSave and returns true, No discards, and a missing, unchanged or unopened file
        /// returns true without asking.
        /// </summary>
        public bool CloseCurrentFile()
        {
            if (CurrentFile != null && CurrentFile.IsFileChange && FormSingleton.MainForm.OpenForm)
            {
                var dialogResult = MessageService.Show("M0001");

                if (dialogResult == DialogResult.Yes)
                {
                    var saveCommand = new MenuCommandSave();
                    saveCommand.Run();
                }
                else if (dialogResult == DialogResult.Cancel)
                {
                    return false;
                }
            }

            return true;
        }
        
        public bool OpenFile(string Path)
        {
            try
            {
                // ProjectService.Open must succeed first because the views below read
                // ProjectService.CurrentItem; any exception is shown as an error and false is
                // returned, leaving OpenForm unchanged.
                ProjectService.Open(Path);
                FormSingleton.WaveComponent.OpenFile(ProjectService.CurrentItem);
                FormSingleton.SplitPreviewComponent.UpdateItem(ProjectService.CurrentItem);
                FormSingleton.WaveComponent.Focus();
                FormSingleton.MainForm.OpenForm = true;
                FormSingleton.MainForm.RefreshFunctionPanel();
                FormSingleton.MainForm.Text = ApplicationInfo.Text;
                return true;
            }
            catch (Exception ex)
            {
                MessageService.ShowDialog(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        public void SetRecentFile(string FilePath)
        {
            if (Properties.Settings.Default.RecentFiles == null) { Properties.Settings.Default.RecentFiles = new System.Collections.Specialized.StringCollection(); }

            // Walks backward so RemoveAt does not shift entries not yet visited; drops
            // case-insensitive duplicates of the new path, files that no longer exist and
            // positions from RECENT_FILE_COUNT up. With ten existing files all present and none
            // matching, nothing is removed and the insert below leaves eleven.
            for (int i = Properties.Settings.Default.RecentFiles.Count - 1; i >= 0; i--)
            {
                if (Properties.Settings.Default.RecentFiles[i].ToLower() == FilePath.ToLower() || !System.IO.File.Exists(Properties.Settings.Default.RecentFiles[i]) || i >= RECENT_FILE_COUNT)
                {
                    Properties.Settings.Default.RecentFiles.RemoveAt(i);
                }
            }

            Properties.Settings.Default.RecentFiles.Insert(0, FilePath);
        }
    }

    internal class MenuCommandOpen : FileHandleCommand
    {
        public override Keys ShortKeys => Keys.Control | Keys.O;

        public override Image Image => Properties.Resources.Open;

        public override string Text => "&Open...";

        public override bool Enable => FormSingleton.MainForm != null;

        public override void Run()
        {
            // Cancelling the save prompt stops here, before the open dialog appears.
            if (!CloseCurrentFile()) { return; }

            using (var openDialog = new OpenFileDialog())
            {
                openDialog.RestoreDirectory = true;
                openDialog.AddExtension = true;
                openDialog.Filter = OpenFileFilter;
                openDialog.Multiselect = false;
                openDialog.CheckFileExists = true;

                if (openDialog.ShowDialog(FormSingleton.MainForm) == DialogResult.OK)
                {
                    OpenFile(openDialog.FileName);
                    SetRecentFile(openDialog.FileName);
                }
            }
        }
    }
}
