/*
 * Exports the saved project file into a folder the user picks, through
 * QSpeechProjectManager.Export. Before that it makes sure no voice section is still encoding, and
 * that unsaved changes are either saved or the export is abandoned. Drag-and-drop is switched off
 * while this runs and switched back on in finally, on every exit path including early returns and
 * errors.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Project;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;
using Quaneno.Windows;

namespace Quaneno.QSpeech.Command
{
    internal class ExportCommand : ICommands
    {
        protected ViewModel ViewModel { get; private set; }
        protected System.Windows.Window Window { get; private set; }

        internal ExportCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public override void Execute(Object parameter)
        {
            try
            {
                // The parameter must be the owning window; anything else ends the call without
                // action.
                if ((Window = parameter as System.Windows.Window) == null)
                    return;
               ViewModel.AllowDrop = false;
               GuiFactory.CancelUiEdit(Window);

                // check voice section is encodeing
                var sect = ViewModel.QSpeechProject.VoiceSection.Items.Where(section => section.IsEncodeing).FirstOrDefault();
                if (sect != null)
                {
                    MessageBoxFactory.MessageBoxShow(ErrorCode.ChipEncodeing, sect.Label,
                            System.IO.Path.GetFileName(sect.Path.Value));
                    return;
                }

                // With unsaved changes, Yes saves through SaveCommand and No cancels the export.
                if (QSpeechProjectFactory.IsSave(ViewModel))
                {
                    if (MessageBoxFactory.MessageBoxShow(ErrorCode.HaveChanges, MessageBoxButton.YesNo,
                        ViewModel.ProjectStatus.ProjectPath == string.Empty ? ViewModel.ProjectStatus.DefaultProjectName : ViewModel.ProjectStatus.ProjectPath) ==
                        MessageBoxResult.Yes)
                        new SaveCommand(ViewModel).Execute(new Object[] { Window, ViewModel.QSpeechProject });
                    else
                        return;
                }

                // IsSave is checked again because the save may leave changes pending. The export
                // goes ahead only for a saved project whose file exists on disk; otherwise it ends
                // silently.
                if (!QSpeechProjectFactory.IsSave(ViewModel) && File.Exists(ViewModel.ProjectStatus.ProjectPath))
                {
                    using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
                    {
                        // The ?? keeps the description non-null if the language string lookup
                        // returns null.
                        folderBrowserDialog.Description = ViewModel.XmlLanguageDataProvider.GetXmlDataProviderString("//SelcetExportFolder") ?? "";
                        if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // The target is the project's file name inside the chosen folder. A
                            // protected target is refused unless the user is an administrator.
                            if (SystemInfo.AreAccessRulesProtected(Path.Combine(folderBrowserDialog.SelectedPath, Path.GetFileName(ViewModel.ProjectStatus.ProjectPath))) && !SystemInfo.IsUserAdministrator)
                            {
                                MessageBoxFactory.MessageBoxShow(ErrorCode.PermissionDenied, Path.Combine(folderBrowserDialog.SelectedPath, Path.GetFileName(ViewModel.ProjectStatus.ProjectPath)));
                                ViewModel.AllowDrop = true;
                                return;
                            }
                            // Export's Boolean result picks between the OK and ExportNyDemoFaild
                            // messages.
                            MessageBoxFactory.MessageBoxShow(Window, QSpeechProjectManager.Export(ViewModel.QSpeechProject.Chip.ICSeries, ViewModel.ProjectStatus.ProjectPath,
                                              folderBrowserDialog.SelectedPath, true) ? ErrorCode.OK : ErrorCode.ExportNyDemoFaild);
                        }
                    }
                }
            }
            catch
            {
                // Any exception becomes the generic export-failed message.
                ViewModel.AllowDrop = true;
                MessageBoxFactory.MessageBoxShow(ErrorCode.ExportNyDemoFaild);
            }
            finally
            {
                ViewModel.AllowDrop = true;
            }
        }
    }

}
