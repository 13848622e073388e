/*
 * Imports a sentence file into the project as an undoable action. Execute cancels any grid edit,
 * points the shared open-file dialog at a starting folder, asks the user to confirm, then pushes a
 * Sentence_ImportAction whose reported outcome decides which message is shown. CanExecute only
 * requires the step table grid to be present in the window.
 */
using System;
using System.IO;

using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.Undo;

namespace Quaneno.SpiEncoder.Command {
	internal class Sentence_ImportCommand : Abstract_Window_MenuItemCommand {
		protected internal System.Windows.Controls.DataGrid DataGrid { get; private set; }

		public Sentence_ImportCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Sentence_Import, true) {
		}

		protected override void Execute() {
			// Any pending cell edit is discarded first so it cannot mix with the imported data.
			DataGrid?.CancelEdit();
			InvokerOpenFileDialog sentenceFileDialog = Settings.SentenceFileDialog;
			sentenceFileDialog.Title = GuiFactory.GetXmlDataProviderString("ImportSentenceFile");
			// When InitializationDirectory returns false and a project path is set, the dialog
			// starts in the project file's folder, provided that folder still exists.
			if (!ViewModel.ProjectStatus.InitializationDirectory(sentenceFileDialog) && !string.IsNullOrEmpty(ViewModel.ProjectStatus.ProjectPath)) {
				string directoryName = Path.GetDirectoryName(ViewModel.ProjectStatus.ProjectPath);
				if (Directory.Exists(directoryName)) {
					sentenceFileDialog.InitialDirectory = directoryName;
				}
			}
			// Closing the file dialog with anything but OK ends the command with nothing changed.
			if (sentenceFileDialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK) {
				return;
			}
			// Declining the confirmation also leaves the project untouched.
			if (MessageBoxFactory.MessageBoxShow(ErrorCode.import_sentence, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes) {
				try {
					Tuple<bool, string> execution;
					// The action reports through the out tuple: Item1 tells whether the import
					// succeeded and Item2 carries the text shown when it did not.
					ViewModel.UndoManager.Push(new Sentence_ImportAction(ViewModel, sentenceFileDialog.InvokeDialog.FileName, out execution));
					if (execution.Item1) {
						MessageBoxFactory.MessageBoxShow(ErrorCode.import_information);
					} else {
						MessageBoxFactory.MessageBoxShow(ErrorCode.import_invalid, execution.Item2);
					}
				} catch (Exception ex) {
					MessageBoxFactory.ErrorMessageBoxShow(ex.Message, System.Windows.MessageBoxButton.OK);
				}
			}
		}

		protected override bool CanExecute() {
			try {
				if (Window == null) {
					return false;
				}
				if (DataGrid == null) {
					DataGrid = DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
				}
				return DataGrid != null;
			} catch {
				return false;
			}
		}
	}
}
