/*
 * Opens an audio or project file into the shared ViewModel, taking the path from a string
 * parameter or from an open-file dialog. With no path, it first offers to save unsaved edits,
 * choosing a save location when needed and checking write permission; a successful save also
 * resets the export sync lists. Before opening, it closes the frequency and flashing-light
 * analysis windows and shows a wait cursor. It reports any failure from ViewModel.Open with the
 * returned error code, and both dialogs use a filter built from Settings.SupportFileTpye.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Util;

namespace Quaneno.Quick_IO.Command {
    internal class OpenCommand :
        AbstractMenuItemCommand {
        public OpenCommand( ViewModel viewModel ) :
            base( viewModel, MenuItemType.Open, false ) {
        }

        /// <summary>
        /// コマンドの実行
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute( object parameter ) {
            // The cursor in force on entry is captured so every exit path, including the finally
            // block, can restore it after the wait cursor.
            Cursor currentCurson = Mouse.OverrideCursor;
            try {
                ViewModel.AllowDrop = false;
                ViewModel.Player?.Stop();
                string filePath = parameter as string;

                // A null, empty or non-string parameter takes the interactive path; a non-empty
                // string is opened directly with no save prompt.
                if ( string.IsNullOrEmpty( filePath ) ) {
                    // Answering No opens the new file without saving. Answering Yes but cancelling
                    // the save dialog, failing the permission check or failing the save aborts the
                    // whole open.
                    if ( ViewModel.TelrevanFile != null && ViewModel.Editing.Value ) {
                        if ( MessageFactory.MessageBoxShow( ErrorCode.W0002, FormSingleton.MainForm, MessageBoxButton.YesNo, Path.GetFileName( ViewModel.TelrevanFile.FilePath ) ) == MessageBoxResult.Yes ) {
                            string telrevanFilePath = ViewModel.TelrevanFile.FilePath;
                            // A save dialog is needed when the document is not yet a project file
                            // or its folder no longer exists; otherwise the existing path is
                            // reused.
                            if ( !ViewModel.IsTelrevanFile || !Directory.Exists( Path.GetDirectoryName( ViewModel.TelrevanFile.FilePath ) ) ) {
                                InvokeSaveFileDialog saveFileDialog = new InvokeSaveFileDialog {
                                    Title = GuiFactory.GetXmlDataProviderString( "SaveFile" ),
                                    Filter = FilterName
                                };
                                if ( saveFileDialog.Invoke( new Wpf32Window( FormSingleton.MainForm ) ) != System.Windows.Forms.DialogResult.OK ) {
                                    return;
                                }

                                telrevanFilePath = saveFileDialog.InvokeDialog.FileName;
                            }
                            // The permission check uses the path with the Qnyq extension, the same
                            // path the document is given after saving. A protected target stops a
                            // non-administrator with E000B.
                            if ( Quaneno.Windows.SystemInfo.AreAccessRulesProtected( Path.ChangeExtension( telrevanFilePath, FileType.Qnyq.GetFileTypeExtension() ) ) &&
                                 !Quaneno.Windows.SystemInfo.IsUserAdministrator ) {
                                MessageFactory.MessageBoxShow( ErrorCode.E000B, FormSingleton.MainForm, MessageBoxButton.OK, telrevanFilePath );
                                return;
                            }
                            if ( !ViewModel.Save( telrevanFilePath ) ) {
                                MessageFactory.MessageBoxShow( ErrorCode.E0004, FormSingleton.MainForm, MessageBoxButton.OK, telrevanFilePath );
                                return;
                            }
                            // After saving, the document points at the project-format path and is
                            // marked as an unedited project file, so the Editing check no longer
                            // triggers a prompt.
                            ViewModel.TelrevanFile.FilePath = Path.ChangeExtension( telrevanFilePath, FileType.Qnyq.GetFileTypeExtension() );
                            ViewModel.IsTelrevanFile = true;
                            ViewModel.Editing.Value = false;
                            ViewModel.ExportQIOViewModel.Syncs.Clear();
                            ViewModel.ExportVioViewModel.Syncs.Clear();
                        }
                    }
                    GuiFactory.CloseWindow<FrequencyAnalysisWindow>();
                    GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();
                    InvokeOpenFileDialog openFileDialog = new InvokeOpenFileDialog {
                        Title = GuiFactory.GetXmlDataProviderString( "OpenFile" ),
                        Filter = FilterName
                    };
                    if ( openFileDialog.Invoke( new Wpf32Window( FormSingleton.MainForm ) ) != System.Windows.Forms.DialogResult.OK ) {
                        return;
                    }

                    // The wait cursor is set before the existence check and the open, and each
                    // failure branch restores the entry cursor before its message box appears.
                    Mouse.OverrideCursor = Cursors.Wait;
                    if ( !File.Exists( openFileDialog.InvokeDialog.FileName ) ) {
                        Mouse.OverrideCursor = currentCurson;
                        MessageFactory.MessageBoxShow( ErrorCode.E0000, FormSingleton.MainForm, MessageBoxButton.OK, openFileDialog.InvokeDialog.FileName );
                        return;
                    }

                    GuiFactory.CloseWindow<FrequencyAnalysisWindow>();
                    GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();
                    Mouse.OverrideCursor = Cursors.Wait;
                    // ViewModel.Open returns success in Key and, on failure, the error code to
                    // display in Value.
                    KeyValuePair<bool, ErrorCode> openResult = ViewModel.Open( openFileDialog.InvokeDialog.FileName );
                    if ( !openResult.Key ) {
                        Mouse.OverrideCursor = currentCurson;
                        MessageFactory.MessageBoxShow( openResult.Value, FormSingleton.MainForm, MessageBoxButton.OK, openFileDialog.InvokeDialog.FileName );
                        return;
                    }
                } else {
                    // A direct path that does not exist is reported as E0000 with that path, and
                    // nothing is closed or opened.
                    if ( !File.Exists( filePath ) ) {
                        Mouse.OverrideCursor = currentCurson;
                        MessageFactory.MessageBoxShow( ErrorCode.E0000, FormSingleton.MainForm, MessageBoxButton.OK, filePath );
                        return;
                    }

                    GuiFactory.CloseWindow<FrequencyAnalysisWindow>();
                    GuiFactory.CloseWindow<FlashingLightsAnalyzerWindow>();
                    Mouse.OverrideCursor = Cursors.Wait;
                    KeyValuePair<bool, ErrorCode> openResult = ViewModel.Open( filePath );
                    if ( !openResult.Key ) {
                        Mouse.OverrideCursor = currentCurson;
                        MessageFactory.MessageBoxShow( openResult.Value, FormSingleton.MainForm, MessageBoxButton.OK, filePath );
                    }
                }
            } finally {
                ViewModel.AllowDrop = true;
                Mouse.OverrideCursor = currentCurson;
            }
        }

        /// <summary>
        /// コマンドを実行できるかどうかを判定するかどうか
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>実行出来る場合はTrue</returns>
        protected override bool InternalCanExecute( object parameter ) {
            // Always enabled, since opening needs no loaded document.
            return true;
        }

        /// <summary>
        /// Builds the dialog filter as description|pattern pairs: first an "all supported" entry,
        /// then one entry per type. For two types X and Y with patterns Px and Py from
        /// CombineExtension, the result is "&lt;AllFile&gt;(Px, Py)|Px;Py|X &lt;File&gt;(Px)|Px|Y
        /// &lt;File&gt;(Py)|Py". The description text shows the extension upper-cased.
        /// </summary>
        private static string FilterName {
            get {
                string result = $"{GuiFactory.GetXmlDataProviderString( "AllFile" )}(";
                AllFileName( ref result, true );
                result += ")|";
                AllFileName( ref result );
                result = Settings.SupportFileTpye.Aggregate( result, ( current, type ) => $"{current}|{FileName( type )}" );
                return result;
            }
        }

        /// <summary>
        /// Appends one pattern per supported type in Settings order. isShow selects ", " for the
        /// visible label; otherwise it uses ";", which the dialog treats as a pattern list. Index 0
        /// gets no separator, so the list never starts with a delimiter.
        /// </summary>
        private static void AllFileName( ref string outstrng, bool isShow = false ) {
            for ( int index = 0; index < Settings.SupportFileTpye.Length; index++ ) {
                FileType fileType = Settings.SupportFileTpye[ index ];
                if ( index != 0 ) {
                    outstrng += isShow
                                    ? ", "
                                    : ";";
                }

                outstrng += IOUtils.CombineExtension( "*", fileType );
            }
        }

        /// <summary>
        /// Builds a single description|pattern pair from the upper-cased extension, the localized
        /// "File" word and the pattern repeated in parentheses.
        /// </summary>
        private static string FileName( FileType type ) {
            return $"{type.GetFileTypeExtension().ToUpper()} {GuiFactory.GetXmlDataProviderString( "File" )}({IOUtils.CombineExtension( "*", type )})|{IOUtils.CombineExtension( "*", type )}";
        }
    }
}
