/*
 * Drives the dialog that exports each selected sync of the loaded file to its own file in a chosen
 * folder. Iinitialization resizes the Syncs rows to the file's sync count, proposes a folder and
 * file names, loads each sync's data, and sets a flag; Cancel and Verify do nothing until that
 * flag is set. Verify checks the folder and every selected row before writing anything, then
 * writes row by row and stops at the first failure. SelectAll and the rows are linked: each row
 * receives SelectAll and the collection when constructed, and SelectAll's handler sets the rows.
 */
namespace Quaneno.Quick_IO.Gui {
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.IO;
  using System.Linq;
  using System.Speech.AudioFormat;
  using System.Windows;
  using System.Windows.Input;
  using Quaneno.Audio.Core;
  using Quaneno.Core;
  using Quaneno.Quick_IO.Command;
  using Quaneno.Quick_IO.Core;
  using Quaneno.Quick_IO.Factory;
  using Quaneno.Util;
  using Quaneno.Windows;
  using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
  using DialogResult = System.Windows.Forms.DialogResult;

  public class ExportQIOViewModel {
    #region Properties

    protected ViewModel ViewModel {
      get;
    }

    protected bool IsIinitialization {
      get;
      private set;
    }

    protected Cursor Cursor {
      get;
      private set;
    }

    #endregion

    #region Fields

    /// <summary>
    /// Iinitialization and SelectDirectory both store the folder with a trailing backslash.
    /// </summary>
    public BaseOption<string> Folder { get; } = new BaseOption<string>(string.Empty, true);

    public ObservableCollection<ExportQioTelrevanSyncViewModel> Syncs { get; } =
      new ObservableCollection<ExportQioTelrevanSyncViewModel>();

    public BaseOption<bool> SelectAll { get; } = new BaseOption<bool>(true, false);

    #endregion

    #region Constructors

    public ExportQIOViewModel(ViewModel viewModel) {
      this.ViewModel = viewModel;
      // Turning SelectAll on selects every row. Turning it off clears the rows only when all of
      // them are still selected; if some row is already deselected, the other rows keep their
      // state.
      this.SelectAll.ValueChanged += (value, newValue) => {
        if (newValue) {
          foreach (var sync in this.Syncs) {
            sync.Select.Value = true;
          }
        } else {
          if (this.Syncs.All(sync => sync.Select.Value)) {
            foreach (var sync in this.Syncs) {
              sync.Select.Value = false;
            }
          }
        }
      };
    }

    #endregion

    #region Internal Methods

    internal void Iinitialization(Cursor cursor) {
      // GetDirectoryName drops the file name, and the backslash is added back. Example: C:\a\b.x
      // gives C:\a\.
      this.Folder.Value = Path.GetDirectoryName(this.ViewModel.TelrevanFile.FilePath) + @"\";
      this.Cursor = cursor;
      // Rows are added or removed only at the end, so existing rows keep their names and
      // selection. A new row's name is the file name without extension, then an underscore, then
      // the row's Label.
      while (this.Syncs.Count < this.ViewModel.TelrevanFile.FileInfo.SyncCount) {
        this.Syncs.Add(new ExportQioTelrevanSyncViewModel(this.SelectAll, this.Syncs));
        this.Syncs.Last().FileName.Value =
          Path.GetFileNameWithoutExtension(this.ViewModel.TelrevanFile.FilePath) + "_" +
          this.Syncs.Last().Label;
      }

      while (this.Syncs.Count > this.ViewModel.TelrevanFile.FileInfo.SyncCount) {
        this.Syncs.RemoveAt(this.Syncs.Count - 1);
      }

      var format = ((AbstractRawAudioSource)this.ViewModel.TelrevanFile).Format;

      for (var i = 0; i < this.ViewModel.TelrevanFile.FileInfo.SyncCount; i++) {
        if (this.ViewModel.TelrevanFile.Syncs.ContainsKey(i)) {
          // The duration in ms is SampleCount * 1000 / SamplesPerSecond with integer division;
          // 96000 samples at 48000 Hz gives 2000. Rows whose index is absent from TelrevanFile.Syncs
          // are left untouched.
          this.Syncs[i].Change(this.ViewModel.TelrevanFile.Syncs[i],
            format.SampleCount * 1000L / ((SpeechAudioFormatInfo)format).SamplesPerSecond,
            format.SampleCount);
          this.Syncs[i].Verify();
        }
      }

      // SelectAll becomes true only if every row is selected. If this assignment raises
      // ValueChanged, no row changes. With true, all rows are already selected; with false, at
      // least one row is unselected, so the clear-all branch is skipped.
      this.SelectAll.Value = this.Syncs.All(sync => sync.Select.Value);
      // The flag is set last, after every row has been loaded.
      this.IsIinitialization = true;
    }

