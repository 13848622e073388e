/*
 * Adds audio files to the project as voice sections, on top of a base class that checks WPF
 * binding values and writes each command's enabled state into the view model. CanExecute stores
 * the DataGrid passed as parameter and checks that one more section fits under the section limit.
 * Execute calls CanExecute first, so the grid is set before it is used. Files come from the
 * constructor or from a multi-select open dialog. A last section with an empty path and a mute
 * value of 0 is filled by the first file, and such an empty section is appended again at the end
 * if room remains.
 */
using Quaneno.Core;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QSpeech.Command
{
    internal abstract class AbstractCommand : ICommands
    {
        /// <summary>
        /// DataGrid
        /// </summary>
        protected DataGrid DataGrid { get; set; }
        /// <summary>
        /// ViewModel
        /// </summary>
        protected ViewModel ViewModel { get; }
        /// <summary>
        /// MenuItemType
        /// </summary>
        protected MenuItemType MenuItemType { get; }
        /// <summary />
        /// <param name="viewModel"></param>
        /// <param name="menuItemType"></param>
        protected AbstractCommand(ViewModel viewModel, MenuItemType menuItemType)
        {
            MenuItemType = menuItemType;
            ViewModel = viewModel;
        }
        /// <summary>
        /// VerifyValues
        /// </summary>
        /// <param name="values"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        protected bool VerifyValues(object[] values, int length)
        {
            // Fails when the array is null or not exactly the expected size; for example, two
            // values where length is 3 gives false without checking the items.
            if (values == null || values.Length != length)
            {
                return false;
            }
            // DependencyProperty.UnsetValue marks a binding that has not produced a value yet, so
            // any such item makes the whole set invalid.
            return Array.TrueForAll(values, t => t != DependencyProperty.UnsetValue);
        }
        /// <summary>
        /// VerifyValue
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected internal bool VerifyValue(object value)
        {
            if (value == null)
            {
                return false;
            }
            return value != DependencyProperty.UnsetValue;
        }
        /// <summary>
        /// Writes the state to the view model's command entry for this menu item and passes it
        /// back, so callers can return the result in one step.
        /// </summary>
        protected bool SetEnabled(bool enabled)
        {
            ViewModel.Commands[MenuItemType].IsEnabled = enabled;
            return enabled;
        }
    }

    internal sealed class AddVoiceFilesCommand : AbstractCommand
    {
        /// <summary>
        /// Null means the files are picked in an open dialog at Execute time.
        /// </summary>
        private readonly string[] _files;

        public AddVoiceFilesCommand(ViewModel viewModel) : base(viewModel, MenuItemType.AddVoices)
        {
        }

        internal AddVoiceFilesCommand(ViewModel viewModel, string[] files = null) : base(viewModel, MenuItemType.AddVoices)
        {
            _files = files;
        }

        public override void Execute(object parameter)
        {
            try
            {
                // CanExecute also stores the DataGrid used on the next line; when it fails,
                // control goes to the outer catch, which resets the cursor and shows a message.
                if (!CanExecute(parameter))
                {
                    throw new Exception();
                }
                // Discards a pending cell edit in the grid before sections are changed.
                DataGrid.CancelEdit();
                string[] fileNames;
                if (_files == null)
                {
                    InvokerOpenFileDialog invokerOpenFileDialog = Settings.VoiceFileDialog(ViewModel.XmlLanguageDataProvider);
                    invokerOpenFileDialog.Multiselect = true;
                    ViewModel.ProjectStatus.InitializationDirectory(invokerOpenFileDialog);
                    // Closing the dialog with anything other than OK leaves the project unchanged,
                    // and the cursor has not been set yet.
                    if (invokerOpenFileDialog.Invoke() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                    fileNames = invokerOpenFileDialog.InvokeDialog.FileNames;
                }
                else
                {
                    fileNames = _files;
                }

                Mouse.OverrideCursor = Cursors.Wait;

                NY3Section lastVoiceSection = ViewModel.QSpeechProject.VoiceSection.Items.Count >= 1 ? ViewModel.QSpeechProject.VoiceSection.Items[ViewModel.QSpeechProject.VoiceSection.Items.Count - 1] : null;
                // True when the last section has an empty path and a mute value of 0.
                bool isRemove = string.IsNullOrEmpty(ViewModel.QSpeechProject.VoiceSection.Items[ViewModel.QSpeechProject.VoiceSection.Items.Count - 1].Path.Value) && ViewModel.QSpeechProject.VoiceSection.Items[ViewModel.QSpeechProject.VoiceSection.Items.Count - 1].Mute.Value == 0;
                // Keeps the starting state, since isRemove is cleared once that empty last section
                // takes a file.
                bool isRemoveExplicit = isRemove;
                foreach (string fileName in fileNames)
                {
                    if (!File.Exists(fileName))
                    {
                        // A missing file is reported by name and skipped; the other files are
                        // still processed.
                        MessageBoxFactory.MessageBoxShow(ErrorCode.UNotExistAudioFiles, Path.GetFileName(fileName));
                        continue;
                    }
                    try
                    {
                        // Writes the file into the existing last section instead of adding a new
                        // one.
                        if (lastVoiceSection != null && isRemove)
                        {
                            lastVoiceSection.Path.Value = fileName;
                            // Waits 100 ms on the calling thread before the last section is read
                            // back and its encoding flag and path are checked.
                            Thread.Sleep(100);
                            NY3Section theLastElement = ViewModel.QSpeechProject.VoiceSection.Items[ViewModel.QSpeechProject.VoiceSection.Items.Count - 1];
                            // If the path is still empty and no encoding runs, the section is
                            // removed, but only while at least two sections exist, so this removal
                            // leaves at least one.
                            if (theLastElement != null && !theLastElement.IsEncodeing && string.IsNullOrEmpty(theLastElement.Path.Value) && ViewModel.QSpeechProject.VoiceSection.Items.Count - 1 >= 1)
                            {
                                ViewModel.QSpeechProject.RemoveVoiceSection(ViewModel.QSpeechProject.VoiceSection.Items.Count - 1);
                            }
                            // Once the section holds a path or is encoding, later files are
                            // appended rather than written into it.
                            if (theLastElement == null || theLastElement.IsEncodeing || !string.IsNullOrEmpty(theLastElement.Path.Value))
                            {
                                isRemove = false;
                            }
                        }
                        else if (ViewModel.QSpeechProject.VoiceSection.Max >= ViewModel.QSpeechProject.VoiceSection.Items.Count + 1)
                        {
                            ViewModel.QSpeechProject.AddVoiceSection(fileName);
                            Thread.Sleep(100);
                            NY3Section theLastElement = ViewModel.QSpeechProject.VoiceSection.Items[ViewModel.QSpeechProject.VoiceSection.Items.Count - 1];
                            // A newly added section left with an empty path and no encoding is
                            // removed again, as long as at least two sections exist.
                            if (theLastElement != null && !theLastElement.IsEncodeing && string.IsNullOrEmpty(theLastElement.Path.Value) && !isRemove && ViewModel.QSpeechProject.VoiceSection.Items.Count - 1 >= 1)
                            {
                                ViewModel.QSpeechProject.RemoveVoiceSection(ViewModel.QSpeechProject.VoiceSection.Items.Count - 1);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failure for one file removes the last section (unless the empty last
                        // section is still being filled and while two or more exist), shows the
                        // error and moves on to the next file.
                        if (!isRemove && ViewModel.QSpeechProject.VoiceSection.Items.Count - 1 >= 1)
                        {
                            ViewModel.QSpeechProject.RemoveVoiceSection(ViewModel.QSpeechProject.VoiceSection.Items.Count - 1);
                        }
                        MessageBoxFactory.ErrorMessageBoxShow(exception.Message, MessageBoxButton.OK);
                    }
                }
                // Adds an empty trailing section back when the starting one was used up and room
                // remains; for example, Max 4, two sections with the second empty, files a and b:
                // a fills section 2, b adds section 3, then section 4 is added empty.
                if (isRemoveExplicit && !isRemove && ViewModel.QSpeechProject.VoiceSection.Max >= ViewModel.QSpeechProject.VoiceSection.Items.Count + 1)
                {
                    ViewModel.QSpeechProject.AddVoiceSection();
                }
                Mouse.OverrideCursor = null;
            }
            catch (Exception e)
            {
                Mouse.OverrideCursor = null;
                MessageBoxFactory.ErrorMessageBoxShow(e.Message, MessageBoxButton.OK);
            }
        }
        public override bool CanExecute(object parameter)
        {
            try
            {
                if (!VerifyValue(parameter))
                {
                    return SetEnabled(false);
                }
                DataGrid = parameter as DataGrid;
                if (DataGrid == null)
                {
                    return SetEnabled(false);
                }
                // A trailing section with an empty path and mute 0 counts as free space.
                bool isRemove = string.IsNullOrEmpty(ViewModel.QSpeechProject.VoiceSection.Items[ViewModel.QSpeechProject.VoiceSection.Items.Count - 1].Path.Value) && ViewModel.QSpeechProject.VoiceSection.Items[ViewModel.QSpeechProject.VoiceSection.Items.Count - 1].Mute.Value == 0;
                // Enabled when one more file fits; for example, Max 3 with 3 sections gives 3+0 <=
                // 3 (enabled) if the last is empty, but 3+1 > 3 (disabled) if it has a path.
                return SetEnabled(ViewModel.QSpeechProject.VoiceSection.Items.Count + (isRemove ? 0 : 1) <= ViewModel.QSpeechProject.VoiceSection.Max);
            }
            catch
            {
                // Any failure while reading the sections, such as an index error on an empty list,
                // disables the command.
                return SetEnabled(false);
            }
        }
    }
}
