/*
 * Loads a saved project file into the application. OpenCommand refuses while any NY2 voice or MIDI
 * section is encoding. Otherwise it opens the file dialog in the folder of the first history entry
 * when it can, and hands the chosen path to OpenProjectCommand. OpenProjectCommand repeats the
 * encoding check and offers to save the open project. It resets the project through the new
 * command from CommandFactory, then reads the file into the existing project object. On success
 * the path is added to the history; on a failure the project is reinitialized and its sentence
 * tables are padded.
 */
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using Quaneno.Util;
using Cursors = System.Windows.Input.Cursors;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridCellInfo = System.Windows.Controls.DataGridCellInfo;
using Mouse = System.Windows.Input.Mouse;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// プロジェクトを開く
    /// </summary>
    class OpenCommand : ICommands
    {
        /// <summary>
        /// 表示物を操作するViewModelを取得します。
        /// </summary>
        protected ViewModel ViewModel { get; }

        /// <summary>
        /// ViewModelを初期化します。
        /// </summary>
        internal OpenCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        public override void Execute(object parameter)
        {
            //音源セクションに変換中のプロジェクトが存在した場合、途中の動作を禁止させる。
            foreach (var section in ViewModel.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>()
                .Where(section => section.IsEncodeing))
            {
                // The loop returns on its first match, so the dialog is never shown while a
                // section is encoding and drop is not touched.
                MessageBoxFactory.MessageBoxShow(ErrorCode.W0002, section.Label, Path.GetFileName(section.Path.Value));
                return;
            }

            //音源セクションと同様に、MIDIセクションも禁止にさせる。
            foreach (var section in ViewModel.QToneProject.MidiSection.Items.OfType<NY2MidiSection>()
                .Where(section => section.IsEncodeing))
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.W0002, section.Label, Path.GetFileName(section.Path.Value));
                return;
            }

            ViewModel.AllowDrop = false;
            var fileNameByPath = string.Empty;
            // Any exception from the path handling is swallowed and leaves fileNameByPath empty,
            // so the dialog opens in its default folder.
            try
            {
                // The folder of the first history entry is used only when the history holds more
                // than one entry and that folder still exists.
                if (ViewModel.HistoryFile.HistoryProject.Count > 1 && 
                    Directory.Exists(Path.GetDirectoryName(ViewModel.HistoryFile.HistoryProject[0].Title)))
                {
                    fileNameByPath = Path.GetDirectoryName(ViewModel.HistoryFile.HistoryProject[0].Title);
                }
            }
            catch
            {
            }

            var dialog = Settings.OpenProjectDialog(ViewModel.XmlLanguageDataProvider);

            if (!string.IsNullOrEmpty(fileNameByPath))
            {
                dialog.InitialDirectory = fileNameByPath;
            }
            // Any result other than OK, such as cancel, restores drop and ends without touching
            // the project.
            if (dialog.Invoke() != DialogResult.OK)
            {
                ViewModel.AllowDrop = true;
                return;
            }
            // The parameter is passed on unchanged; OpenProjectCommand casts it to the owner
            // Window.
            new OpenProjectCommand(dialog.InvokeDialog.FileName, ViewModel).Execute(parameter);
            ViewModel.AllowDrop = true;
        }
    }

    /// <summary>
    /// 指定したQToneプロジェクトをアプリケーションで開きます。
    /// </summary>
    class OpenProjectCommand : ICommands
    {
        /// <summary>
        /// File to read; its existence is checked only after the current project has been reset.
        /// </summary>
        private readonly string _path;
        private readonly ViewModel _viewModel;

        /// <summary>
        /// 指定したファイルのパスとViewModelの持つQToneProjectを初期化します。
        /// </summary>
        public OpenProjectCommand(string path, ViewModel viewModel)
        {
            _path = path;
            _viewModel = viewModel;
        }

        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        public override void Execute(object parameter)
        {
            var window = (Window)parameter;

            //音源セクションに変換中のプロジェクトが存在した場合、途中の動作を禁止させる。
            foreach (var section in _viewModel.QToneProject.VoiceSection.Items.OfType<NY2VoiceSection>()
                .Where(section => section.IsEncodeing))
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.W0002, section.Label, Path.GetFileName(section.Path.Value));
                return;
            }

            //音源セクションと同様に、MIDIセクションも禁止にさせる。
            foreach (var section in _viewModel.QToneProject.MidiSection.Items.OfType<NY2MidiSection>()
                .Where(section => section.IsEncodeing))
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.W0002, section.Label, Path.GetFileName(section.Path.Value));
                return;
            }

            // Same save prompt as the new command: declining, or a save that clears the pending
            // changes, lets the open go on.
            if (_viewModel.ProjectStatus.HaveProject)
            {
                GuiFactory.CancelUiEdit(window);

                //新規作成時に前の編集中の内容をセーブしてないなら、作業工程をスキップさせる。
                if (QToneProjectFactory.IsSave(_viewModel))
                {
                    if (MessageBoxFactory.MessageBoxShow(window, ErrorCode.W0004, MessageBoxButton.YesNo,
                        _viewModel.ProjectStatus.ProjectPath == string.Empty
                        ? _viewModel.ProjectStatus.DefaultProjectName
                        : _viewModel.ProjectStatus.ProjectPath)
                        == MessageBoxResult.Yes)
                    {
                        new SaveCommand(_viewModel).Execute(new object[] { window, _viewModel.QToneProject });
                        // A save that leaves changes pending keeps the current project open.
                        if (QToneProjectFactory.IsSave(_viewModel))
                            return;
                    }
                }
                _viewModel.ProjectStatus.DeleTempProject();
            }
            // With HaveProject already false, the new command's Execute skips its own save prompt
            // and snapshot deletion.
            _viewModel.ProjectStatus.HaveProject = false;

            // Resets the project through the command CommandFactory returns, passing false, before
            // anything is read from the file.
            CommandFactory.GetNewCommand(_viewModel, false).Execute(parameter);

            //読み込んだ情報ファイルが読み込み先にないなら、ファイル名はそのままで処理を終了させる。
            if (!File.Exists(_path) || _viewModel.QToneProject == null)
            {
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0002, Path.GetFileName(_path));
                return;
            }

            try
            {
                // Reader either returns true or throws; on success the path joins the history and
                // the fallback below is skipped.
                if (Reader(window))
                {
                    _viewModel.HistoryFile.AddHistoryFile(_viewModel.ProjectStatus.ProjectPath);
                    return;
                }
                else
                {
                    Mouse.OverrideCursor = null;
                }
            }
            catch (System.Exception ex)
            {
                // The message of any exception is shown, including the series-mismatch error
                // Reader throws, and the fallback below then runs.
                Mouse.OverrideCursor = null;
                MessageBoxFactory.ErrorMessageBoxShow(window, ex.Message, MessageBoxButton.OK);
            }

            // Fallback after a failed read: the project is reinitialized, then each non-null table
            // with fewer steps than MaxStepCount gets one more step.
            _viewModel.QToneProject.Initialize();
            foreach (var sentence in _viewModel.QToneProject.Sentences.Items
               .Where(sentence => sentence.Value != null)
               .Where(sentence => _viewModel.QToneProject.Sentences[sentence.Key].MaxStepCount
                > _viewModel.QToneProject.Sentences[sentence.Key].Count))
            {
                // The second argument is the SentenceNO of the table's last step, or 0 when the
                // table is empty: a table of three steps whose last SentenceNO is 5 gets
                // AddStep(type, 5, null). Only one step is added per table.
                _viewModel.QToneProject.AddStep(_viewModel.QToneProject.Sentences[sentence.Key].TableType,
                    _viewModel.QToneProject.Sentences[sentence.Key].Count == 0 
                    ? 0 : _viewModel.QToneProject.Sentences[sentence.Key][_viewModel.QToneProject.Sentences[sentence.Key].Count - 1].SentenceNO, null);
            }
            foreach (var sentence in _viewModel.QToneProject.Sentences_Page2.Items
                .Where(sentence => sentence.Value != null)
                .Where(sentence => _viewModel.QToneProject.Sentences_Page2[sentence.Key].MaxStepCount
                    > _viewModel.QToneProject.Sentences_Page2[sentence.Key].Count))
            {
                // Page-two tables are padded the same way through AddStep_Page2.
                _viewModel.QToneProject.AddStep_Page2(
                    _viewModel.QToneProject.Sentences_Page2[sentence.Key].TableType,
                    _viewModel.QToneProject.Sentences_Page2[sentence.Key].Count == 0
                    ? 0 : _viewModel.QToneProject.Sentences_Page2[sentence.Key][_viewModel.QToneProject.Sentences_Page2[sentence.Key].Count - 1].SentenceNO, null);
            }

            // Reached only when reading failed; the Information tab is selected last.
            GuiFactory.ChangeTabItem(window, MenuItemType.Information);
        }

        /// <summary>
        /// 指定したパスからプロジェクトを読み込み、情報を反映させます。
        /// </summary>
        bool Reader(DependencyObject window)
        {
            // The wait cursor is cleared below on success, or by the catch in Execute when a step
            // here throws.
            Mouse.OverrideCursor = Cursors.Wait;
            // OnlyReSave is reset before reading so a failed read leaves it false.
            _viewModel.OnlyReSave = false;

            foreach (var dataGrid in DependencyFactory.GetChildOfTypes<DataGrid>(window))
            {
                dataGrid.CurrentCell = new DataGridCellInfo();
            }

            // The file is read for the current IC series, and a project of another series throws
            // with E0004 naming the file and the expected series.
            var project = QToneProjectManager.Read(_path, _viewModel.QToneProject.Chip.ICSeries);
            if (project.Chip.ICSeries != _viewModel.QToneProject.Chip.ICSeries)
            {
                throw new System.Exception(MessageFactory.GetMessage(ErrorCode.E0004, Path.GetFileName(_path), _viewModel.QToneProject.Chip.ICSeries.GetDescription() + " "));
            }

            // The chip-series utility applies the loaded project onto the ViewModel's existing
            // project; its result becomes OnlyReSave.
            _viewModel.OnlyReSave = GuiFactory.GetChipSeriesUtility(_viewModel.QToneProject.Chip.ICSeries)
                .ReplaceQToneProject(project, _viewModel.QToneProject, _viewModel.XmlLanguageDataProvider);

            InitializationDataGrid(window);

            Mouse.OverrideCursor = null;
            // The path is set only after a successful read, so save prompts and the history use
            // the loaded file's path.
            _viewModel.ProjectStatus.ProjectPath = _path;
            // The snapshot written by the reset is deleted and replaced by a serialized copy of
            // the loaded project, kept only if the write produced bytes.
            _viewModel.ProjectStatus.DeleTempProject();
            var stream = new MemoryStream();
            QToneProjectManager.Write(stream, _viewModel.QToneProject, false);
            if (stream.Length > 0)
            {
                _viewModel.ProjectStatus.TempProjectPath = stream;
            }
            return true;
        }

        /// <summary>
        /// 指定したパスからプロジェクトを初期化します。
        /// </summary>
        void InitializationDataGrid(DependencyObject window)
        {
            // The Sections tab is selected first. Grids bound to the voice or mute section items
            // then cancel any edit and refresh, and the pin tab is initialized before the sentence
            // tabs are visited, ending on Information.
            GuiFactory.ChangeTabItem(window, MenuItemType.Sections);
            foreach (var dataGrid in DependencyFactory.GetChildOfTypes<DataGrid>(window)
                .Where(dataGrid => Equals(dataGrid.ItemsSource, _viewModel.QToneProject.VoiceSection.Items)
                                || Equals(dataGrid.ItemsSource, _viewModel.QToneProject.MuteSection.Items)))
            {
                dataGrid.CancelEdit(); dataGrid.Items.Refresh();
            }
            GuiFactory.InitializationPinTabItem(window);
            GuiFactory.ChangeTabItem(window, MenuItemType.Sentences);
            GuiFactory.ChangeTabItem(window, MenuItemType.Sentences_2nd);
            GuiFactory.ChangeTabItem(window, MenuItemType.Information);
        }
    }
}
