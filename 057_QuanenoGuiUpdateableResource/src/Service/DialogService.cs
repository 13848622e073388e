/*
 * Wraps WPF and Windows Forms dialogs behind one service: message boxes, file and folder pickers,
 * and windows created from a type with a view model as DataContext. Message boxes, the About
 * dialog and modal windows get their owner from GetMainWindow. GetMainWindow returns the
 * application's main window, or, when given a window type, the first open window of exactly that
 * type, which WindowExists finds. Each dialog family reports back in its own form:
 * MessageBoxResult, a bool with an out list of paths, a path string, or a nullable bool.
 */
using Microsoft.Win32;
using Quaneno.Gui.UpdateableResource.Data;
using Quaneno.Gui.Wpf;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using Quaneno.Gui.UpdateableResource.Data.DialogInfo;


namespace Quaneno.Gui.UpdateableResource.Service
{
    public class DialogService
    {
        /// <summary>
        /// The overloads differ only in defaults: without msbResult the default result is
        /// MessageBoxResult.None, and without isOwner the box is owned by the main window when one
        /// exists.
        /// </summary>
        public MessageBoxResult ShowMessageBox(
            object sender
            , string message
            , string title
            , MessageBoxButton msbButton
            , MessageBoxImage msbImage)
        {
            return ShowMessage(message, title, msbButton, msbImage, MessageBoxResult.None, true);
        }

        public MessageBoxResult ShowMessageBox(
            object sender
            , string message
            , string title
            , MessageBoxButton msbButton
            , MessageBoxImage msbImage
            , bool isOwner)
        {
            return ShowMessage(message, title, msbButton, msbImage, MessageBoxResult.None, isOwner);
        }

        public MessageBoxResult ShowMessageBox(
            object sender
            , string message
            , string title
            , MessageBoxButton msbButton
            , MessageBoxImage msbImage
            , MessageBoxResult msbResult)
        {
            return ShowMessage(message, title, msbButton, msbImage, msbResult, true);
        }

        public MessageBoxResult ShowMessageBox(
            object sender
            , string message
            , string title
            , MessageBoxButton msbButton
            , MessageBoxImage msbImage
            , MessageBoxResult msbResult
            , bool isOwner)
        {
            return ShowMessage(message, title, msbButton, msbImage, msbResult, isOwner);
        }

        /// <summary>
        /// The owner is always the application's main window; when isOwner is false or no main
        /// window is set, the ownerless Show overload is used and the box is tied to no window.
        /// </summary>
        private MessageBoxResult ShowMessage(
            string message
            , string title
            , MessageBoxButton msbButton
            , MessageBoxImage msbImage
            , MessageBoxResult msbResult
            , bool isOwner)
        {
            var owner = GetMainWindow(null);
            return isOwner && owner != null
                ? System.Windows.MessageBox.Show(owner, message, title, msbButton, msbImage, msbResult)
                : System.Windows.MessageBox.Show(message, title, msbButton, msbImage, msbResult);
        }

        public bool OpenFileDialog(
          object sender
          , OpenFileInfo openFileInfo
          , out List<string> filePaths)
        {
            // Assigned before the dialog opens so that the out list is empty, not null, when the
            // user cancels.
            filePaths = new List<string>();
            var openFile = new Microsoft.Win32.OpenFileDialog
            {
                Filter = openFileInfo.Filter,
                Multiselect = openFileInfo.MultiSelect,
                RestoreDirectory = openFileInfo.RestoreDirectory,
                Title = openFileInfo.Title
            };

            // ShowDialog returns bool?, so comparing with true treats both false and null as a
            // cancel.
            if (openFile.ShowDialog() != true) return false;
            // FileNames holds every selected file; with Multiselect off it holds the single
            // choice.
            filePaths = openFile.FileNames.ToList();
            return true;
        }

        public string FolderBrowserDialog(object sender)
        {
            var folder = new FolderBrowserDialog();

            // Any result other than OK gives an empty string, which is how callers tell a cancel
            // from a chosen folder.
            if (folder.ShowDialog() != DialogResult.OK)
                return string.Empty;

            return folder.SelectedPath;
        }

        public bool SaveFileDialog(
          object sender
          , SaveFileInfo saveFileInfo
          , out List<string> filePaths)
        {
            // Same contract as OpenFileDialog: an empty list and false on cancel, true with the
            // paths from FileNames on confirm.
            filePaths = new List<string>();
            var openFile = new Microsoft.Win32.SaveFileDialog
            {
                FileName = saveFileInfo.FileName,
                Filter = saveFileInfo.Filter,
                RestoreDirectory = saveFileInfo.RestoreDirectory,
                Title = saveFileInfo.Title
            };

            if (openFile.ShowDialog() != true) return false;
            filePaths = openFile.FileNames.ToList();
            return true;
        }

        public void Show<T>(object sender, object viewModel) where T : System.Windows.Window
        {
            try
            {
                // Activator.CreateInstance needs T to have a public parameterless constructor; the
                // window is shown modeless with no owner, so this method returns at once.
                var dialog = (System.Windows.Window)Activator.CreateInstance(typeof(T));
                dialog.DataContext = viewModel;
                dialog.Show();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool? ShowDialog<T>(
            object sender
            , object viewModel
            , bool isSettingOwner = true
            , bool isIconByOwner = false) where T : System.Windows.Window
        {
            return ShowDialog(sender, viewModel, isSettingOwner, isIconByOwner, typeof(T));
        }

        private bool? ShowDialog(
            object sender
            , object viewModel
            , bool isSettingOwner
            , bool isIconByOwner
            , Type dialogType
            , Type ownerWindow = null)
        {
            try
            {
                // With ownerWindow null, as ShowDialog<T> passes it, the owner is the main window;
                // with a type, it is the first open window of that type, or null if none is open.
                var owner = GetMainWindow(ownerWindow);
                var dialog = (System.Windows.Window)Activator.CreateInstance(dialogType);
                if (isSettingOwner)
                    dialog.Owner = owner;

                // If owner is null here, reading its Icon throws and the catch below returns
                // false.
                if (isIconByOwner)
                    dialog.Icon = owner.Icon;

                dialog.DataContext = viewModel;
                return dialog.ShowDialog();
            }
            catch (Exception)
            {
                // An exception during creation, setup or ShowDialog returns false, the same value
                // a dialog closed with a false result gives.
                return false;
            }
        }

        /// <summary>
        /// Compares exact runtime types, so a window of a derived type does not match; the callback
        /// runs exactly once, with the first match or with null.
        /// </summary>
        public void WindowExists(Action<System.Windows.Window> callBack, Type type)
        {
            foreach (var window in System.Windows.Application.Current.Windows)
            {
                if (window.GetType() == type)
                {
                    callBack((System.Windows.Window)window);
                    return;
                }
            }

            callBack(null);
        }

        private System.Windows.Window GetMainWindow(Type windowClassType)
        {
            System.Windows.Window window = null;

            if (windowClassType != null)
            {
                // WindowExists calls back synchronously, so window is already set when it returns.
                WindowExists
                    (w =>
                    {
                        window = w;
                    }, windowClassType);
            }
            else
            {
                window = System.Windows.Application.Current.MainWindow;
            }

            return window;
        }

        /// <summary>
        /// Shows the About window modally, owned by the main window, and returns DialogResult.None
        /// however it is closed.
        /// </summary>
        public DialogResult ShowAboutDialog(object sender)
        {
            try
            {
                var owner = GetMainWindow(null);
                var dialog = (System.Windows.Window)new AboutDialogWpf();
                dialog.Owner = owner;
                dialog.ShowDialog();
                return DialogResult.None;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
