/*
 * Keeps a recent-project list of at most ten paths in the current user's registry and exposes it
 * as menu items that open each project. Read loads the RecentFile values mcu0 to mcu9 into
 * _menuItems. Writer stores the list back under the same names. AddHistoryFile reloads the list,
 * moves or inserts a path at the front, then writes. Each item's command is an OpenProjectCommand
 * bound to the stored view model.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Tools;
using Quaneno.Windows;

namespace Quaneno.SpiEncoder.Core
{
    public class HistoryFile : NotifyData
    {
        #region Field
        private ObservableCollection<ContextMenuItem> _menuItems;
        private const int _projectMaxCount = 10;
        private readonly ViewModel _viewModel;
        #endregion

        #region Property

        public DateTime LastWriteTime { get; set; }
        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        public HistoryFile(ViewModel viewModel)
        {
            Initialization();
            _viewModel = viewModel;
            // Read runs after _viewModel is assigned, so the commands it creates receive the view
            // model; Writer then writes the loaded list back.
            Read();
            Writer();
        }
        /// <summary>
        /// Reading this property writes the list to the registry unless LastWriteTime equals the
        /// current time, then returns the current time.
        /// </summary>
        public DateTime GetThisDateTime
        {
            get
            {
                if (LastWriteTime.Equals(DateTime.Now))
                    return DateTime.Now;
                Writer();
                return DateTime.Now;
            }
        }

        private void Initialization()
        {
            _menuItems = ReadRecentProject;
        }

        public bool Read()
        {
            try
            {
                _menuItems = ReadRecentProject;
                LastWriteTime = LastWriteTime = DateTime.Now;
                return true;
            }
            catch
            {
                _menuItems = ReloadMenuItems;
                LastWriteTime = LastWriteTime = DateTime.Now;
                return false;
            }
        }

        private ObservableCollection<ContextMenuItem> ReloadMenuItems => new ObservableCollection<ContextMenuItem>();

        public ObservableCollection<ContextMenuItem> HistoryProject
        {
            get
            {
                // _menuItems itself is returned when set, so callers editing the collection change
                // the list that Writer saves; the empty fallback is a new, unstored collection.
                if (_menuItems == null && !Read())
                    return ReloadMenuItems;
                return _menuItems ?? ReloadMenuItems;
            }
        }

        private ObservableCollection<ContextMenuItem> ReadRecentProject
        {
            get
            {
                var project = new ObservableCollection<ContextMenuItem>();
                // When TryGetInfo fails, the registry is not read at all.
                if (!ToolInfoManager.TryGetInfo(ToolId.SpiEncoder, out var tool))
                    return project;
                try
                {
                    var maxCount = _projectMaxCount;
                    for (int i = 0; i < maxCount; i++)
                    {
                        var filepath = (string)Registry.GetValue(RegistryLocation.CurrentUser, $@"Software\Quaneno\SPI_Encoder\RecentFile", $"mcu{i}");
                        if (!String.IsNullOrEmpty(filepath))
                        {
                            bool count = false;
                            // Duplicates keep only their first slot: mcu0 = a, mcu1 = b, mcu2 = a
                            // yields [a, b]. Missing or empty values are skipped, and any
                            // exception returns the items read so far.
                            foreach (var recent in project.Where(recent => recent.Title == filepath))
                                 count = true;
                            if (!count)
                                project.Add(new ContextMenuItem
                                {
                                    Title = filepath,
                                    Command = new OpenProjectCommand(filepath, _viewModel)
                                });
                        }
                    }
                }
                catch
                {
                    return project;
                }
                return project;
            }
        }

        private bool Writer()
        {
            try
            {
                var maxCount = _projectMaxCount;
                // Only the first ten items are written, to mcu0 onward; registry slots beyond the
                // list's count keep their earlier values.
                for (int i = 0; i < _menuItems.Count && i < maxCount; i++)
                    Registry.SetValue(RegistryLocation.CurrentUser, @"Software\Quaneno\SPI_Encoder\RecentFile", $"mcu{i}", _menuItems[i].Title);
                LastWriteTime = DateTime.Now;
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool AddHistoryFile(string Path)
        {
            // Reloading first makes the edit start from what the registry currently holds.
            Read();
            if (HistoryProject == null)
                return false;

            // Walking backwards keeps RemoveAt from skipping entries. Example: [b, a, c] with path
            // a becomes [a, b, c].
            for (var i = HistoryProject.Count - 1; i >= 0; i--)
                if (HistoryProject[i].Title == Path)
                    HistoryProject.RemoveAt(i);

            HistoryProject.Insert(0, new ContextMenuItem
            {
                Title = Path,
                Command = new OpenProjectCommand(Path, _viewModel)
            });
            OnPropertyChanged("HistoryProject");
            return Writer();
        }

    }
}