    internal void Cancel() {
      if (this.IsIinitialization == false) {
        return;
      }

      foreach (var sync in this.Syncs) {
        sync.Cancel();
      }

      this.IsIinitialization = false;
    }

    /// <summary>
    /// Returns true when the dialog was never initialised, so the verify command simply closes the
    /// window. Each failed check shows a message and returns false, leaving the flag set so the
    /// dialog stays open.
    /// </summary>
    internal bool Verify() {
      if (this.IsIinitialization == false) {
        return true;
      }

      if (!Directory.Exists(this.Folder.Value)) {
        MessageFactory.MessageBoxShow(ErrorCode.E000F, FormSingleton.MainForm, MessageBoxButton.OK,
          this.Folder.Value);
        return false;
      }

      if (FilePathHasInvalidChars(this.Folder.Value)) {
        MessageFactory.MessageBoxShow(ErrorCode.E000C, FormSingleton.MainForm, MessageBoxButton.OK,
          this.Folder.Value);
        return false;
      }

      // Keyed by row index and filled only for selected rows. The write loop below reads the same
      // keys.
      var paths = new Dictionary<int, string>();

      for (var index = 0; index < this.Syncs.Count; index++) {
        if (!this.Syncs[index].Select.Value) {
          continue;
        }

        // An empty name cannot be shown, so the message uses the row's Label instead.
        if (string.IsNullOrEmpty(this.Syncs[index].FileName.Value)) {
          MessageFactory.MessageBoxShow(ErrorCode.E000D, FormSingleton.MainForm, MessageBoxButton.OK,
            this.Syncs[index].Label ?? "");
          return false;
        }

        if (FileNameHasInvalidChars(this.Syncs[index].FileName.Value)) {
          MessageFactory.MessageBoxShow(ErrorCode.E000C, FormSingleton.MainForm, MessageBoxButton.OK,
            this.Syncs[index].FileName.Value);
          return false;
        }

        paths.Add(index, Path.Combine(this.Folder.Value,
          this.Syncs[index].FileName.Value + "." + EnumEx.GetFileTypeExtension(FileType.QFileAttachedFile)));

        if (SystemInfo.AreAccessRulesProtected(paths[index]) && !SystemInfo.IsUserAdministrator) {
          MessageFactory.MessageBoxShow(ErrorCode.E000B, FormSingleton.MainForm, MessageBoxButton.OK,
            paths[index]);
          return false;
        }

        // Each new path is compared only with the paths of earlier selected rows. The message
        // names the earlier row as Q plus its 1-based index. Example: rows 0 and 2 both named A
        // report Q1 together with row 2's Label. The comparison is exact string equality, so
        // letter case counts.
        foreach (var sync in paths
                   .Where(sync => sync.Key != index && sync.Value == paths[index])) {
          MessageFactory.MessageBoxShow(ErrorCode.E000E, FormSingleton.MainForm, MessageBoxButton.OK,
            "Q" + (sync.Key + 1), this.Syncs[index].Label ?? "");
          return false;
        }
      }

      // Every selected row got a path in the first loop, so paths[index] is present here.
      for (byte index = 0; index < this.Syncs.Count; index++) {
        if (!this.Syncs[index].Select.Value) {
          continue;
        }

        try {
          // FileMode.Create replaces any existing file at this path.
          using (var fileStream = new FileStream(paths[index], FileMode.Create)) {
            if (!this.ViewModel.TelrevanFile.ExportSync(
              index,
              ((SpeechAudioFormatInfo)((AbstractRawAudioSource)this.ViewModel.TelrevanFile).Format).SamplesPerSecond,
              fileStream)) {
              // On a false result the file created above is kept; only the exception path below
              // deletes it.
              MessageFactory.MessageBoxShow(ErrorCode.E0004, FormSingleton.MainForm, MessageBoxButton.OK,
                paths[index]);
              return false;
            }
          }
        } catch {
          // An exception deletes this row's file if it exists. Any failure to delete is ignored so
          // that the error message still appears. Files already written for earlier rows remain.
          try {
            if (File.Exists(paths[index])) {
              File.Delete(paths[index]);
            }
          } catch {
            // ignored
          }

          MessageFactory.MessageBoxShow(ErrorCode.E0004, FormSingleton.MainForm, MessageBoxButton.OK,
            paths[index]);
          return false;
        }
      }

      // The flag is cleared only after every selected row has been written.
      this.IsIinitialization = false;

      return true;
    }

