/*
 * Keeps the recent-projects menu of up to ten paths, read from registry values mcu0 to mcu9. The
 * list is topped up once from a legacy PowerIO.ini, which is then deleted, and each path becomes a
 * menu item whose command opens it through the ViewModel. Read rebuilds the list and Writer stores
 * it back into the same slots. AddHistoryFile moves a path to the front and writes at once, and
 * LastWriteTime records each read or write.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Util;
using Quaneno.Tools;
using Quaneno.Windows;

namespace Quaneno.Quick_IO.Core
{
  public class HistoryFile : NotifyData
  {
    public HistoryFile(ViewModel viewModel)
    {
      // The first read imports (and deletes) the legacy file, and writing it back at once keeps
      // those paths for Read, which reads the registry again; so construction reads the registry
      // twice and writes it twice.
      Initialization();
      Writer();
      _viewModel = viewModel;
      Read();
      Writer();
    }

    private ObservableCollection<ContextMenuItem> _menuItems;
    public DateTime LastWriteTime { get; set; }
    private const int _projectMaxCount = 10; //履歴最大数
    private readonly ViewModel _viewModel;

    /// <summary>
    /// Unless LastWriteTime equals the current instant exactly, reading this property first writes
    /// the list to the registry; it always returns the current time.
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
      _menuItems = ReadRecentProject; //全てのプロジェクトが見つからなかった場合、_MenuItemsは空
    }


    /// <summary>
    /// Returns false only when building the list throws; the list is then empty rather than null.
    /// </summary>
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
        // Returns the stored collection itself, so the removals and insert in AddHistoryFile
        // change _menuItems in place.
        if (_menuItems != null || Read()) return _menuItems ?? ReloadMenuItems;

        return ReloadMenuItems;
      }
    }

    private ObservableCollection<ContextMenuItem> ReadRecentProject
    {
      get
      {
        #region iniファイル読み込み

        var Win = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
        string _PowerIOFilePath = Path.Combine(Win, "PowerIO.ini");
        var filePathList = new List<string>();
        // Keys from every section become paths, and the file is deleted whether or not parsing
        // succeeded.
        if (File.Exists(_PowerIOFilePath))
          try
          {
            var legacyIniFile = new IniFile(_PowerIOFilePath);
            legacyIniFile.Read();
            filePathList.AddRange(legacyIniFile.Sections.SelectMany(section => section.Value, (section, step) => step.Key));
          }
          catch
          {
            // ignored
          }
          finally
          {
            try
            {
              File.Delete(_PowerIOFilePath);
            }
            catch
            {
              // ignored
            }
          }

        #endregion

        var recentFile = new ObservableCollection<ContextMenuItem>();
        // If the tool info lookup fails, neither registry nor legacy paths are added and the list
        // stays empty.
        if (ToolInfoManager.TryGetInfo(ToolId.QDAC_IO, out var info))
          try
          {
            for (var i = 0; i < _projectMaxCount; i++)
            {
              var filePath = (string)Registry.GetValue(RegistryLocation.ClassesRoot,
                "Software\\Quaneno\\Quick-IO\\RecentFile", $"mcu{i}");
              // Empty slots are skipped, and a path already listed is not added again.
              if (string.IsNullOrEmpty(filePath)) continue;
              var isDuplicate = recentFile.Where(recent => recent.Title == filePath).Any(recent => true);
              if (!isDuplicate)
                recentFile.Add(new ContextMenuItem
                {
                  Title = filePath,
                  Command = new OpenProjectCommand(filePath, _viewModel)
                });
            }


            // Legacy paths fill the remaining places up to ten, skipping any already present.
            foreach (var filePath in filePathList.Where(_ => recentFile.Count < _projectMaxCount)
                       .Where(filePath => recentFile.All(file => file.Title != filePath)))
              recentFile.Add(new ContextMenuItem
              {
                Title = filePath,
                Command = new OpenProjectCommand(filePath, _viewModel)
              });
          }
          catch
          {
            return recentFile;
          }

        return recentFile;
      }
    }

    private bool Writer()
    {
      try
      {
        // Only the first ten items are stored, in order starting from slot mcu0.
        for (var i = 0; i < _menuItems.Count && i < _projectMaxCount; i++)
          Registry.SetValue(RegistryLocation.ClassesRoot,
            "Software\\Quaneno\\Quick-IO\\RecentFile", $"mcu{i}",
            _menuItems[i].Title);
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
      Read();

      if (HistoryProject == null) return false;

      // The loop runs backwards so that a removal does not shift entries still to be checked;
      // every copy of the path is removed.
      for (var i = HistoryProject.Count - 1; i >= 0; i--)
        if (HistoryProject[i].Title == Path)
          HistoryProject.RemoveAt(i);

      // For example, [B, A, C] plus A becomes [A, B, C]. With ten entries plus a new one, the
      // eleventh is not written.
      HistoryProject.Insert(0, new ContextMenuItem
      {
        Title = Path,
        Command = new OpenProjectCommand(Path, _viewModel)
      }); //先頭に挿入
      OnPropertyChanged(nameof(HistoryProject));
      return Writer();
    }
  }
}
