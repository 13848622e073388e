using System;
using System.IO;
using System.Threading;
using System.Windows;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Quaneno.QSpeech.Command;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Project;
using Quaneno.Tools.Nyasm;
using Quaneno.Util;
using ChipSeries = Quaneno.QSpeech.Core.ChipSeries;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    ///     シングルトンクラス: the window the program starts with, and the build of a project
    ///     without a window.
    /// </summary>
    public static class FormSingleton
    {
        /// <summary>
        /// アクティブフォーム
        /// </summary>
        public static Window MainForm { get; set; }

        /// <summary>
        /// The project file when its series is edited in this program; otherwise an empty path, so
        /// the start opens the series choice instead (the series of the older tools, NY3AA, NY3BA,
        /// NY3CA and NY3DA, open their own programs from there). Files whose series the core cannot
        /// tell (older formats, unreadable files) give the empty path as well.
        /// </summary>
        public static string AnalysisProjectSeries(string filePath)
        {
            var chipSeries = QSpeechProjectManager.AnalysisProjectSeries(filePath);
            return chipSeries != null && ChipSeriesWords.GetVisualStudioEnable(chipSeries.Value) ? filePath : string.Empty;
        }

        /// <summary>
        /// 起動フォームを初期化する: the editor window of the project's series, which opens the
        /// project once it has been drawn, or the series choice when there is no project.
        /// </summary>
        public static void Initialize(string filePath)
        {
            // The shared brushes are frozen, so the editor windows on other threads
            // (DefaultFormOkCommand) can use them.
            Settings.TitleFontBrush.Freeze();
            Settings.ElementFontBrush.Freeze();
            Settings.WhiteBrush.Freeze();
            Settings.TargetBrush.Freeze();
            Settings.BorderBrushBrush.Freeze();
            Settings.TabItemBackgroundBrush.Freeze();
            Settings.ErrorBrush.Freeze();
            Settings.CellMasterBackground.Freeze();
            Settings.CellSlaveBackground.Freeze();
            Settings.CellBackgroundBrush.Freeze();

            ChipSeries? chipSeries = null;
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                chipSeries = QSpeechProjectManager.AnalysisProjectSeries(filePath);

            var window = chipSeries != null ? ChipSeriesWords.GetWindow(chipSeries.Value) : null;
            if (window == null)
            {
                MainForm = new DefaultForm();
                return;
            }

            var viewModel = new ViewModel(chipSeries.Value);
            window.DataContext = viewModel;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.Closed += (sender, e) =>
            {
                // Closing the window ends its dispatcher, and with it the message loop; the view
                // model is disposed after that.
                window.Dispatcher.InvokeShutdown();
                viewModel.Dispose();
            };
            //フォーム表示後にファイルを開く。
            window.ContentRendered += (sender, e) => new OpenProjectCommand(filePath, viewModel).Execute(window);
            MainForm = window;
        }

        /// <summary>
        /// Builds the project without a window (/hide): the core reads it and writes the code and
        /// bin files beside it, printing its progress; with generateHtml the HTML report of the bin
        /// file follows. A failure throws with the core's message.
        /// </summary>
        public static void Build(string filePath, bool generateHtml)
        {
            var project = QSpeechProjectManager.Read(filePath);
            project.ProgressChanged += (sender, e) => Console.WriteLine(new NyasmConsoleProgress(e.ProgressPercentage).GetConsoleText());
            project.Build(filePath, new QSpeechProjectBuildConfig(), CancellationToken.None);

            var binFilePath = Path.ChangeExtension(filePath, FileType.BinFile.GetFileTypeExtension());
            if (generateHtml && File.Exists(binFilePath))
            {
                HtmlManager.GenerateHtml(binFilePath, Path.ChangeExtension(filePath, "htm"), null);
            }
        }
    }
}
