/*
 * Exports the current project to a folder the user picks. Drop is switched off for the whole run
 * and switched back on at every exit, including the catch-all that reports E0005 on any exception.
 * Before the folder dialog opens, the command refuses while any NY2 section is still encoding,
 * offers to save pending changes, and stops if changes are still pending or the project has no
 * file on disk. The export itself is driven by ProjectPath, not by the in-memory project.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;

using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    internal class ExportCommand : ICommands
    {
        #region property

        protected ViewModel ViewModel
        {
            get;
            private set;
        }

        #endregion property

        #region ctor/dtor

        internal ExportCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        #endregion ctor/dtor

        #region method

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.AllowDrop = false;
                // The parameter must be an object array laid out as [Window, QToneProject]; a null
                // array or entries of the wrong type just re-enable drop and return.
                var parameters = parameter as object[];

                if (parameters == null)
                {
                    ViewModel.AllowDrop = true;
                    return;
                }

                var qTone = parameters[1] as QToneProject;
                var window = parameters[0] as Window;

                if (qTone == null || window == null)
                {
                    ViewModel.AllowDrop = true;
                    return;
                }

                GuiFactory.CancelUiEdit(window);

                //NY2VoiceSection
                foreach (var voiceSection in ViewModel.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>().Where(section => section.IsEncodeing))
                {
                    // The loop body returns on its first pass, so only the first encoding voice
                    // section is reported; the MIDI loop below works the same way.
                    MessageBoxFactory.MessageBoxShow(ErrorCode.W0101, voiceSection.Label, Path.GetFileName(voiceSection.Path.Value));
                    ViewModel.AllowDrop = true;
                    return;
                }

                //NY2MidiSection
                foreach (var midiSection in ViewModel.QToneProject.MidiSection.Items.OfType<NY2MidiSection>().Where(section => section.IsEncodeing))
                {
                    MessageBoxFactory.MessageBoxShow(ErrorCode.W0101, midiSection.Label, Path.GetFileName(midiSection.Path.Value));
                    ViewModel.AllowDrop = true;
                    return;
                }

                if (QToneProjectFactory.IsSave(ViewModel))
                {
                    // Pending changes are offered for saving, named by ProjectPath or, when that
                    // is empty, by DefaultProjectName; answering No cancels the export.
                    if (MessageBoxFactory.MessageBoxShow(ErrorCode.W0004, MessageBoxButton.YesNo, ViewModel.ProjectStatus.ProjectPath == String.Empty ? ViewModel.ProjectStatus.DefaultProjectName : ViewModel.ProjectStatus.ProjectPath) == MessageBoxResult.Yes)
                    {
                        new SaveCommand(ViewModel).Execute(new object[] { window, ViewModel.QToneProject });
                    }
                    else
                    {
                        ViewModel.AllowDrop = true;
                        return;
                    }
                }

                // This is checked again after the save attempt: if changes are still pending or
                // ProjectPath names no existing file, the export ends silently, because Export is
                // given that path.
                if (QToneProjectFactory.IsSave(ViewModel) || !File.Exists(ViewModel.ProjectStatus.ProjectPath))
                {
                    ViewModel.AllowDrop = true;
                    return;
                }

                using (var fbd = new System.Windows.Forms.FolderBrowserDialog())
                {
                    fbd.Description = GuiFactory.GetXmlDataProviderString(ViewModel.XmlLanguageDataProvider, "//SelcetExportFolder") ?? "";

                    if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // The target is the project's file name inside the chosen folder; if its
                        // access rules are protected and the user is not an administrator, E0057
                        // names that path and Export is not called.
                        if (Quaneno.Windows.SystemInfo.AreAccessRulesProtected(Path.Combine(fbd.SelectedPath, Path.GetFileName(ViewModel.ProjectStatus.ProjectPath))) && !Quaneno.Windows.SystemInfo.IsUserAdministrator)
                        {
                            MessageBoxFactory.MessageBoxShow(ErrorCode.E0057, Path.Combine(fbd.SelectedPath, Path.GetFileName(ViewModel.ProjectStatus.ProjectPath)));
                            ViewModel.AllowDrop = true;
                            return;
                        }

                        // Export's boolean result picks the message: true shows I0010, false shows
                        // E0005.
                        MessageBoxFactory.MessageBoxShow(window, QToneProjectManager.Export(ViewModel.QToneProject.Chip.ICSeries, ViewModel.ProjectStatus.ProjectPath, fbd.SelectedPath, true) ? ErrorCode.I0010 : ErrorCode.E0005);
                    }
                }

                ViewModel.AllowDrop = true;
            }
            catch
            {
                ViewModel.AllowDrop = true;
                MessageBoxFactory.MessageBoxShow(ErrorCode.E0005);
            }
        }

        #endregion method
    }
}