    /// <summary>
    /// If the folder dialog is cancelled, or the chosen folder fails either check, Folder stays
    /// unchanged.
    /// </summary>
    internal void SelectDirectory() {
      var dialog = new FolderBrowserDialog() {
        SelectedPath = this.Folder.Value
      };

      if (dialog.ShowDialog() == DialogResult.OK) {
        if (FilePathHasInvalidChars(dialog.SelectedPath + "\\")) {
          MessageFactory.MessageBoxShow(ErrorCode.E000C, FormSingleton.MainForm, MessageBoxButton.OK,
            dialog.SelectedPath + "\\");
          return;
        }

        if (SystemInfo.AreAccessRulesProtected(dialog.SelectedPath + "\\") && !SystemInfo.IsUserAdministrator) {
          MessageFactory.MessageBoxShow(ErrorCode.E000B, FormSingleton.MainForm, MessageBoxButton.OK,
            dialog.SelectedPath + "\\");
          return;
        }


        // Adding a backslash makes GetDirectoryName return the chosen folder itself. Example:
        // C:\out becomes C:\out\ after the backslash is appended again.
        this.Folder.Value = Path.GetDirectoryName(dialog.SelectedPath + "\\") + @"\";
      }
    }

    /// <summary>
    /// Both helpers treat null or empty as valid. The path check uses the narrower set of invalid
    /// path characters, so it accepts separators such as the backslash, which the file-name check
    /// rejects.
    /// </summary>
    public static bool FilePathHasInvalidChars(string path) {
      return !string.IsNullOrEmpty(path) && path.IndexOfAny(Path.GetInvalidPathChars()) >= 0;
    }

    public static bool FileNameHasInvalidChars(string path) {
      return !string.IsNullOrEmpty(path) && path.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
    }

    #endregion

    #region Commands

    /// <summary>
    /// Each read of these properties creates a new command bound to this view model.
    /// </summary>
    public ICommand CancelCommand => new ExportQIOCancelCommand(this);
    public ICommand VerifyCommand => new ExportQIOVerifyCommand(this);
    public ICommand SelectAllCommand => new ExportQIOSelectAllCommand(this);
    public ICommand SelectDirectoryCommand => new ExportQIOSelectDirectoryCommand(this);

    #region ExportQIO

    #region Command

    public class ExportQIOCancelCommand : ICommands {
      protected ExportQIOViewModel ExportQIOViewModel {
        get;
      }

      public ExportQIOCancelCommand(ExportQIOViewModel exportQioViewModel) {
        this.ExportQIOViewModel = exportQioViewModel;
      }

      /// <summary>
      /// The command parameter must be the dialog Window. Otherwise the call does nothing.
      /// </summary>
      public override void Execute(object parameter) {
        if (this.ExportQIOViewModel == null) {
          return;
        }

        if (!(parameter is Window window)) {
          return;
        }

        this.ExportQIOViewModel.Cancel();

        window.Close();
      }
    }

    public class ExportQIOVerifyCommand : ICommands {
      protected ExportQIOViewModel ExportQIOViewModel {
        get;
      }

      public ExportQIOVerifyCommand(ExportQIOViewModel exportQioViewModel) {
        this.ExportQIOViewModel = exportQioViewModel;
      }

      /// <summary>
      /// The window closes only when Verify returns true; after a failed check it stays open for
      /// correction.
      /// </summary>
      public override void Execute(object parameter) {
        if (this.ExportQIOViewModel == null) {
          return;
        }

        if (!(parameter is Window window)) {
          return;
        }

        if (this.ExportQIOViewModel.Verify()) {
          window.Close();
        }
      }
    }

    public class ExportQIOSelectAllCommand : ICommands {
      protected ExportQIOViewModel ViewModel {
        get;
      }

      public ExportQIOSelectAllCommand(ExportQIOViewModel viewModel) {
        this.ViewModel = viewModel;
      }

      /// <summary>
      /// Flips SelectAll, and the ValueChanged handler set up in the constructor then updates the
      /// rows.
      /// </summary>
      public override void Execute(object parameter) {
        this.ViewModel.SelectAll.Value = !this.ViewModel.SelectAll.Value;
      }
    }

    public class ExportQIOSelectDirectoryCommand : ICommands {
      protected ExportQIOViewModel ExportQIOViewModel {
        get;
      }

      public ExportQIOSelectDirectoryCommand(ExportQIOViewModel exportQioViewModel) {
        this.ExportQIOViewModel = exportQioViewModel;
      }

      public override void Execute(object parameter) {
        // Ignores the command parameter and skips the call if no view model is set.
        this.ExportQIOViewModel?.SelectDirectory();
      }
    }

    #endregion

    #endregion
    #endregion
  }
}
