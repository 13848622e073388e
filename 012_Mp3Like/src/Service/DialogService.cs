/*
 * Wraps WPF and Win32 dialogs behind one service, so callers pass view models and settings instead
 * of building windows themselves. Message boxes and modal windows are owned by the application's
 * main window when the caller asks for it. The file dialogs copy their settings from an info
 * object and report the chosen paths through an out list. The about and history windows are filled
 * from embedded resources and fixed text. Every public method takes a sender argument, but none of
 * the shown bodies read it.
 */
using Microsoft.Win32;
using Mp3Like.Data.DialogInfo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

namespace Mp3Like.Service
{
    internal class DialogService 
    {
        #region 公開方法

        public MessageBoxResult ShowMessageBox(object sender, string message, string title, MessageBoxButton msbButton, MessageBoxImage msbImage, bool isOwner = true)
        {
            return this.ShowMessage(message, title, msbButton, msbImage, isOwner);
        }

        private MessageBoxResult ShowMessage(string message, string title, MessageBoxButton msbButton, MessageBoxImage msbImage, bool isOwner = true)
        {
            Window owner = Application.Current.MainWindow;
            // Falls back to an unowned box when isOwner is false or the application has no main
            // window set.
            return (isOwner && owner != null) ? MessageBox.Show(owner, message, title, msbButton, msbImage) : MessageBox.Show(message, title, msbButton, msbImage);
        }

        public bool OpenFileDialog(object sender, OpenFileInfo openFileInfo, out List<string> filePaths)
        {
            // The list is assigned before the dialog opens, so the out value is an empty list
            // rather than null when the user cancels.
            filePaths = new List<string>();

            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog
            {
                Filter = openFileInfo.Filter,
                Multiselect = openFileInfo.Multiselect,
                RestoreDirectory = openFileInfo.RestoreDirectory,
                Title = openFileInfo.Title
            };
            bool? dr = ofd.ShowDialog();
            // ShowDialog returns false or null when the dialog closes without confirming, and both
            // count as a cancel.
            if (dr != true)
                return false;

            // FileNames lists every chosen file; a single selection gives one entry.
            filePaths = ofd.FileNames.ToList();

            return true;
        }
        public bool SaveFileDialog(object sender, SaveFileInfo saveFileInfo, out List<string> filePaths)
        {
            filePaths = new List<string>();

            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog
            {
                FileName = saveFileInfo.FileName,
                Filter = saveFileInfo.Filter,
                RestoreDirectory = saveFileInfo.RestoreDirectory,
                Title = saveFileInfo.Title
            };
            bool? dr = sfd.ShowDialog();
            if (dr != true)
                return false;

            // The chosen path is returned as a list so the result has the same shape as the
            // open-file result.
            filePaths = sfd.FileNames.ToList();

            return true;
        }

        public void Show<T>(object sender, object viewModel) where T : Window
        {
            try
            {
                // Activator needs a public parameterless constructor on T. This window is modeless
                // and unowned, and any failure is rethrown to the caller, unlike the modal path
                // below.
                Window dialog = (Window)Activator.CreateInstance(typeof(T));
                dialog.DataContext = viewModel;
                dialog.Show();
            }
            catch (Exception)
            {
                throw;
            }
        }
        public bool? ShowDialog<T>(object sender, object viewModel, bool isSettingOwner = true) where T : Window
        {
            return this.ShowDialog(sender, viewModel, isSettingOwner, typeof(T));
        }

        private bool? ShowDialog(object sender, object viewModel, bool isSettingOwner, Type dialogType)
        {
            try
            {
                Window dialog = (Window)Activator.CreateInstance(dialogType);
                if (isSettingOwner)
                {
                    // With Owner set, the modal window stays tied to the main window.
                    dialog.Owner = Application.Current.MainWindow;
                }
                dialog.DataContext = viewModel;
                return dialog.ShowDialog();
            }
            catch (Exception)
            {
                // Any exception from creating, owning or showing the window is swallowed and
                // reported as false, so callers see it the same way as a cancelled dialog.
                return false;
            }
        }

        public System.Windows.Forms.DialogResult ShowAboutDialog(object sender, string title, string company, string mail, string web)
        {
            // A null or empty title leaves the about window on its default content; only a
            // non-empty title switches to the custom texts below.
            bool isCustom = !string.IsNullOrEmpty(title);
            Quaneno.Gui.AboutDialogWpf about = new Quaneno.Gui.AboutDialogWpf()
            {
                Owner = Application.Current.MainWindow,
            };

            if (isCustom)
            {
                about.IsCustomAboutInfo = true;
                about.TitleText = string.Format("{0} {1}", "About", title);
                about.ToolLogoIcon = Properties.Resources.Mp3LikeIcon;
                about.ProductText = string.Format("{0} 3.40", title);
                about.BuildText = string.Format("[{0}: {1}]", "Build", "250829.00");
                // The CRLF puts the rights notice on a second line under the company name.
                about.CopyrightText = string.Format("Copyright © 2011 {0}{1}{2}", company, "\r\n", "All Rights Reserved.");
                about.WebLinkText = web;
                // The mail text and its mailto target are set only when an address is given;
                // otherwise the window keeps its default mail fields.
                if (!string.IsNullOrEmpty(mail))
                {
                    about.MailLinkText = mail;
                    about.MailLinkUri = "mailto:" + mail;
                }
            }
            about.ShowDialog();
            // None is returned whatever the user does, so the return value carries no information.
            return DialogResult.None;
        }

        public System.Windows.Forms.DialogResult ShowHistoryDialog(object sender)
        {
            byte[] byteData = Properties.Resources.History;
            // If the resource is missing, the method returns without showing anything.
            if (byteData == null) return DialogResult.None;
            // The bytes are decoded as UTF-8 and encoded again before loading, so the history
            // reader gets a UTF-8 stream; invalid byte sequences become replacement characters on
            // the way.
            char[] cData = Encoding.UTF8.GetChars(byteData);
            Quaneno.Gui.Wpf.RevisionHistoryWpf history = new Quaneno.Gui.Wpf.RevisionHistoryWpf()
            {
                Owner = Application.Current.MainWindow
            };
            history.LoadHistory(new MemoryStream(Encoding.UTF8.GetBytes(cData)));
            history.ShowDialog();
            return System.Windows.Forms.DialogResult.None;
        }
        #endregion 公開方法
    }
}
