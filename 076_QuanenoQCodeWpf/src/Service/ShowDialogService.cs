/*
 * Opens windows and standard file dialogs on behalf of view models. A window is created from its
 * type by its parameterless constructor, given the view model as DataContext, and optionally owned
 * by the main window. Show opens it modeless with no owner by default, while ShowDialog opens it
 * modal with the main window as owner by default. The file dialog helpers copy settings from the
 * info objects, apply the initial directory only when it exists, and return true only when the
 * user confirmed.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;

namespace Quaneno.QCode.Wpf.Service
{
    class ShowDialogService
    {
        public static void Show<T>(object vm, bool owner = false) where T : Window
        {
            try
            {
                // The window type needs a public parameterless constructor, or CreateInstance
                // throws.
                Window window = (Window)Activator.CreateInstance(typeof(T));
                window.DataContext = vm;
                if (owner == true)
                {
                    window.Owner = Application.Current.MainWindow;
                }

                window.Show();
            }
            catch (Exception)
            {
                throw;
            }
        }
        public static bool? ShowDialog<T>(object vm, bool owner = true) where T : Window
        {
            return ShowDialog(vm, typeof(T), owner);
        }
        /// <summary>
        /// This overload has no type constraint, so a type that is not a Window fails at the cast
        /// with InvalidCastException.
        /// </summary>
        public static bool? ShowDialog(object vm, Type type, bool owner)
        {
            try
            {
                Window window = (Window)Activator.CreateInstance(type);
                window.DataContext = vm;
                if (owner == true)
                {
                    window.Owner = Application.Current.MainWindow;
                }

                // Blocks until the window closes and returns its DialogResult.
                return window.ShowDialog();
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 開啟檔案對話窗
        /// </summary>
        /// <param name="openFileInfo"></param>
        /// <param name="filePaths"></param>
        /// <returns></returns>
        public static bool OpenFileDialog(OpenFileInfo openFileInfo, out string[] filePaths)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = openFileInfo.Filter;
            openFileDialog.Multiselect = openFileInfo.Multiselect;
            openFileDialog.Title = openFileInfo.Title;
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.ReadOnlyChecked = true;
            // A missing or null directory is skipped, leaving the dialog's default location in
            // use.
            if (Directory.Exists(openFileInfo.InitialDirectory))
            {
                openFileDialog.InitialDirectory = openFileInfo.InitialDirectory;
            }
            var result = openFileDialog.ShowDialog();
            // filePaths is assigned even when the user cancels, so callers check the return value
            // before using it.
            filePaths = openFileDialog.FileNames;
            if (result == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 儲存檔案對話窗
        /// </summary>
        /// <param name="saveFileInfo"></param>
        /// <param name="filePaths"></param>
        /// <returns></returns>
        public static bool SaveFileDialog(SaveFileInfo saveFileInfo, out string[] filePaths)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = saveFileInfo.FileName;
            saveFileDialog.Filter = saveFileInfo.Filter;
            saveFileDialog.Title = saveFileInfo.Title;
            saveFileDialog.DefaultExt = saveFileInfo.DefaultExt;
            saveFileDialog.AddExtension = saveFileInfo.AddExtension;
            saveFileDialog.OverwritePrompt = saveFileInfo.OverwritePrompt;
            // Same rule as the open dialog: only an existing directory is applied.
            if (Directory.Exists(saveFileInfo.InitialDirectory))
            {
                saveFileDialog.InitialDirectory = saveFileInfo.InitialDirectory;
            }
            var result = saveFileDialog.ShowDialog();
            filePaths = saveFileDialog.FileNames;
            if (result == true)
            {
                return true;
            }
            return false;
        }
    }
}
