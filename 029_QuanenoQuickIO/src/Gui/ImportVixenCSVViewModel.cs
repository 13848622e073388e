/*
 * Loads a CSV signal file that the user picks, reading and converting it on a background task
 * while a cancellable progress dialog is shown. The result is a dictionary of turning-point lists
 * keyed by number, which is stored in Signals together with the file path. Signal exposes the
 * descriptions of the QioSignal values whose index is below the Telrevan file's SyncCount. Verify
 * supplies an ImportCsvFileVerify, which checks a list of CsvSignal rows for duplicate replacement
 * targets and for more than 32 sync channels in total.
 */
using Quaneno.Core;
using Quaneno.Gui;
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Signal;
using Quaneno.Signal.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using MessageFactory = Quaneno.Quick_IO.Factory.MessageFactory;
using Point = System.Drawing.Point;

namespace Quaneno.Quick_IO.Gui // ViewModelだけど、PCLで使いにくいので
{
  /// <summary>
  ///   制御情報取込みのViewModel
  /// </summary>
  public class ImportVixenCSVViewModel
  {
    /// <summary>
    ///   ViewModel
    /// </summary>
    protected ViewModel ViewModel { get; }

    /// <summary>
    ///   <para>Key Number</para>
    ///   <para>Value 信号</para>
    /// </summary>
    public Dictionary<int, List<Point>> Signals { get; private set; }

    /// <summary>
    ///   検証
    /// </summary>
    /// <returns></returns>
    public IImportCsvFileVerify Verify(Window window)
    {
      // A new checker is created for each call, bound to the given window for its messages.
      return new ImportCsvFileVerify(window, ViewModel);
    }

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
    ///   Signal
    /// </summary>
    public List<string> Signal
    {
      get
      {
        // Filters the 32 QioSignal entries by index, so a SyncCount of 3 gives the descriptions of
        // Q1, Q2 and Q3.
        return COLLECTION.Where(item => item.Value < ViewModel.TelrevanFile.FileInfo.SyncCount).Select(item => item.Key.GetDescription()).ToList();
      }
    }

    /// <summary>
    ///   FilePath
    /// </summary>
    public BaseOption<string> FilePath { get; } = new BaseOption<string>(string.Empty, true);

    /// <summary>
    ///   Constructor
    /// </summary>
    /// <param name="viewModel"></param>
    public ImportVixenCSVViewModel(ViewModel viewModel)
    {
      ViewModel = viewModel;
    }

    /// <summary>
    ///   ファイルを開く
    /// </summary>
    internal bool Open(Window window)
    {
      var dlg = new InvokeOpenFileDialog
      {
        Title = GuiFactory.GetXmlDataProviderString("ImportVixenCsv"),
        Filter = FilterName
      };
      if (dlg.Invoke(new Wpf32Window(FormSingleton.MainForm)) != DialogResult.OK)
      {
        return false;
      }
      if (!File.Exists(dlg.InvokeDialog.FileName))
      {
        MessageFactory.MessageBoxShow(ErrorCode.E0000, FormSingleton.MainForm, MessageBoxButton.OK, dlg.InvokeDialog.FileName);
        return false;
      }
      // The same token is shared by the progress dialog, the read configuration, the conversion
      // and the task itself, so cancelling from the dialog reaches each stage.
      var cancellationTokenSource = new CancellationTokenSource();
      var progressBarWindow = new Quaneno.Gui.Wpf.ProgressBarDialog(cancellationTokenSource)
      {
        Title = GuiFactory.GetXmlDataProviderString("ImportVixenCsv"),
        ProgressingText = GuiFactory.GetXmlDataProviderString("VixenCsvAnalyzingTitle"),
        Owner = window,
        Maximum = 100.0,
        Minimum = 0.0,
        WindowStartupLocation = WindowStartupLocation.CenterOwner,
        CanClose = true,
      };
      // These results are written by the background task and read only after ShowDialog has
      // returned.
      SignalFileResult result = null;
      Tuple<SignalFileErrorCode, Dictionary<int, List<Point>>> convertResult = null;
      // The work starts only once the dialog has rendered, so progress updates and the closing
      // call go to a window that is already shown.
      progressBarWindow.ContentRendered += (sender, e) =>
      {
        // The UI thread's culture is captured here and set on the worker as both its culture and
        // UI culture before reading.
        var currentCulture = Thread.CurrentThread.CurrentCulture;
        new Task(() =>
        {
          // Progress is marshalled to the dialog's dispatcher synchronously at Send priority,
          // because the worker cannot touch the window directly.
          Action<int, object> handlerAction = (progress, state) => progressBarWindow.Dispatcher.Invoke(DispatcherPriority.Send, new System.Action(() => progressBarWindow.ProgressValueChanged(state, new ProgressChangedEventArgs(progress, null))));
          var handler = new RelayProgressHandler(handlerAction);
          try
          {
            Thread.CurrentThread.CurrentCulture = currentCulture;
            Thread.CurrentThread.CurrentUICulture = currentCulture;
            var signalReadConfigure = new SignalReadConfigure(cancellationTokenSource.Token)
            {
              FileType = FileType.Csv
            };
            // Reading reports into the 0 to 80 band, conversion into 80 to 99, and the finally
            // block sends 100.
            var rangeHandler = new RangeProgressHandler(handler, 0, 80);
            signalReadConfigure.ProgressChange += (sender2, e2) => rangeHandler.ProgressChange(e2.ProgressPercentage);
            result = SignalFileManager.Read(dlg.InvokeDialog.FileName, signalReadConfigure);
            // Only an LEDStripFile is converted to turning points; any other result leaves
            // convertResult null.
            if (result?.SignalFile is LEDStripFile file)
            {
              convertResult = file.DataConvertToTurningPoint(Audio.Encode.VoiceEncodeManager.DataConvertToTurningPoint, new RangeProgressHandler(handler, 80, 99), cancellationTokenSource.Token);
            }
          }
          finally
          {
            // Whether the work succeeds, throws or is cancelled, the dialog is filled and closed,
            // so ShowDialog below always returns.
            handler.ProgressChange(100);
            progressBarWindow?.Dispatcher?.Invoke(() => progressBarWindow?.EnforceClose(), DispatcherPriority.Send);
          }
        }, cancellationTokenSource.Token).Start();
      };
      // Blocks until the task closes the dialog or the user closes it.
      progressBarWindow.ShowDialog();
      // The import fails if the file is not an LEDStripFile, was not read correctly, has no
      // conversion data, returned a conversion error, or was cancelled.
      if (!(result?.SignalFile is LEDStripFile) || !(result.IsReadOk) || convertResult?.Item2 == null || convertResult.Item1 != SignalFileErrorCode.NO_ERROR || cancellationTokenSource.IsCancellationRequested)
      {
        // A FORMAT_ERROR from either reading or conversion shows E0016; every other failure shows
        // the generic E0000 with the file name.
        MessageFactory.MessageBoxShow((result?.SignalFileErrorCode == SignalFileErrorCode.FORMAT_ERROR) || (convertResult?.Item1 == SignalFileErrorCode.FORMAT_ERROR) ? ErrorCode.E0016 : ErrorCode.E0000, FormSingleton.MainForm, MessageBoxButton.OK, dlg.InvokeDialog.FileName);
        return false;
      }
      // Signals and FilePath change only on success, so a failed or cancelled import keeps the
      // previous data.
      Signals = convertResult.Item2;
      FilePath.Value = dlg.InvokeDialog.FileName;
      return true;
    }

