/*
 * Keeps the recent-project list for the menu in the current user's registry, as up to ten values
 * named mcu0 to mcu9 under the RecentFile key. Each entry becomes a menu item whose command opens
 * that path through the shared view model. The constructor loads the list and writes it straight
 * back. AddHistoryFile reloads from the registry, moves the path to the front and writes the list
 * again.
 */
namespace Quaneno.CALVAVO.Core
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Quaneno.CALVAVO.Commands;
    using Quaneno.Windows;
    using ToolInfoManager = Quaneno.Tools.ToolInfoManager;
    using ToolId = Quaneno.Tools.ToolId;

    internal class HistoryFile : NotifyData
    {
        private ObservableCollection<ContextMenuItem>? _menuItems;

        /// <summary>
        /// Caps both reading and writing at ten registry slots, mcu0 through mcu9.
        /// </summary>
        private const int _projectMaxCount = 10;

        private readonly ViewModel _viewModel;

        public HistoryFile(ViewModel viewModel)
        {
            Initialization();
            _viewModel = viewModel;
            // Read runs after _viewModel is set, so the items it builds carry the view model and
            // replace those created by Initialization.
            Read();
            Writer();
        }

        public DateTime LastWriteTime { get; set; }

        public DateTime GetThisDateTime
        {
            get
            {
                if (LastWriteTime.Equals(DateTime.Now))
                {
                    return DateTime.Now;
                }

                Writer();
                return DateTime.Now;
            }
        }

        private void Initialization() => _menuItems = ReadRecentProject;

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
                // The list is reloaded only when nothing is cached; if Read fails, an empty
                // collection is returned.
                ObservableCollection<ContextMenuItem> menuItems = _menuItems ?? (Read() ? _menuItems : ReloadMenuItems)!;
                if (menuItems is null)
                {
                    return ReloadMenuItems;
                }

                return menuItems;
            }
        }

        private ObservableCollection<ContextMenuItem> ReadRecentProject
        {
            get
            {
                ObservableCollection<ContextMenuItem> menuItems = new ObservableCollection<ContextMenuItem>();
                // Nothing is read unless the CALVAVO tool is registered with ToolInfoManager;
                // otherwise the list stays empty.
                if (ToolInfoManager.TryGetInfo(ToolId.CALVAVO, out Quaneno.Tools.IToolInfo? info))
                {
                    // A failure partway through returns the entries read so far.
                    try
                    {
                        for (int i = 0; i < _projectMaxCount; i++)
                        {
                            // A missing or empty value is skipped rather than ending the loop, so
                            // gaps between slots are allowed.
                            string filePath = (string)Registry.GetValue(RegistryLocation.CurrentUser, $@"Software\Quaneno\CALVAVO\RecentFile", $"mcu{i.ToString()}")!;
                            if (!string.IsNullOrEmpty(filePath))
                            {
                                bool flag = false;
                                // A duplicate path keeps only its first, lowest-numbered
                                // occurrence.
                                foreach (ContextMenuItem recent in menuItems.Where(recent => recent.Title == filePath))
                                {
                                    flag = true;
                                }

                                if (!flag)
                                {
                                    menuItems.Add(new ContextMenuItem { Title = filePath, Command = new OpenFileCommand(filePath, _viewModel) });
                                }
                            }
                        }
                    }
                    catch
                    {
                        return menuItems;
                    }
                }

                return menuItems;
            }
        }

        private bool Writer()
        {
            try
            {
                // Only the first ten items are written, so an eleventh entry added at the front
                // pushes the oldest one out of storage. Any registry error makes Writer return
                // false and leaves LastWriteTime unchanged.
                for (int i = 0; i < _menuItems!.Count && i < _projectMaxCount; i++)
                {
                    Registry.SetValue(RegistryLocation.CurrentUser, $@"Software\Quaneno\CALVAVO\RecentFile", $"mcu{i.ToString()}", _menuItems![i].Title!);
                }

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
            // The list is reloaded first, so the edit starts from what is stored.
            Read();
            if (HistoryProject is null)
            {
                return false;
            }

            // Every copy of the path is removed. The scan runs backwards so that RemoveAt doesn't
            // shift items not yet visited; [a, b, a] plus a becomes [b], then [a, b].
            for (int i = HistoryProject.Count - 1; i >= 0; i--)
            {
                if (HistoryProject[i].Title == Path)
                {
                    HistoryProject.RemoveAt(i);
                }
            }

            HistoryProject.Insert(0, new ContextMenuItem() { Title = Path, Command = new OpenFileCommand(Path, _viewModel) });
            OnPropertyChanged(nameof(HistoryProject));
            // A false result means the registry write failed, even though the list in memory has
            // already changed.
            return Writer();
        }
    }
}
