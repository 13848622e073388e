/*
 * Runs a dialog that imports sync data from a QIO file into the current Telrevan file. Open lets
 * the user pick a file, reads it through TelrevanFile.ImportSync, and keeps the resulting Sync and
 * path. Iinitialization rebuilds the signal choices to match the file's SyncCount. Verify commits
 * by running an ImportQIOAction and pushes it onto the undo manager only when it succeeds, while
 * Cancel rolls the options back. Cancel and Verify do nothing unless Iinitialization has run since
 * the last Cancel or Verify. The nested command classes forward WPF commands to these methods.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Quaneno.Util;

namespace Quaneno.Quick_IO.Gui // ViewModelだけど、PCLで使いにくいので
{
  /// <summary>
  ///   制御情報取込みのViewModel
  /// </summary>
  public class ImportQIOViewModel
  {
    /// <summary>
    ///   ViewModel
    /// </summary>
    protected ViewModel ViewModel { get; }

    /// <summary>
    ///   初期処理の完了判定
    /// </summary>
    protected bool IsIinitialization { get; private set; } = false;

    /// <summary>
    ///   コレクション
    /// </summary>
    private static Dictionary<QioSignal, int> COLLECTION => new Dictionary<QioSignal, int>
    {
      { QioSignal.Q1, 0 },
      { QioSignal.Q2, 1 },
      { QioSignal.Q3, 2 },
      { QioSignal.Q4, 3 },
      { QioSignal.Q5, 4 },
      { QioSignal.Q6, 5 },
      { QioSignal.Q7, 6 },
      { QioSignal.Q8, 7 },
      { QioSignal.Q9, 8 },
      { QioSignal.Q10, 9 },
      { QioSignal.Q11, 10 },
      { QioSignal.Q12, 11 },
      { QioSignal.Q13, 12 },
      { QioSignal.Q14, 13 },
      { QioSignal.Q15, 14 },
      { QioSignal.Q16, 15 },
      { QioSignal.Q17, 16 },
      { QioSignal.Q18, 17 },
      { QioSignal.Q19, 18 },
      { QioSignal.Q20, 19 },
      { QioSignal.Q21, 20 },
      { QioSignal.Q22, 21 },
      { QioSignal.Q23, 22 },
      { QioSignal.Q24, 23 },
      { QioSignal.Q25, 24 },
      { QioSignal.Q26, 25 },
      { QioSignal.Q27, 26 },
      { QioSignal.Q28, 27 },
      { QioSignal.Q29, 28 },
      { QioSignal.Q30, 29 },
      { QioSignal.Q31, 30 },
      { QioSignal.Q32, 31 },
    };

    /// <summary>
    ///   SYNC
    /// </summary>
    public TelrevanSync Sync { get; private set; }

    /// <summary>
    ///   Signal
    /// </summary>
    public UndoListOption<QioSignal> Signal { get; private set; } = new UndoListOption<QioSignal>(QioSignal.Q1, true, COLLECTION.Select(type => type.Key).ToArray());

    /// <summary>
    ///   FilePath
    /// </summary>
    public BaseOption<string> FilePath { get; } = new BaseOption<string>(string.Empty, true);

    /// <summary>
    ///   Justify
    /// </summary>
    public UndoBaseOption<bool> Justify { get; } = new UndoBaseOption<bool>(false, true);

    /// <summary>
    ///   Constructor
    /// </summary>
    /// <param name="viewModel"></param>
    public ImportQIOViewModel(ViewModel viewModel)
    {
      ViewModel = viewModel;
    }

    /// <summary>
    ///   初期処理
    /// </summary>
    internal void Iinitialization()
    {
      // The flag is raised first so that a later Cancel or Verify acts on this session.
      IsIinitialization = true;

      // Starts from Signal's UndoValue so an earlier choice is kept when it still fits the new
      // range.
      var value = Signal.UndoValue;
      // One entry per sync channel of the loaded file, so a SyncCount of 4 yields Q1 to Q4.
      var collection = new QioSignal[ViewModel.TelrevanFile.FileInfo.SyncCount];
      for (int i = 0; i < collection.Length; i++)
      {
        collection[i] = Convert(i);
      }
      // A carried-over signal beyond the new range is reset, e.g. Q6 (index 5) with SyncCount 4
      // falls back to Q1.
      if (COLLECTION[value] >= collection.Length)
      {
        value = QioSignal.Q1;
      }
      // Signal is replaced by a new option object rather than updated, so its choice list always
      // matches the current SyncCount.
      Signal = new UndoListOption<QioSignal>(value, true, collection);

      // Justify is rolled back each time the dialog is initialized.
      Justify.Cancel();
    }

    /// <summary>
    ///   コレクション
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private static QioSignal Convert(int value)
    {
      // COLLECTION builds a new dictionary on every access, and this is a linear search by index.
      // An index outside 0 to 31 yields the enum's default value through FirstOrDefault.
      return COLLECTION.Where(collection => collection.Value == value).Select(collection => collection.Key).FirstOrDefault();
    }

    /// <summary>
    ///   Cancel
    /// </summary>
    internal void Cancel()
    {
      // Without an active session there are no pending option changes to roll back.
      if (!IsIinitialization)
      {
        return;
      }
      Signal.Cancel();
      Justify.Cancel();
      // Clearing the flag makes a repeated Cancel, or a Cancel after Verify, a no-op.
      IsIinitialization = false;
    }

    /// <summary>
    ///   Verify
    /// </summary>
    internal void Verify()
    {
      if (!IsIinitialization)
      {
        return;
      }
      // Both options are verified before their Value is read, so the action uses the committed
      // choices.
      Signal.Verify();
      Justify.Verify();
      // The chosen signal is turned into its zero-based index through COLLECTION, e.g. Q3 becomes
      // 2, and passed with the Sync read by Open.
      var importQIOAction = new ImportQIOAction(ViewModel, COLLECTION[Signal.Value], Sync, Justify.Value);
      // Only a successful action goes onto the undo stack, so a failed import leaves nothing to
      // undo.
      if (importQIOAction.Execute())
      {
        ViewModel.UndoManager.Push(importQIOAction);
      }
      IsIinitialization = false;
    }

    /// <summary>
    ///   ファイルを開く
    /// </summary>
    internal bool Open()
    {
      // The dialog title is localized, and FilterName limits the choices to QIO files.
      var invokeOpenFileDialog = new InvokeOpenFileDialog
      {
        Title = GuiFactory.GetXmlDataProviderString("ImportQIO"),
        Filter = FilterName,
      };
      // Any result other than OK, such as the user closing the dialog, ends the open without
      // changing Sync or FilePath.
      if (invokeOpenFileDialog.Invoke(new Wpf32Window(FormSingleton.MainForm)) != DialogResult.OK)
      {
        return false;
      }
      if (!File.Exists(invokeOpenFileDialog.InvokeDialog.FileName))
      {
        MessageFactory.MessageBoxShow(ErrorCode.E0000, FormSingleton.MainForm, MessageBoxButton.OK, invokeOpenFileDialog.InvokeDialog.FileName);
        return false;
      }
      Audio.Telrevan.ExportQioFileResult exportQioFileResult;
      try
      {
        // The stream is opened only for the duration of ImportSync and is disposed as soon as it
        // returns.
        using (var stream = new FileStream(invokeOpenFileDialog.InvokeDialog.FileName, FileMode.Open))
        {
          exportQioFileResult = ViewModel.TelrevanFile.ImportSync(stream);
        }
      }
      catch
      {
        // Any exception while reading is turned into a null result, so it reaches the same error
        // message as an unreadable file.
        exportQioFileResult = null;
      }

      if ((exportQioFileResult == null) || !exportQioFileResult.IsReadOk)
      {
        MessageFactory.MessageBoxShow(ErrorCode.E0000, FormSingleton.MainForm, MessageBoxButton.OK, invokeOpenFileDialog.InvokeDialog.FileName);
        return false;
      }

      // Sync and FilePath are updated only after a successful read, so a failed open keeps the
      // previous values.
      Sync = exportQioFileResult.Sync;
      FilePath.Value = invokeOpenFileDialog.InvokeDialog.FileName;
      return true;
    }

    /// <summary>
    ///   Cancel Command
    /// </summary>
    public ICommand CancelCommand
    {
      get
      {
        // Each read of the property creates a new command bound to this view model.
        return new ImportQIOCancelCommand(this);
      }
    }

    /// <summary>
    ///   Verify Command
    /// </summary>
    public ICommand VerifyCommand
    {
      get
      {
        return new ImportQIOVerifyCommand(this);
      }
    }

    /// <summary>
    ///   Open Command
    /// </summary>
    public ICommand OpenCommand
    {
      get
      {
        return new ImportQIOOpenCommand(this);
      }
    }

    /// <summary>
    ///   AllFileNameの取得（QioFile）
    /// </summary>
    private static string FilterName
    {
      get
      {
        // Builds a two-entry filter string in the label|pattern|label|pattern form. The first
        // entry is a localized all-files label, with the QIO pattern inside parentheses and again
        // as its pattern; the second entry comes from FileName.
        var filterName = GuiFactory.GetXmlDataProviderString("AllFile") + "(";
        AllFileName(ref filterName);
        filterName += ")|";
        AllFileName(ref filterName);
        filterName += "|" + FileName(FileType.Qio);
        return filterName;
      }
    }

    /// <summary>
    ///   全てのFileNameを取得する出力文字を取得する
    /// </summary>
    /// <param name="outstrng"></param>
    private static void AllFileName(ref string outstrng)
    {
      // The extension is lower-cased and appended as a *.ext pattern to the string passed by
      // reference.
      outstrng += "*." + FileType.Qio.GetFileTypeExtension().ToLower();
    }

    /// <summary>
    ///   FilePathを取得
    /// </summary>
    /// <returns></returns>
    private static string FileName(FileType type)
    {
      // The label is the upper-cased extension plus the localized word for file, and the pattern
      // comes from IOUtils.CombineExtension.
      return type.GetFileTypeExtension().ToUpper() + " " + GuiFactory.GetXmlDataProviderString("File") + "(" + IOUtils.CombineExtension("*", type) + ")|" + IOUtils.CombineExtension("*", type);
    }

    /// <summary>
    ///   Cancel Command Class
    /// </summary>
    public class ImportQIOCancelCommand : ICommands
    {
      /// <summary>
      ///   制御情報取込みのViewModel
      /// </summary>
      protected ImportQIOViewModel ImportQIOViewModel { get; }

      /// <summary>
      ///   Constructor
      /// </summary>
      /// <param name="importQioViewModel">制御情報取込みのViewModel</param>
      public ImportQIOCancelCommand(ImportQIOViewModel importQioViewModel)
      {
        ImportQIOViewModel = importQioViewModel;
      }

      /// <summary>
      ///   Command実行
      /// </summary>
      /// <param name="parameter"></param>
      public override void Execute(object parameter)
      {
        // The command parameter must be the dialog window; otherwise the command does nothing.
        var window = parameter as Window;
        if ((ImportQIOViewModel == null) || (window == null))
        {
          return;
        }
        ImportQIOViewModel.Cancel();
        // The window closes only after the options have been rolled back.
        window.Close();
      }
    }

    /// <summary>
    ///   Verify Command Class
    /// </summary>
    public class ImportQIOVerifyCommand : ICommands
    {
      /// <summary>
      ///   制御情報取込みのViewModel
      /// </summary>
      protected ImportQIOViewModel ImportQIOViewModel { get; }

      /// <summary>
      ///   Constructor
      /// </summary>
      /// <param name="importQioViewModel">制御情報取込みのViewModel</param>
      public ImportQIOVerifyCommand(ImportQIOViewModel importQioViewModel)
      {
        ImportQIOViewModel = importQioViewModel;
      }

      /// <summary>
      ///   Command実行
      /// </summary>
      /// <param name="parameter"></param>
      public override void Execute(object parameter)
      {
        var window = parameter as Window;
        if ((ImportQIOViewModel == null) || (window == null))
        {
          return;
        }
        try
        {
          // Only OutOfMemoryException is caught and reported as E0013; the window is closed either
          // way.
          ImportQIOViewModel.Verify();
        }
        catch (System.OutOfMemoryException)
        {
          MessageFactory.MessageBoxShow(ErrorCode.E0013, window, MessageBoxButton.OK);
        }
        window.Close();
      }
    }

    /// <summary>
    ///   Open Command Class
    /// </summary>
    public class ImportQIOOpenCommand : ICommands
    {
      /// <summary>
      ///   制御情報取込みのViewModel
      /// </summary>
      protected ImportQIOViewModel ImportQIOViewModel { get; }

      /// <summary>
      ///   Constructor
      /// </summary>
      /// <param name="importQioViewModel">制御情報取込みのViewModel</param>
      public ImportQIOOpenCommand(ImportQIOViewModel importQioViewModel)
      {
        ImportQIOViewModel = importQioViewModel;
      }

      /// <summary>
      ///   Command実行
      /// </summary>
      /// <param name="parameter"></param>
      public override void Execute(object parameter)
      {
        // The bool returned by Open is discarded here.
        ImportQIOViewModel?.Open();
      }
    }
  }
}
