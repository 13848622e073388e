/*
 * Tracks whether a project is open, its path, and a counter for default project names, and keeps
 * the view model's menu commands in step. Opening a project enables Close, Save, SaveAs, Build,
 * Demo and Export, closing disables them, and Reopen follows whether the history list has entries.
 * Commands missing from _viewModel.Commands are skipped, and both status methods return early
 * while Commands is null. It also decides once per project path whether an open-file dialog starts
 * in the project folder, and it assembles build settings from its flags and the kernel setting.
 */
using System.IO;
using System.Windows;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Core
{
    /// <summary>
    /// プロジェクトstatus
    /// </summary>
    public class ProjectStatus : NotifyData
    {
        private bool _haveProject;
        private readonly ViewModel _viewModel;
        private string _projectPath;
        private int _projectCount;

        /// <summary>
        /// Starts true and is set again by each non-empty ProjectPath; InitializationDirectory
        /// clears it after one use.
        /// </summary>
        internal bool DirectoryLock { get; private set; } = true;
        public ProjectStatus(ViewModel viewModel)
        {
            _viewModel = viewModel;
            // Setting HaveProject to false runs CloseStatus, which returns early if the view
            // model's Commands are not built yet.
            HaveProject = false;
            ProjectPath = string.Empty;

            TempProjectPath = new MemoryStream();

            SaveNewProject = true;
        }

        #region プロパティ
        /// <summary>
        /// プロジェクトを所有しているか
        /// </summary>
        public bool HaveProject {
            get {
                return _haveProject;
            }

            // The flag is stored first, so the status methods and notifications see the new value;
            // closing also clears the path. Visibility is notified because it is derived from
            // HaveProject.
            set {
                _haveProject = value;
                if (!value)
                {
                    ProjectPath = string.Empty;
                    CloseStatus();
                }
                else
                {
                    NewStatus();
                }

                OnPropertyChanged("Visibility");
                OnPropertyChanged("HaveProject");
                OnPropertyChanged("ProjectPath");
            }
        }

        /// <summary>
        /// プロジェクトパス
        /// </summary>
        public string ProjectPath {
            get {
                return _projectPath;
            }

            set {
                _projectPath = value;
                // An empty path leaves DirectoryLock as it was, so clearing the path does not
                // re-arm the dialog folder.
                if(!string.IsNullOrEmpty(value))
                {
                    DirectoryLock = true;
                }

                OnPropertyChanged("ProjectPath");
                OnPropertyChanged("HaveProject");
            }
        }

        /// <summary>
        /// 外部プロジェクトパスより開かれた場合の一時的なプロジェクトパス
        /// </summary>
        public MemoryStream TempProjectPath { get; set; }

        /// <summary>
        /// プロジェクトのmax数をインクリメントする
        /// </summary>
        public void IncProjectCount()
        {
            // Refreshes the derived DefaultProjectName. The counter is formatted with at least
            // three digits, so 7 gives QSpeech_007.prj and 1234 gives QSpeech_1234.prj.
            _projectCount++;
            OnPropertyChanged("DefaultProjectName");
        }

        /// <summary>
        /// デフォルトプロジェクト名
        /// </summary>
        public string DefaultProjectName => $"QSpeech_{_projectCount:000}.prj";

        /// <summary>
        /// プロジェクトエリアの表示状態
        /// </summary>
        public Visibility Visibility => HaveProject ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// ビルド時に新規にプロジェクト保存を必須とするか
        /// </summary>
        public bool SaveNewProject { get; set; }

        /// <summary>
        /// K36/U37のQCの出力を強制する
        /// </summary>
        internal bool ForcedOutputQcFile { private get; set; }

        #endregion

        #region メソッド
        /// <summary>
        /// プロジェクトを開いていない状態にする
        /// </summary>
        private void CloseStatus()
        {
            // Disables every project-bound command. Only Reopen can stay enabled, and only when
            // the history holds at least one path; reading HistoryProject may load the history
            // from the registry.
            if (_viewModel?.Commands == null)
            {
                return;
            }

            // The Reopen command is indexed only when it is present, and HistoryFile may be
            // null here.
            if ((_viewModel.Commands.ContainsKey(MenuItemType.Reopen)
                && _viewModel.HistoryFile != null)
                )
            {
                _viewModel.Commands[MenuItemType.Reopen].IsEnabled = _viewModel.HistoryFile.HistoryProject.Count > 0;
            }
            if (_viewModel.Commands.ContainsKey(MenuItemType.Close))
            {
                _viewModel.Commands[MenuItemType.Close].IsEnabled = false;
            }
            if (_viewModel.Commands.ContainsKey(MenuItemType.Save))
            {
                _viewModel.Commands[MenuItemType.Save].IsEnabled = false;
            }
            if (_viewModel.Commands.ContainsKey(MenuItemType.SaveAs))
            {
                _viewModel.Commands[MenuItemType.SaveAs].IsEnabled = false;
            }
            if (_viewModel.Commands.ContainsKey(MenuItemType.Build))
            {
                _viewModel.Commands[MenuItemType.Build].IsEnabled = false;
            }
            if (_viewModel.Commands.ContainsKey(MenuItemType.Demo))
            {
                _viewModel.Commands[MenuItemType.Demo].IsEnabled = false;
            }
            if (_viewModel.Commands.ContainsKey(MenuItemType.Export))
            {
                _viewModel.Commands[MenuItemType.Export].IsEnabled = false;
            }
        }

        /// <summary>
        /// Mirror of CloseStatus that enables the project-bound commands; Reopen again follows the
        /// history count.
        /// </summary>
        private void NewStatus()
        {
            if (_viewModel?.Commands == null)
            {
                return;
            }

            if ((_viewModel.Commands.ContainsKey(MenuItemType.Reopen)
                && _viewModel.HistoryFile != null)
                )
            {
                _viewModel.Commands[MenuItemType.Reopen].IsEnabled = _viewModel.HistoryFile.HistoryProject.Count > 0;
            }
            if (_viewModel.Commands.ContainsKey(MenuItemType.Close))
            {
                _viewModel.Commands[MenuItemType.Close].IsEnabled = true;
            }
            if (_viewModel.Commands.ContainsKey(MenuItemType.Save))
            {
                _viewModel.Commands[MenuItemType.Save].IsEnabled = true;
            }
            if (_viewModel.Commands.ContainsKey(MenuItemType.SaveAs))
            {
                _viewModel.Commands[MenuItemType.SaveAs].IsEnabled = true;
            }
            if (_viewModel.Commands.ContainsKey(MenuItemType.Build))
            {
                _viewModel.Commands[MenuItemType.Build].IsEnabled = true;
            }
            if (_viewModel.Commands.ContainsKey(MenuItemType.Demo))
            {
                _viewModel.Commands[MenuItemType.Demo].IsEnabled = true;
            }
            if (_viewModel.Commands.ContainsKey(MenuItemType.Export))
            {
                _viewModel.Commands[MenuItemType.Export].IsEnabled = true;
            }
        }

        /// <summary>
        /// 初期状態にする
        /// </summary>
        public void LoadStatus()
        {
            // Updates only Reopen and leaves the other commands as they are; HistoryFile calls
            // this after each change to its list.
            if ((_viewModel.Commands.ContainsKey(MenuItemType.Reopen)
                && _viewModel.HistoryFile != null)
                )
            {
                _viewModel.Commands[MenuItemType.Reopen].IsEnabled = _viewModel.HistoryFile.HistoryProject.Count > 0;
            }
        }

        /// <summary>一時プロジェクトの削除 </summary>
        public void DeleTempProject()
        {
        }

        /// <summary>
        /// プロジェクトの表示
        /// </summary>
        /// <param name="dialog">ダイアログ</param>
        /// <returns>表示状態</returns>
        internal bool InitializationDirectory(InvokerOpenFileDialog dialog)
        {
            // One-shot: points the dialog at the open project's folder only when the path was set
            // since the last call and the file still exists. It then clears DirectoryLock, so
            // later dialogs keep their own folder until ProjectPath is set again, and returns
            // whether the folder was applied.
            var result = false;
            if (DirectoryLock && HaveProject && !string.IsNullOrEmpty(ProjectPath) && File.Exists(ProjectPath))
            {
                dialog.InitialDirectory = Path.GetDirectoryName(ProjectPath);
                result = true;
            }

            DirectoryLock = false;
            return result;
        }
        #endregion


        internal QSpeechProjectBuildConfig GenerateBuildConfig
        {
            get
            {
                // Builds a new config on every read; GenerateKernel is true only when the kernel
                // setting is Enable.
                return new QSpeechProjectBuildConfig {
                    ForcedOutputQcFile = ForcedOutputQcFile,
                    GenerateKernel = _viewModel.SettingViewModel.Kernel.Value == SwitchType.Enable
                };
            }
        }
    }
}
