/*
 * Keeps a most-recently-used list of up to ten project paths for each chip series in the registry
 * under LocalMachine. The paths are stored as values mcu0 to mcu9, with an UpdateTime timestamp,
 * under a subkey named after the series. The series is read from
 * _viewModel.QSpeechProject.Chip.ICSeries on every registry access, so the list in use follows the
 * current chip. Construction first merges any QSpeech.ini XML file beside the executable into the
 * registry and deletes it, then loads the list and writes it straight back. AddHistoryFile moves a
 * path to the front, refreshes Reopen through ProjectStatus.LoadStatus and persists the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Quaneno.Bin.Core;
using Quaneno.Windows;
using Quaneno.QSpeech.Command;
using Quaneno.QSpeech.Gui;
using Quaneno.Util;

namespace Quaneno.QSpeech.Core
{
    public class HistoryFile : NotifyData
    {
        private ObservableCollection<ContextMenuItem> _historyProject;
        /// <summary>
        /// Caps both reading and writing at slots mcu0 to mcu9.
        /// </summary>
        protected const int ProjectMaxCount = 10;
        private readonly ViewModel _viewModel;
        protected string KEYNAME_QSPEECH_UPDATE_TIME = "UpdateTime";

        /// <summary>
        /// Read and Writer dereference _viewModel.QSpeechProject.Chip, so the view model must
        /// already hold a project with a chip. Transition runs first so that migrated paths are in
        /// the registry before Read loads them.
        /// </summary>
        public HistoryFile(ViewModel viewModel)
        {
            _viewModel = viewModel;
            Transition();

            Read();
            Writer();
        }

        private void Transition()
        {
            var historyFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QSpeech.ini");
            if (File.Exists(historyFilePath))
            {
                try {
                    var xmlDocument = new XmlDocument { XmlResolver = null };
                    xmlDocument.Load(historyFilePath);
                    // Takes only Series elements directly under the ChipSeries root that have a
                    // non-empty name; names that do not parse as a ChipSeries are skipped.
                    var recentNodes = xmlDocument.SelectNodes("/ChipSeries/Series[@name!='']");

                    if (recentNodes != null && recentNodes.Count > 0)
                    {
                        foreach (var recentNode in recentNodes.OfType<XmlElement>())
                        {
                            var name = recentNode.GetAttribute("name");

                            ChipSeries chipSeries;
                            if (!string.IsNullOrEmpty(name) && Enum.TryParse(name, out chipSeries))
                            {
                                var recentProject = new System.Collections.Generic.List<string>();
                                var informationNodes = recentNode.SelectNodes("Information[@name!='']");

                                if (informationNodes != null && informationNodes.Count > 0)
                                {
                                    recentProject.AddRange(informationNodes.OfType<XmlElement>().Select(informationNode => informationNode.GetAttribute("name"))
                                        .Where(projectName => !string.IsNullOrEmpty(projectName)));

                                    // Reversed because each path is later inserted at index 0. XML
                                    // order A, B, C becomes C, B, A, and inserting C, then B, then
                                    // A leaves A, B, C at the front in file order, ahead of the
                                    // paths already in the registry.
                                    recentProject.Reverse();
                                }

                                if (recentProject.Count == 0)
                                {
                                    continue;
                                }

                                // Reads the existing registry slots and drops empty ones, so a gap
                                // such as an empty mcu1 closes when the list is rewritten.
                                var registerProjectPaths = new System.Collections.Generic.List<string>();
                                for (var index = 0; index < ProjectMaxCount; index++)
                                {
                                    var projectPath = Registry.GetValue(RegistryLocation.LocalMachine, Path.Combine(Settings.KEYNAME_QSPEECH_RECENT, $"{chipSeries}"), $"mcu{index}") as string;

                                    if (!string.IsNullOrEmpty(projectPath))
                                    {
                                        registerProjectPaths.Add(projectPath);
                                    }
                                }

                                var isUpdate = false;
                                foreach (var recentProjectPath in recentProject)
                                {
                                    // A path already in the registry keeps its current position
                                    // rather than moving to the front.
                                    if (registerProjectPaths.Contains(recentProjectPath))
                                    {
                                        continue;
                                    }

                                    registerProjectPaths.Insert(0, recentProjectPath);
                                    isUpdate = true;
                                }

                                // When every XML path was already present, the registry values and
                                // timestamp for that series are left unchanged.
                                if (!isUpdate)
                                {
                                    continue;
                                }

                                // Writes at most ten slots. With 8 registry paths and 4 new ones
                                // the merged list has 12, and the last two are not written.
                                for (var index = 0; ProjectMaxCount > index && registerProjectPaths.Count > index; index++)
                                {
                                    Registry.SetValue(RegistryLocation.LocalMachine, Path.Combine(Settings.KEYNAME_QSPEECH_RECENT, $"{chipSeries}"), $"mcu{index}", registerProjectPaths[index]);
                                }

                                Registry.SetValue(RegistryLocation.LocalMachine, Path.Combine(Settings.KEYNAME_QSPEECH_RECENT, $"{chipSeries}"), KEYNAME_QSPEECH_UPDATE_TIME, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo));
                            }
                        }
                    }

                    #region 移転済み履歴ファイルの削除
                    // The file is deleted only after the whole migration finishes without an
                    // exception. An earlier failure is swallowed by the outer catch and leaves the
                    // file for the next construction, and a failed delete is ignored.
                    try {
                        File.Delete(historyFilePath);
                    }
                    catch { }
                    #endregion
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Holds the stored UpdateTime as read by the last Read, or the time of that Read when no
        /// value could be parsed.
        /// </summary>
        public DateTime LastWriteTime { get; set; }
        public ObservableCollection<ContextMenuItem> HistoryProject {
            get {
                if (_historyProject == null)
                {
                    Read();
                }

                return _historyProject;
            }
        }
        public DateTime DateTime {
            get {
                var recent = Registry.GetValue(
                    RegistryLocation.LocalMachine,
                    Path.Combine(Settings.KEYNAME_QSPEECH_RECENT, $"{_viewModel.QSpeechProject.Chip.ICSeries}"),
                    KEYNAME_QSPEECH_UPDATE_TIME) as string;
                DateTime result;

                // Falls back to the current time when the value is missing or does not parse.
                return !string.IsNullOrEmpty(recent) && DateTime.TryParse(recent, out result) ? result : DateTime.Now;
            }
        }

        public bool AddHistoryFile(string path)
        {
            // Re-reads first, so the edit starts from the registry's current list rather than an
            // older in-memory copy.
            Read();

            if (HistoryProject == null)
            {
                return false;
            }

            // Walks backwards so that RemoveAt does not shift items not yet checked. For [A, P, B]
            // and path P, the list after the insert below is [P, A, B]. With ten entries and a new
            // path, Writer leaves out the eleventh item.
            for (var index = HistoryProject.Count - 1; index >= 0; index--)
            {
                if (HistoryProject[index].Title == path)
                {
                    HistoryProject.RemoveAt(index);
                }
            }

            HistoryProject.Insert(0, new ContextMenuItem {
                Title = path,
                Command = new OpenProjectCommand(path, _viewModel)
            });
            OnPropertyChanged("HistoryProject");
            _viewModel.ProjectStatus.LoadStatus();

            // Returns Writer's result, which is false when any registry write threw, even though
            // the in-memory list has already changed.
            return Writer();
        }

        public void ReLoad()
        {
            Read();
            OnPropertyChanged("HistoryProject");
            _viewModel.ProjectStatus.LoadStatus();
        }

        public void Read()
        {
            _historyProject = ReadHistoryProject();
            LastWriteTime = DateTime;
        }
        private ObservableCollection<ContextMenuItem> ReadHistoryProject()
        {
            var observableCollection = new ObservableCollection<ContextMenuItem>();

            for (var index = 0; index < ProjectMaxCount; index++)
            {
                var projectPath = Registry.GetValue(
                    RegistryLocation.LocalMachine,
                    Path.Combine(Settings.KEYNAME_QSPEECH_RECENT, $"{_viewModel.QSpeechProject.Chip.ICSeries}"),
                    $"mcu{index}") as string;

                // Skips empty slots and duplicates, so mcu0 = A, mcu1 empty, mcu2 = A, mcu3 = B
                // reads as [A, B].
                if (string.IsNullOrEmpty(projectPath) || !observableCollection.All(recent => recent.Title != projectPath))
                {
                    continue;
                }

                observableCollection.Add(new ContextMenuItem {
                    Title = projectPath,
                    Command = new OpenProjectCommand(projectPath, _viewModel)
                });
            }

            return observableCollection;
        }
        private bool Writer()
        {
            try {
                for (var index = 0; index < ProjectMaxCount && index < HistoryProject.Count; index++)
                {
                    Registry.SetValue(
                        RegistryLocation.LocalMachine,
                        Path.Combine(Settings.KEYNAME_QSPEECH_RECENT, $"{_viewModel.QSpeechProject.Chip.ICSeries}"),
                        $"mcu{index}",
                        HistoryProject[index].Title);
                }
                // The timestamp is refreshed on every successful call, even when the list is
                // empty.
                Registry.SetValue(
                    RegistryLocation.LocalMachine,
                    Path.Combine(Settings.KEYNAME_QSPEECH_RECENT, $"{_viewModel.QSpeechProject.Chip.ICSeries}"),
                    KEYNAME_QSPEECH_UPDATE_TIME,
                    DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo));

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
