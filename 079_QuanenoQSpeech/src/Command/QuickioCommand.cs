/*
 * Opens the QuickIO tool on the voice file of the current voice-grid row. After the tool exits,
 * the section is pointed at the file the tool returned. With no valid current file, the tool is
 * opened empty and not awaited. CanExecute must run first, because it finds the VoiceDataGridPanel
 * that Execute reads.
 */
using System.IO;
using System.Windows;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;
using Quaneno.Tools;
using Quaneno.Tools.QuickIO;

namespace Quaneno.QSpeech.Command
{
    internal class QuickioCommand : ICommands
    {
        #region constructors and destructors
        internal QuickioCommand(ViewModel viewModel)
        {
            this.ViewModel = viewModel;
        }
        #endregion

        #region properties
        protected ViewModel ViewModel { get; }
        /// <summary>
        /// Found once in the window passed to CanExecute and kept for all later calls.
        /// </summary>
        protected VoiceDataGridPanel VoiceDataGridPanel { get; private set; }

        #endregion

        #region ICommands
        public override void Execute(object parameter)
        {
            try
            {
                if (ToolInfoManager.TryGetInfo(ToolId.QuickIO, out var quickio))
                {
                    // A current cell without a column counts as no selection and opens the tool
                    // empty.
                    var section = this.VoiceDataGridPanel.CurrentCell.Column == null ? null : this.VoiceDataGridPanel.CurrentCell.Item as NY3Section;
                    if (!string.IsNullOrEmpty(section?.Path.Value) && File.Exists(section.Path.Value))
                    {
                        var newFilePath = string.Empty;
                        var invokePara = new QuickIOInvokeParameter(section.Path.Value, this.ViewModel.CultureInfo);
                        // The ReturnFile handler records the file chosen in the tool. WaitForExit
                        // blocks until the tool closes, so the captured path is final before it is
                        // checked.
                        invokePara.ReturnFile += (sender, file) => { newFilePath = file.FilePath; };
                        quickio.Invoke(invokePara);
                        quickio.WaitForExit();
                        // The section path changes only to an existing file that differs from the
                        // current one. For example, returning the same path leaves Path untouched.
                        if (!string.IsNullOrEmpty(newFilePath) && File.Exists(newFilePath) && section.Path.Value != newFilePath)
                        {
                            section.Path.Value = newFilePath;
                        }
                    }
                    else
                    {
                        quickio.Invoke(new QuickIOInvokeParameter(string.Empty, this.ViewModel.CultureInfo));
                    }
                }
                else
                {
                    MessageBoxFactory.MessageBoxShow(ErrorCode.OpenToolFailure);
                }
            }
            catch
            {
                // Any exception while launching or waiting shows RunToolFailure.
                MessageBoxFactory.MessageBoxShow(ErrorCode.RunToolFailure);
            }
        }

        public override bool CanExecute(object parameter)
        {
            if (this.VoiceDataGridPanel == null)
            {
                this.VoiceDataGridPanel = (parameter as Window)?.GetFirstChildOfTypes<VoiceDataGridPanel>();
                return this.VoiceDataGridPanel != null;
            }

            return true;
        }
        #endregion
    }
}
