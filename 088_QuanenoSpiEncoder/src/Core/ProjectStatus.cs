/*
 * Holds the state of the open project and of the compiled bin file built from it, and decides when
 * that bin must be rebuilt. HaveProject and ProjectPath raise property-change notifications, and
 * clearing HaveProject also clears the path and asks WPF to re-query command states.
 * UpdateDemoBinFile records a freshly built bin together with the XML it came from and its write
 * time. NeedBuildBin later compares against those records and against the build and download
 * streams. Temporary bins and their sibling output files are deleted when replaced or by
 * DeleTempProject, and Copy places the bin and its siblings beside a chosen file name.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using Quaneno.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// 工程狀態類別
    /// </summary>
    public class ProjectStatus : NotifyData
    {


        #region Constants

        #endregion

        #region Fields

        /// <summary>
        /// 記錄上次撰寫的時間
        /// </summary>
        private DateTime _lastWriteTime;

        /// <summary>
        /// 工程檔路徑：初始為空字串
        /// </summary>
        private string _projectPath;

        /// <summary>
        /// 是否已經有開啟專案
        /// </summary>
        private bool _haveProject;

        /// <summary>
        /// XML文件
        /// </summary>
        private XmlDocument _xmlDocument;

        #endregion

        #region Properties

        /// <summary>
        /// 目錄鎖定
        /// </summary>
        internal bool DirectoryLock { get; private set; } = true;

        #endregion
        
        #region Constructors

        /// <summary>
        /// 工程狀態類別
        /// </summary>
        public ProjectStatus(ViewModel viewModel)
        {
            // Going through the HaveProject setter also empties the path and raises the
            // notifications.
            HaveProject = false;
            // An empty path leaves DirectoryLock at its initial true value.
            ProjectPath = string.Empty;
            TempProjectStream = null;
            BuildProjectStream = null;
            // SaveNewProject starts true, and nothing in this class sets it to any other value.
            SaveNewProject = true;
        }

        #endregion

        #region Get/Set Properties

        /// <summary>
        /// 是否已有專案
        /// </summary>
        public bool HaveProject
        {
            get => _haveProject;


            // Setting false empties ProjectPath first. Visibility is notified because it is
            // computed from HaveProject and has no setter of its own. InvalidateRequerySuggested
            // makes WPF call CanExecute again on bound commands.
            set
            {
                _haveProject = value;

                if (!value)
                {
                    // 路徑空
                    ProjectPath = string.Empty;
                }

                // 已經有專案
                OnPropertyChanged("Visibility");
                // 已經有專案
                OnPropertyChanged("HaveProject");
                // 路徑
                OnPropertyChanged("ProjectPath");

                // 重新生成命令
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// 工程檔路徑：預設值為空字串
        /// </summary>
        public string ProjectPath
        {
            get => _projectPath;
            // Any non-empty path re-arms DirectoryLock, so the next file dialog starts in the
            // project's folder. An empty or null path leaves the lock as it was.
            set
            {
                _projectPath = value;

                if (!string.IsNullOrEmpty(value))
                {
                    // 開啟目錄鎖定
                    DirectoryLock = true;
                }

                // 路徑
                OnPropertyChanged("ProjectPath");

                // 已經有專案
                OnPropertyChanged("HaveProject");
            }

        }

        /// <summary>
        /// 暫時的專案記憶體資料
        /// </summary>
        public MemoryStream TempProjectStream { get; set; }

        /// <summary>
        /// 已生成納入目前專案的記憶體資料
        /// </summary>
        public MemoryStream BuildProjectStream { get; set; }

        /// <summary>
        /// 下載資料流
        /// </summary>
        public MemoryStream DownloadProjectStream { get; set; }

        /// <summary>
        /// 預設工作檔名
        /// </summary>
        public string DefaultProjectName => "Untitled." + Settings.ProjectExtension;

        /// <summary>
        /// 顯示或隱藏專案管理視窗：對應專案名稱與對應圖示
        /// </summary>
        public Visibility Visibility => HaveProject ? Visibility.Visible : Visibility.Hidden;

        /// <summary>
        /// 是否需要儲存成一個新的工程檔
        /// </summary>
        public bool SaveNewProject { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// 刪除臨時工程檔
        /// </summary>
        public void DeleTempProject()
        {
            // With both streams null, NeedBuildBin's stream check compares two empty documents and
            // treats them as equal.
            BuildProjectStream = null;
            DownloadProjectStream = null;

            // Deletion happens only when the current bin was marked temporary. It covers the bin,
            // its _SPI and _Pack siblings with the Rom extension, and same-named files with the
            // qc, prj, htm and Qc extensions. DemoBinFilePath is cleared in every case.
            DeleteTempDemoBinFile();
        }

        /// <summary>
        /// 需要建立 Bin
        /// </summary>
        internal bool NeedBuildBin(XmlDocument xmlDocument)
        {
            // 查看是否是 null
            if (string.IsNullOrEmpty(DemoBinFilePath))
                return true;

            // 路徑不是空的，但是檔案不存在
            if (!File.Exists(DemoBinFilePath))
                return true;

            // 比對是否為 null || 變更時間相差 2 秒以上
            if (_xmlDocument == null || xmlDocument == null || Math.Abs(new TimeSpan(File.GetLastWriteTime(DemoBinFilePath).Ticks - _lastWriteTime.Ticks).TotalSeconds) >= 2)
                return true;

            // 兩份 XML 比對
            if (_xmlDocument.OuterXml != xmlDocument.OuterXml)
                return true;

            // 檢查是否有下載
            var downloadDocument = new XmlDocument();
            // Earlier checks return true when there is no bin path, the file is missing, either
            // XML is null, the project XML text differs, or the file's write time differs from the
            // recorded one by 2 seconds or more. For example, 3 s apart forces a rebuild, while
            // 1.5 s in either direction is tolerated. An absent stream leaves its document empty,
            // and Position is reset because an earlier read may have left it at the end.
            if (DownloadProjectStream != null)
            {
                // 重設指標位置
                DownloadProjectStream.Position = 0;
                // 檔案讀取
                downloadDocument.Load(DownloadProjectStream);
            }

            // 檢查是否有建置資料
            var buildDocument = new XmlDocument();
            // The build stream is loaded the same way, so both streams absent counts as equal and
            // a rebuild is not requested.
            if (BuildProjectStream != null)
            {
                // 重設指標位置
                BuildProjectStream.Position = 0;
                // 檔案讀取
                buildDocument.Load(BuildProjectStream);
            }

            // 檢查兩份文件不一樣
            if (downloadDocument.OuterXml != buildDocument.OuterXml)
                return true;

            // 無須重新建立 Bin 檔案
            return false;
        }

        /// <summary>
        /// 是否是暫時的 Bin
        /// </summary>
        internal bool IsTempBinFile { get; private set; }

        /// <summary>
        /// 展開的 Bin 路徑
        /// </summary>
        internal string DemoBinFilePath { get; private set; }

        /// <summary>
        /// 更新展開的 bin 檔案
        /// </summary>
        internal void UpdateDemoBinFile(string binFilePath, XmlDocument xmlDocument, bool isTempBinFile)
        {
            // 刪除暫時檔案
            DeleteTempDemoBinFile();

            // 更新路徑
            DemoBinFilePath = binFilePath;

            // 是否是暫時的 bin 檔
            IsTempBinFile = isTempBinFile;

            // xml 文件
            _xmlDocument = xmlDocument;

            // Makes the download stream the same object as the build stream, so NeedBuildBin's
            // download-versus-build check passes until either property gets another stream. The
            // temporary-file cleanup at the top uses the previous path and flag, so it must run
            // before they are overwritten.
            DownloadProjectStream = BuildProjectStream;

            // 更新最後修改日期
            _lastWriteTime = File.GetLastWriteTime(binFilePath);
        }

        /// <summary>
        /// 清除暫時檔
        /// </summary>
        internal void DeleteTempDemoBinFile()
        {
            // 是不是暫時的檔案？
            if (IsTempBinFile && !string.IsNullOrEmpty(DemoBinFilePath) && File.Exists(DemoBinFilePath))
            {
                // 刪除此檔
                File.Delete(DemoBinFilePath);
                // 刪除 SPI 檔
                var tempRomFile = Path.Combine(Path.GetDirectoryName(DemoBinFilePath), Path.ChangeExtension(Path.GetFileNameWithoutExtension(DemoBinFilePath) + "_SPI", EnumEx.GetFileTypeExtension(FileType.Rom)));
                // 檔案存在
                if (File.Exists(tempRomFile))
                    File.Delete(tempRomFile);
                // 刪除 出機檔
                var tempPackFile = Path.Combine(Path.GetDirectoryName(DemoBinFilePath), Path.ChangeExtension(Path.GetFileNameWithoutExtension(DemoBinFilePath) + "_Pack", EnumEx.GetFileTypeExtension(FileType.Rom)));
                // 檔案存在
                if (File.Exists(tempPackFile))
                    File.Delete(tempPackFile);
                // 刪除其他檔
                if (File.Exists(Path.ChangeExtension(DemoBinFilePath, "qc")))
                    File.Delete(Path.ChangeExtension(DemoBinFilePath, "qc"));
                // 刪除 設定檔
                if (File.Exists(Path.ChangeExtension(DemoBinFilePath, "prj")))
                    File.Delete(Path.ChangeExtension(DemoBinFilePath, "prj"));
                // 刪除 設定檔
                if (File.Exists(Path.ChangeExtension(DemoBinFilePath, "htm")))
                    File.Delete(Path.ChangeExtension(DemoBinFilePath, "htm"));
                // 刪除 設定檔
                if (File.Exists(Path.ChangeExtension(DemoBinFilePath, EnumEx.GetFileTypeExtension(FileType.Qc))))
                    File.Delete(Path.ChangeExtension(DemoBinFilePath, EnumEx.GetFileTypeExtension(FileType.Qc)));
            }

            // 工程檔路徑清除
            DemoBinFilePath = string.Empty;
        }

        /// <summary>
        /// 複製輸出檔
        /// </summary>
        internal void Copy(string directory, string fileName)
        {
            // The bin is copied, overwriting, to the directory plus fileName's base name with the
            // Rom extension; for example, directory "out" and fileName "song.ext" give "out\song"
            // with that extension. Each copy is skipped when its source is missing or already is
            // the destination, compared as an exact string.
            if (File.Exists(DemoBinFilePath) && DemoBinFilePath != Path.ChangeExtension(Path.Combine(directory, Path.GetFileNameWithoutExtension(fileName)), EnumEx.GetFileTypeExtension(FileType.Rom)))
            {
                // 複製 bin 文件
                File.Copy(DemoBinFilePath, Path.ChangeExtension(Path.Combine(directory, Path.GetFileNameWithoutExtension(fileName)), EnumEx.GetFileTypeExtension(FileType.Rom)), true);
            }
            // The _SPI sibling is found beside the current bin by appending "_SPI" to its base
            // name and applying the Rom extension. It is copied to the same pattern built from
            // fileName, so "demo_SPI" becomes "song_SPI".
            var tempRomFile = Path.Combine(Path.GetDirectoryName(DemoBinFilePath), Path.ChangeExtension(Path.GetFileNameWithoutExtension(DemoBinFilePath) + "_SPI", EnumEx.GetFileTypeExtension(FileType.Rom)));
            if (File.Exists(tempRomFile) && tempRomFile != Path.Combine(directory, Path.ChangeExtension(Path.GetFileNameWithoutExtension(fileName) + "_SPI", EnumEx.GetFileTypeExtension(FileType.Rom))))
            {
                // 複製 rom 文件
                File.Copy(tempRomFile, Path.Combine(directory, Path.ChangeExtension(Path.GetFileNameWithoutExtension(fileName) + "_SPI", EnumEx.GetFileTypeExtension(FileType.Rom))), true);
            }
            // Same pattern with the "_Pack" suffix.
            var tempPackFile = Path.Combine(Path.GetDirectoryName(DemoBinFilePath), Path.ChangeExtension(Path.GetFileNameWithoutExtension(DemoBinFilePath) + "_Pack", EnumEx.GetFileTypeExtension(FileType.Rom)));
            if (File.Exists(tempPackFile) && tempPackFile != Path.Combine(directory, Path.ChangeExtension(Path.GetFileNameWithoutExtension(fileName) + "_Pack", EnumEx.GetFileTypeExtension(FileType.Rom))))
            {
                // 複製 rom 文件
                File.Copy(tempPackFile, Path.Combine(directory, Path.ChangeExtension(Path.GetFileNameWithoutExtension(fileName) + "_Pack", EnumEx.GetFileTypeExtension(FileType.Rom))), true);
            }

            // 複製 qc 文件
            if (File.Exists(Path.ChangeExtension(DemoBinFilePath, EnumEx.GetFileTypeExtension(FileType.Qc))) && Path.ChangeExtension(DemoBinFilePath, EnumEx.GetFileTypeExtension(FileType.Qc)) != Path.ChangeExtension(Path.Combine(directory, Path.GetFileNameWithoutExtension(fileName)), EnumEx.GetFileTypeExtension(FileType.Qc)))
            {
                // 複製 qc 文件
                File.Copy(Path.ChangeExtension(DemoBinFilePath, EnumEx.GetFileTypeExtension(FileType.Qc)), Path.ChangeExtension(Path.Combine(directory, Path.GetFileNameWithoutExtension(fileName)), EnumEx.GetFileTypeExtension(FileType.Qc)), true);
            }
        }

        /// <summary>
        /// 初始化目錄
        /// </summary>
        internal bool InitializationDirectory(InvokerOpenFileDialog dialog)
        {
            // DirectoryLock works as a one-shot switch: only the first dialog after a non-empty
            // ProjectPath is assigned gets the project's folder. The lock is released whether or
            // not it was applied. True is returned only when InitialDirectory was set, which also
            // needs HaveProject and an existing project file.
            var lockDirectory = false;
            // 有開啟的專案則引用其目錄
            if (DirectoryLock && HaveProject && !string.IsNullOrEmpty(ProjectPath) && File.Exists(ProjectPath))
            {
                // 初始目錄
                dialog.InitialDirectory = Path.GetDirectoryName(ProjectPath);
                // 已設定鎖定動作
                lockDirectory = true;
            }

            // 解除目錄鎖定
            DirectoryLock = false;

            // 回應是否已設定目錄
            return lockDirectory;
        }

        #endregion

    }
}
