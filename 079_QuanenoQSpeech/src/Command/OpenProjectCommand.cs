/*
 * Opens a project file into the existing view model. It stops playback, refuses while any voice
 * section is encoding, and offers to save a modified project. It then runs the new-project command
 * and reads the file into the resulting project. Reader hands the read project to the chip-series
 * utility, refreshes the grids, and records the path and an in-memory serialized copy as the
 * temporary project. It also applies ROM use from a sidecar file. CanExecute must run first,
 * because it captures the window and data grids that Execute and Reader use. If reading throws,
 * the project is initialized and padded with sections and steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Project;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Command
{
    internal class OpenProjectCommand : ICommands
    {
        #region member fields
        /// <summary>
        /// Path of the project file to open, fixed for this command instance.
        /// </summary>
        private readonly string _path;
        #endregion

        #region constructors and destructors
        public OpenProjectCommand(string path, ViewModel viewModel)
        {
            this._path = path;
            this.ViewModel = viewModel;
        }
        #endregion

        #region properties
        protected ViewModel ViewModel { get; }
        /// <summary>
        /// Captured by CanExecute from the command parameter; once set, later parameters do not
        /// replace it.
        /// </summary>
        protected Window Window { get; private set; }
        /// <summary>
        /// Every DataGrid in the window, collected once and reused by Reader to clear current
        /// cells.
        /// </summary>
        protected List<DataGrid> DataGrids { get; private set; }
        #endregion

        #region ICommands
        public override void Execute(object parameter)
        {
            if (!this.CanExecute(parameter))
            {
                return;
            }

            ViewModel.Player.Stop();
            // The loop body returns on the first encoding section, so at most one message is shown
            // and the open is abandoned.
            foreach (var section in this.ViewModel.QSpeechProject.VoiceSection.Items.Where(section => section.IsEncodeing))
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.RunEncoding, section.Label, Path.GetFileName(section.Path.Value));
                return;
            }

            if (this.ViewModel.ProjectStatus.HaveProject)
            {
                GuiFactory.CancelUiEdit(this.Window);

                // When IsSave is true the user is asked whether to save. Answering No goes on to
                // discard the current project. After a Yes, a project that still reports pending
                // changes stays open.
                if (QSpeechProjectFactory.IsSave(this.ViewModel))
                {
                    if (MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.AskSave, MessageBoxButton.YesNo, this.ViewModel.ProjectStatus.ProjectPath == string.Empty ? this.ViewModel.ProjectStatus.DefaultProjectName : this.ViewModel.ProjectStatus.ProjectPath) == MessageBoxResult.Yes)
                    {
                        new SaveCommand(this.ViewModel).Execute(new object[] { this.Window, this.ViewModel.QSpeechProject });
                        // A save that leaves changes pending keeps the current project open.
                        if (QSpeechProjectFactory.IsSave(this.ViewModel))
                            return;
                    }
                }

                // 删除临时文件
                this.ViewModel.ProjectStatus.DeleTempProject();
            }

            // The file is read into the project created by the new-project command. A missing file
            // returns after that command, leaving the new project open.
            this.ViewModel.ProjectStatus.HaveProject = false;
            // 新建工程
            CommandFactory.GetNewCommand(this.ViewModel, false).Execute(parameter);


            if (!File.Exists(this._path) || this.ViewModel.QSpeechProject == null)
            {
                MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.FileNotFind, Path.GetFileName(this._path));
                return;
            }

            // 读工程
            try
            {
                // On success the path joins the recent-file history and the padding below is
                // skipped. After an exception the cursor is reset and the message shown, then
                // execution falls through to the padding.
                if (this.Reader(this.Window))
                {
                    this.ViewModel.HistoryFile.AddHistoryFile(this.ViewModel.ProjectStatus.ProjectPath);
                    return;
                }
                else
                {
                    Mouse.OverrideCursor = null;
                }
            }
            catch (Exception exception)
            {
                Mouse.OverrideCursor = null;
                MessageBoxFactory.ErrorMessageBoxShow(this.Window, exception.Message);
            }

            // Initializes the project, then adds one voice section and one mute section, each only
            // while its count is below its Max.
            this.ViewModel.QSpeechProject.Initialize();
            if (this.ViewModel.QSpeechProject.VoiceSection.Max > this.ViewModel.QSpeechProject.VoiceSection.Items.Count)
            {
                this.ViewModel.QSpeechProject.AddVoiceSection();
            }

            if (this.ViewModel.QSpeechProject.MuteSection.Max > this.ViewModel.QSpeechProject.MuteSection.Items.Count)
            {
                this.ViewModel.QSpeechProject.AddMuteSection(0, ChipFactory.GetDefaultPlaySpeed(this.ViewModel.QSpeechProject));
            }

            // Each non-null sentence table with room left gets one appended step, passing the last
            // step's SentenceNO, or 0 for an empty table. For example, a table holding 3 steps
            // with MaxStepCount 8 gets a fourth step carrying the third step's SentenceNO.
            foreach (var sentence in this.ViewModel.QSpeechProject.Sentences.Items.Where(sentence => sentence.Value != null).Where(sentence => this.ViewModel.QSpeechProject.Sentences[sentence.Key].MaxStepCount > this.ViewModel.QSpeechProject.Sentences[sentence.Key].Count))
            {
                this.ViewModel.QSpeechProject.AddStep(
                    this.ViewModel.QSpeechProject.Sentences[sentence.Key].TableType,
                    this.ViewModel.QSpeechProject.Sentences[sentence.Key].Count == 0
                        ? 0
                        : this.ViewModel.QSpeechProject.Sentences[sentence.Key][this.ViewModel.QSpeechProject.Sentences[sentence.Key].Count - 1].SentenceNO);
            }

            // Same padding for the page-two sentence tables.
            foreach (var sentence in this.ViewModel.QSpeechProject.Sentences_Page2.Items.Where(sentence => sentence.Value != null).Where(sentence => this.ViewModel.QSpeechProject.Sentences_Page2[sentence.Key].MaxStepCount > this.ViewModel.QSpeechProject.Sentences_Page2[sentence.Key].Count))
            {
                this.ViewModel.QSpeechProject.AddStep_Page2(
                    this.ViewModel.QSpeechProject.Sentences_Page2[sentence.Key].TableType,
                    this.ViewModel.QSpeechProject.Sentences_Page2[sentence.Key].Count == 0
                        ? 0
                        : this.ViewModel.QSpeechProject.Sentences_Page2[sentence.Key][this.ViewModel.QSpeechProject.Sentences_Page2[sentence.Key].Count - 1].SentenceNO);
            }

            GuiFactory.ChangeTabItem(this.Window, MenuItemType.Information);
        }

        public override bool CanExecute(object parameter)
        {
            // Because ??= keeps the first window and grid list, the method returns false until a
            // Window parameter has been seen.
            this.Window ??= parameter as Window;
            this.DataGrids ??= this.Window?.GetChildOfTypes<DataGrid>();
            return this.Window != null && this.DataGrids != null;
        }
        #endregion

        #region methods
        private bool Reader(DependencyObject window)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            // OnlyReSave is reset before reading, so a read that throws leaves it false; otherwise
            // it takes the result of ReplaceQSpeechProject.
            this.ViewModel.OnlyReSave = false;

            foreach (var dataGrid in this.DataGrids)
            {
                // Gives every grid an empty current cell before the project's contents are
                // replaced.
                dataGrid.CurrentCell = new DataGridCellInfo();
            }

            //Restore
            var qSpeechProject = QSpeechProjectManager.Read(this._path, this.ViewModel.QSpeechProject.Chip.ICSeries);

            // The file is read for the current chip series. A file of another series raises a
            // TypeMismatch exception, which Execute catches and displays.
            if (qSpeechProject.Chip.ICSeries != this.ViewModel.QSpeechProject.Chip.ICSeries)
            {
                throw new Exception(MessageFactory.GetMessage(ErrorCode.TypeMismatch, Path.GetFileName(this._path), GuiFactory.GetChipSeriesTitle(this.ViewModel.QSpeechProject.Chip.ICSeries) + " "));
            }

            this.ViewModel.OnlyReSave = GuiFactory.GetChipSeriesUtility(this.ViewModel.QSpeechProject.Chip.ICSeries).ReplaceQSpeechProject(qSpeechProject, this.ViewModel.QSpeechProject, this.ViewModel.XmlLanguageDataProvider);

            //已經不用看起來像已經讀取效果  
            this.InitializationDataGrid(window);
            Mouse.OverrideCursor = null;


            //Restore Project Path 
            this.ViewModel.ProjectStatus.ProjectPath = this._path;

            //Restore Temp Projext
            this.ViewModel.ProjectStatus.DeleTempProject();

            // The loaded project is serialized into a MemoryStream and stored as TempProjectPath,
            // but only when the stream is non-empty.
            var stream = new MemoryStream();
            QSpeechProjectManager.Write(stream, this.ViewModel.QSpeechProject, false);

            if (stream.Length > 0)
            {
                this.ViewModel.ProjectStatus.TempProjectPath = stream;
            }

            // A sidecar file with the project name and a "user" extension holds ROM use; it only
            // applies to the NY4 chips, whose build writes it.
            var userFile = Path.ChangeExtension(this.ViewModel.ProjectStatus.ProjectPath, "user");

            if (!File.Exists(userFile))
            {
                return true;
            }

            var romUse = QSpeechProjectManager.ReadUserFile(userFile);
            // ROM use is applied only when the sidecar yields a non-null first value and the chip
            // is NY4Series. Both early exits still return true.
            if (romUse.Item1 == null || this.ViewModel.QSpeechProject.Chip.ICSeries.GetChipType() != ChipType.NY4Series)
            {
                return true;
            }

            this.ViewModel.QSpeechProject.UpdateRomSize(this.ViewModel.ProjectStatus.ProjectPath, romUse);

            return true;
        }

        /// <summary>
        /// 初始化 DataGrids
        /// </summary>
        /// <param name="window">MainWindow</param>
        private void InitializationDataGrid(DependencyObject window)
        {
            GuiFactory.ChangeTabItem(window, MenuItemType.VoiceSections);
            // Only grids whose ItemsSource equals the voice or mute section collection have their
            // edits cancelled and items refreshed.
            foreach ( var dataGrid in window.GetChildOfTypes<DataGrid>().Where( dataGrid => Equals(dataGrid.ItemsSource,this.ViewModel.QSpeechProject.VoiceSection.Items) || Equals(dataGrid.ItemsSource, this.ViewModel.QSpeechProject.MuteSection.Items) ) )
            {
                dataGrid.CancelEdit();
                dataGrid.Items.Refresh();
            }

            GuiFactory.InitializationPinTabItem(window);
            GuiFactory.ChangeTabItem(window, MenuItemType.Sentences);
            GuiFactory.ChangeTabItem(window, MenuItemType.Sentences_2nd);
            GuiFactory.ChangeTabItem(window, MenuItemType.Information);
        }
        #endregion
    }
}