    /// <summary>
    ///   AllFileNameの取得（VixenCSVファイル）
    /// </summary>
    private static string FilterName
    {
      get
      {
        // Same two-entry filter layout as the QIO import, built here for CSV files.
        var filterName = GuiFactory.GetXmlDataProviderString("AllFile") + "(";
        AllFileName(ref filterName);
        filterName += ")|";
        AllFileName(ref filterName);
        filterName += "|" + FileName(FileType.Csv);
        return filterName;
      }
    }

    /// <summary>
    ///   全てのFileNameを取得する出力文字を取得する
    /// </summary>
    /// <param name="outstrng"></param>
    private static void AllFileName(ref string outstrng)
    {
      outstrng += "*." + FileType.Csv.GetFileTypeExtension().ToLower();
    }

    /// <summary>
    ///   FileNameを取得
    /// </summary>
    /// <returns></returns>
    private static string FileName(FileType type)
    {
      // The label is the upper-cased extension plus the localized word for file, with a pattern
      // from IOUtils.CombineExtension in parentheses and again after the separator.
      return type.GetFileTypeExtension().ToUpper() + " " + GuiFactory.GetXmlDataProviderString("File") + "(" + IOUtils.CombineExtension("*", type) + ")|" + IOUtils.CombineExtension(" *", type);
    }

    /// <summary>
    ///   インポートファイルの確認クラス
    /// </summary>
    internal class ImportCsvFileVerify : IImportCsvFileVerify
    {
      /// <summary>
      ///   Window
      /// </summary>
      protected Window Window { get; }

      /// <summary>
      ///   ViewModel
      /// </summary>
      protected ViewModel ViewModel { get; }

      /// <summary>
      ///   Constructor
      /// </summary>
      /// <param name="window"></param>
      /// <param name="viewModel"></param>
      internal ImportCsvFileVerify(Window window, ViewModel viewModel)
      {
        Window = window;
        ViewModel = viewModel;
      }

      /// <summary>
      ///   実行
      /// </summary>
      /// <param name="csvSignals"></param>
      /// <returns></returns>
      public bool Execute(List<CsvSignal> csvSignals)
      {
        // An empty list is rejected with E0010 and the argument "1".
        if (csvSignals.Count == 0)
        {
          MessageFactory.MessageBoxShow(ErrorCode.E0010, Window, MessageBoxButton.OK, "1");
          return false;
        }
        // The count starts from the channels the file already has, and each row without a
        // replacement target adds one more.
        byte sync = ViewModel.TelrevanFile.FileInfo.SyncCount;
        for (int csvSignalCurrent = 0; csvSignalCurrent < csvSignals.Count; csvSignalCurrent++)
        {
          // A row that names a replacement target is compared with every later row, and the first
          // duplicate is reported with both row numbers and the shared target.
          if (!string.IsNullOrEmpty(csvSignals[csvSignalCurrent].ReplaceSignal))
          {
            for (int csvSignalNext = csvSignalCurrent + 1; csvSignalNext < csvSignals.Count; csvSignalNext++)
            {
              if (csvSignals[csvSignalCurrent].ReplaceSignal == csvSignals[csvSignalNext].ReplaceSignal)
              {
                MessageFactory.MessageBoxShow(ErrorCode.E001D, Window, MessageBoxButton.OK, csvSignals[csvSignalCurrent].Number, csvSignals[csvSignalCurrent].ReplaceSignal, csvSignals[csvSignalNext].Number);
                return false;
              }
            }
          }
          else
          {
            // For example, with SyncCount 30, the third row without a target brings the count to
            // 33, which is over 32, so E001E is shown for that row.
            sync++;
            if (32 < sync)
            {
              MessageFactory.MessageBoxShow(ErrorCode.E001E, Window, MessageBoxButton.OK, csvSignals[csvSignalCurrent].Number, "Quick-IO");
              return false;
            }
          }
        }
        // No duplicate targets were found and the channel count stayed at 32 or below.
        return true;
      }
    }
  }
}
