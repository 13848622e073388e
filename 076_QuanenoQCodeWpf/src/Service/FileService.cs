/*
 * Saves project files, keeps the recent-files list, and queries SPI flash project files through a
 * shared DomainApi. Reading DomainAPI rebuilds that API whenever the SPI encoder tool's version
 * differs from the version last loaded. Most static helpers check its API level first: 4 for
 * creating files and editing voice-recognition sections, 6 for reading project information. They
 * return false, null or empty results when the level is too low or no API exists. SaveAs asks for
 * a file name and calls SaveFile, which writes the layout, moves the name to the top of the recent
 * list and raises OnFileNameChanged. CovertMelodyData picks a melody database converter by chip
 * family.
 */
using Quaneno.CodeDom;
using Quaneno.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Utils;
using Quaneno.SpiEncoder.Domain;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace Quaneno.QCode.Wpf.Service {

    public class FileService {

        /// <summary>
        /// Shared by all instances. It is disposed when the encoder version changes, or through the
        /// static Dispose.
        /// </summary>
        private static DomainApi _domain_api;

        public event Action<string> OnFileNameChanged;
        public void RaiseFileNameChanged(string name)
            => OnFileNameChanged?.Invoke(name);

        /// <summary>
        /// Maximum number of recent-file entries kept before a new path is inserted.
        /// </summary>
        private static int RecentFileCount => 10; // 紀錄要紀錄的 RecentFileCount 資料量

        /// <summary>
        /// 加入\移至RecentFiles的最上方(index == 0)
        /// </summary>
        /// <param name="path"></param>
        public void InsertRecentFile(string path)
        {
            // Walks backwards so that RemoveAt does not shift entries not yet visited. It removes
            // case-insensitive copies of the path, files no longer on disk, and any entry at index
            // 10 or above. The new path then goes to index 0.
            for (int i = ApplicationSetting.RecentFiles.Count - 1; i >= 0; i--)
            {
                if (ApplicationSetting.RecentFiles[i].ToLower() == path.ToLower() ||
                    !File.Exists(ApplicationSetting.RecentFiles[i]) || i >= RecentFileCount)
                    ApplicationSetting.RecentFiles.RemoveAt(i);
            }
            // The new path is inserted without checking that it exists. Listeners of
            // RecentFileChange are notified after the insert.
            ApplicationSetting.RecentFiles.Insert(0, path);
            RecentFileChange?.Invoke(this);
        }

        /// <summary>
        /// Records the encoder version that the current _domain_api was loaded for. DomainAPI
        /// compares it with the installed tool's version on every read.
        /// </summary>
        private static ProductVersion SPI_ENCODER { get; set; } = new ProductVersion("0", "0", "0", "00");

        public static DomainApi DomainAPI
        {
            get
            {
                IToolInfo tool = ToolInfoManager.GetInfo(ToolId.SpiEncoder);
                // When no tool info is registered, the existing API, possibly null, is kept
                // without a version check.
                if (tool != null && SPI_ENCODER.CompareTo(tool.Version, true) != 0)
                {
                    // The old API is disposed before its replacement is created and loaded. The
                    // stored version is updated only after Load returns.
                    _domain_api?.Dispose();
                    _domain_api = new DomainApi();
                    _domain_api.Load();
                    SPI_ENCODER = tool.Version;
                }
                // While no API exists, every read shows the message again and returns null.
                if (_domain_api == null)
                {
                    MessageService.Show("M0068");
                }

                return _domain_api;
            }
        }

        public static GetProjectInformationResult GetSpiProjectInformation(string path)
        {
            // DomainAPI is read twice, and each read repeats the version check. A null API makes
            // the level comparison false, so null is returned.
            return !(DomainAPI?.GetApiLevel() >= 6) ? null : DomainAPI.GetProjectInformation(path);
        }

        /// <summary>
        /// 當最近開啟檔案被抽換
        /// </summary>
        public event Action<Object> RecentFileChange;

        /// <summary>
        /// 檔案類型
        /// </summary>
        public string FileFilters => "QCode files (*.qc)|*.qc";

        /// <summary>
        /// The recent list, the project's FileName and the change event are updated only after Save
        /// succeeds. Any exception is shown to the user and turned into false.
        /// </summary>
        public bool SaveFile(string fileName, IProject data)
        {
            try
            {
                LayoutManager.Content.Save(fileName);
                InsertRecentFile(fileName);
                data.FileName = fileName;
                OnFileNameChanged?.Invoke(fileName);
                return true;
            }
            catch (Exception err)
            {
                MessageService.ShowDialog($"{err.Message}", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
        }

        public bool SaveAs(IProject data)
        {
            try
            {
                // A cancelled dialog returns false. Focus goes back to the layout in the finally
                // block on every path.
                if (ShowDialogService.SaveFileDialog(new SaveFileInfo
                {
                    InitialDirectory = ApplicationSetting.QcFileDirectory,
                    Multiselect = false,
                    Filter = FileFilters,
                    DefaultExt = "qc",
                    OverwritePrompt = true,
                    AddExtension = true,
                }, out string[] files))
                {
                    string fileName = files[0];
                    string currentDir = Path.GetDirectoryName(fileName);
                    // The chosen directory is remembered before saving, so it stays set even when
                    // the save fails.
                    ApplicationSetting.QcFileDirectory = currentDir;
                    if (!Directory.Exists(currentDir))
                        Directory.CreateDirectory(currentDir);

                    if (SaveFile(fileName, data))
                    {
                        data.FileName = fileName;
                        return true;
                    }
                }
                return false;
            }
            finally
            {
                LayoutManager.Focus();
            }
        }

        /// <summary>
        /// Families without a converter return true, and nothing is converted.
        /// </summary>
        public bool CovertMelodyData(DataService data)
        {
            switch (data.CurrentProject.CurrentChip.Family)
            {
                case ChipFamily.NY6:
                    return CovertMelodyData_NY6(data.CurrentProject);
                case ChipFamily.VALRATRA:
                    return CovertMelodyData_VALRATRA(data.CurrentProject);
                case ChipFamily.NX1:
                case ChipFamily.NX1S:
                    return CovertMelodyData_NX1(data.CurrentProject);
                default:
                    return true;
            }
        }

        /// <summary>
        /// The converter rewrites the content through ref. The database section is rewritten only
        /// when the result differs ignoring case, so a change in case alone is not written. Returns
        /// false when the converter fails.
        /// </summary>
        private bool CovertMelodyData_NY6(Core.Project.IProject project)
        {
            string content = project.MelodyDatabase;
            NY6MelodyDatabaseCommand fo = new NY6MelodyDatabaseCommand();
            if (fo.MelodyDatabaseConverter(ref content))
            {
                if (string.Compare(project.MelodyDatabase, content, true) != 0)
                {
                    fo.ReplaceMelodyDatabaseSection(content, project.Directory);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same flow as the NY6 conversion, using the NY7 converter.
        /// </summary>
        private bool CovertMelodyData_VALRATRA(Core.Project.IProject project)
        {
            string content = project.MelodyDatabase;
            NY7MelodyDatabaseCommand fo = new NY7MelodyDatabaseCommand();
            if (fo.MelodyDatabaseConverter(ref content))
            {
                if (string.Compare(project.MelodyDatabase, content, true) != 0)
                {
                    fo.ReplaceMelodyDatabaseSection(content, project.Directory);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same flow as the NY6 conversion, using the NX1 converter. It is shared by both NX1
        /// families.
        /// </summary>
        private bool CovertMelodyData_NX1(Core.Project.IProject project)
        {
            string content = project.MelodyDatabase;
            NX1MelodyDatabaseCommand fo = new NX1MelodyDatabaseCommand();
            if (fo.MelodyDatabaseConverter(ref content))
            {
                if (string.Compare(project.MelodyDatabase, content, true) != 0)
                {
                    fo.ReplaceMelodyDatabaseSection(content, project.Directory);
                }
                return true;
            }
            return false;
        }

        public static bool NewSpiFile(string path)
        {
            // Returns false without creating anything when the API is missing or below level 4.
            return !(DomainAPI?.GetApiLevel() >= 4) ? false : DomainAPI.GenerateEmptyProjectFile(path, ChipFamily.NX1);
        }

        public static bool AddVrFileToSpiFile(string spi, List<string> vr, bool adapt)
        {
            // The existing voice-recognition section is cleared first. The && means the new files
            // are added only when clearing succeeds.
            return !(DomainAPI?.GetApiLevel() >= 4) ? false : DomainAPI.ClearCyberonVoiceRecognitionSection(spi) &&
                DomainAPI.AddCyberonVoiceRecognitionSection(spi, vr, adapt);
        }

        public static bool RemoveVrFileFromSpiFile(string spi)
        {
            // A blank or non-existent path returns false before the API is touched.
            if (!string.IsNullOrWhiteSpace(spi) && File.Exists(spi))
            {
                return !(DomainAPI?.GetApiLevel() >= 4) ? false : DomainAPI.ClearCyberonVoiceRecognitionSection(spi);
            }
            return false;
        }

        public static bool GetAntiCopy(string path)
        {
            // Returns false when the level is below 6 or the project information is not
            // successful. Otherwise it returns the file's anti-copy flag.
            return !(DomainAPI?.GetApiLevel() >= 6) ? false :
                   DomainAPI.GetProjectInformation(path) is GetProjectInformationResult result && result.Success ? result.AntiCopy : false;
        }
        public static string GetMelodyDatabasePath(string path)
            => !(DomainAPI?.GetApiLevel() >= 6) ? string.Empty :
                   DomainAPI.GetProjectInformation(path) is GetProjectInformationResult result && result.Success ? result.MelodyDatabaseFilePath : string.Empty;
        /// <summary>
        /// On failure this returns an empty list rather than null. The same holds for
        /// GetVoiceFilePath.
        /// </summary>
        public static IList<String> GetActionFilePath(string path)
            => !(DomainAPI?.GetApiLevel() >= 6) ? new List<String>() :
                DomainAPI.GetProjectInformation(path) is GetProjectInformationResult result && result.Success ? result.ActionFilePath : new List<String>().AsReadOnly();

        public static IList<String> GetVoiceFilePath(string path) 
            => !(DomainAPI?.GetApiLevel() >= 6) ? new List<String>() :
                DomainAPI.GetProjectInformation(path) is GetProjectInformationResult result && result.Success ? result.VoiceFilePath : new List<String>().AsReadOnly();

        /// <summary>
        /// Returns true only when the project information succeeds and names a voice-recognition
        /// file. Every other path sets vr to empty and adapt to false.
        /// </summary>
        public static bool GetSpiVRPath(string flash, out string vr, out bool adapt)
        {
            if (!string.IsNullOrWhiteSpace(flash))
            {
                GetProjectInformationResult _info = GetSpiProjectInformation(flash);
                if (_info != null && _info.Success && !string.IsNullOrWhiteSpace(_info.CyberonVoiceRecognitionFilePath))
                {
                    adapt = _info.CyberonVoiceRecognitionAdapt;
                    vr = _info.CyberonVoiceRecognitionFilePath;
                    return true;
                }
            }
            adapt = false;
            vr = string.Empty;
            return false;
        }

        /// <summary>
        /// Disposes the shared API. The field keeps its reference, and a later DomainAPI read
        /// rebuilds the API only when the version check differs.
        /// </summary>
        public static void Dispose()
        {
            _domain_api?.Dispose();
        }
    }
}
