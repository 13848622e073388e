using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.Util;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Globalization;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Quick_IO.Factory;
using Quaneno.Undo;
using Quaneno.Windows;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// The main window's view model: the open project (a TelrevanFile with one sync per IO
    /// signal), the selection, the undo list, the menu commands and the view models of the
    /// dialogs.
    /// </summary>
    public class ViewModel : NotifyData, IDisposable
    {
        private const string KEYNAME_QuickIO = @"Software\Quaneno\Quick-IO";

        private bool _isDisposed;
        private bool _allowDrop = true;
        private bool _displayCue = true;
        private TelrevanFile _telrevanFile;
        private CultureInfo _cultureInfo;
        private CulturesHelper _culturesHelper;

        /// <summary>
        /// The open project, or null when none is open.
        /// </summary>
        public TelrevanFile TelrevanFile
        {
            get => _telrevanFile;
            set
            {
                if (_telrevanFile != value)
                {
                    _telrevanFile = value;
                    OnPropertyChanged(nameof(TelrevanFile));
                }
            }
        }

        /// <summary>
        /// True when the project was read from or saved to a project file; a project made from a
        /// sound file has no project path yet.
        /// </summary>
        public bool IsTelrevanFile { get; set; }

        /// <summary>
        /// Set once the main window is closing, so the closing command asks only once.
        /// </summary>
        public bool IsColse { get; set; }

        public Selected Selected { get; } = new Selected();

        /// <summary>
        /// Indexes of the IO signals the edits apply to.
        /// </summary>
        public BaseOption<ObservableCollection<int>> SelectSyncIndexs { get; } = new BaseOption<ObservableCollection<int>>(new ObservableCollection<int> { 0 }, true);

        /// <summary>
        /// Which of the 32 IO signals are shown; those past the project's signal count are off.
        /// </summary>
        public BaseOption<ObservableCollection<bool>> SyncsEnabled { get; } = new BaseOption<ObservableCollection<bool>>(new ObservableCollection<bool>(new bool[32]), true);

        /// <summary>
        /// True while the project has edits that are not saved.
        /// </summary>
        public BaseOption<bool> Editing { get; } = new BaseOption<bool>(false, true);

        public BaseOption<bool> Focusable { get; } = new BaseOption<bool>(true, true);

        /// <summary>
        /// Play position in milliseconds; enabled while a simulation plays.
        /// </summary>
        public BaseOption<long> PlayTime { get; } = new BaseOption<long>(0, false);

        public int PlayTimeStartAddress { get; set; }

        public ObservableCollection<Property> Propertys { get; } = new ObservableCollection<Property>();

        public UndoManager UndoManager { get; } = new UndoManager(Settings.MAX_UNDO_COUNT);

        public MediaPlayer Player { get; private set; }

        public ContextMenuItemDictionary Commands { get; private set; }

        public HistoryFile HistoryFile { get; private set; }

        public bool AllowDrop
        {
            get => _allowDrop;
            set
            {
                _allowDrop = value;
                OnPropertyChanged(nameof(AllowDrop));
            }
        }

        public bool DisplayCue
        {
            get => _displayCue;
            set
            {
                _displayCue = value;
                OnPropertyChanged(nameof(DisplayCue));
            }
        }

        #region Dialog view models
        public SettingsViewModel SettingsViewModel { get; }
        public AnimatorViewModel AnimatorViewModel { get; }
        public ColorPowerGaugeViewModel ColorPowerGaugeViewModel { get; }
        public ColorOnRouteViewModel ColorOnRouteViewModel { get; }
        public ColorTakeTurnViewModel ColorTakeTurnViewModel { get; }
        public FlashingViewModel FlashingViewModel { get; }
        public PowerViewModel PowerViewModel { get; }
        public NonLinearViewModel NonLinearViewModel { get; }
        public MarkEditViewModel MarkEditViewModel { get; }
        public LevelViewModel LevelViewModel { get; }
        public LevelControlViewModel LevelControlViewModel { get; }
        public AscendViewModel AscendViewModel { get; }
        public DescendViewModel DescendViewModel { get; }
        public ConvertCueToQioViewModel ConvertCueToQioViewModel { get; }
        public PowerMeterViewModel PowerMeterViewModel { get; }
        public ExportQIOViewModel ExportQIOViewModel { get; }
        public ExportVioViewModel ExportVioViewModel { get; }
        public InsertSilenceViewModel InsertSilenceViewModel { get; }
        public SimulationViewModel SimulationViewModel { get; }
        public ShiftViewModel ShiftViewModel { get; }
        public OffsetViewModel OffsetViewModel { get; }
        public ImportQIOViewModel ImportQIOViewModel { get; }
        public ImportVixenCSVViewModel ImportVixenCSVViewModel { get; }
        public ImportLogicAnalyzerCsvViewModel ImportLogicAnalyzerCSVViewModel { get; }
        public BatchConvertViewModel BatchConvertViewModel { get; }
        public ReorderQioViewModel ReorderQioViewModel { get; }
        public ResampleViewModel ResampleViewModel { get; }
        public FrequencyAnalysisViewModel FrequencyAnalysisViewModel { get; }
        public FlashingLightsAnalyzerViewModel FlashingLightsAnalyzerViewModel { get; }
        #endregion

        public ViewModel()
        {
            try
            {
                Player = new MediaPlayer();
            }
            catch
            {
                // Without a media device the project can still be edited; play commands check
                // for a player.
                Player = null;
            }

            SettingsViewModel = new SettingsViewModel(this);
            AnimatorViewModel = new AnimatorViewModel(this);
            ColorPowerGaugeViewModel = new ColorPowerGaugeViewModel(this);
            ColorOnRouteViewModel = new ColorOnRouteViewModel(this);
            ColorTakeTurnViewModel = new ColorTakeTurnViewModel(this);
            FlashingViewModel = new FlashingViewModel(this);
            PowerViewModel = new PowerViewModel(this);
            NonLinearViewModel = new NonLinearViewModel(this);
            MarkEditViewModel = new MarkEditViewModel(this);
            LevelViewModel = new LevelViewModel(this);
            LevelControlViewModel = new LevelControlViewModel(this);
            AscendViewModel = new AscendViewModel(this);
            DescendViewModel = new DescendViewModel(this);
            ConvertCueToQioViewModel = new ConvertCueToQioViewModel(this);
            PowerMeterViewModel = new PowerMeterViewModel(this);
            ExportQIOViewModel = new ExportQIOViewModel(this);
            ExportVioViewModel = new ExportVioViewModel(this);
            InsertSilenceViewModel = new InsertSilenceViewModel(this);
            SimulationViewModel = new SimulationViewModel(this);
            ShiftViewModel = new ShiftViewModel(this);
            OffsetViewModel = new OffsetViewModel(this);
            ImportQIOViewModel = new ImportQIOViewModel(this);
            ImportVixenCSVViewModel = new ImportVixenCSVViewModel(this);
            ImportLogicAnalyzerCSVViewModel = new ImportLogicAnalyzerCsvViewModel(this);
            BatchConvertViewModel = new BatchConvertViewModel(this);
            ReorderQioViewModel = new ReorderQioViewModel(this);
            ResampleViewModel = new ResampleViewModel(this);
            FrequencyAnalysisViewModel = new FrequencyAnalysisViewModel(this);
            FlashingLightsAnalyzerViewModel = new FlashingLightsAnalyzerViewModel(this);

            Commands = new ContextMenuItemDictionary(this);
            HistoryFile = new HistoryFile(this);
            // Set last, since the setter refreshes the commands' texts and the language document.
            CultureInfo = Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// The interface language: the thread cultures, the menu texts and the language document
        /// of the windows follow it, and it is saved for the next start.
        /// </summary>
        public CultureInfo CultureInfo
        {
            get => _cultureInfo;
            set
            {
                if (_cultureInfo == null || _cultureInfo.LCID != value.LCID)
                {
                    _cultureInfo = value;
                    Thread.CurrentThread.CurrentCulture = value;
                    Thread.CurrentThread.CurrentUICulture = value;
                    Registry.SetValue(RegistryLocation.HKCU, KEYNAME_QuickIO, "Language", value.Name);
                    Commands.LanguageChange();
                    if (Application.Current?.Resources["XmlLanguageDataProvider"] is XmlDataProvider provider)
                    {
                        if (_culturesHelper == null)
                        {
                            _culturesHelper = new CulturesHelper(GuiFactory.GetResourcesString("Quaneno.Quick_IO.Ui."), provider);
                        }
                        else
                        {
                            _culturesHelper.ChangeCulture(value);
                        }
                    }
                }
                OnPropertyChanged(nameof(CultureInfo));
            }
        }

        /// <summary>
        /// Opens a project file, or a sound file as a new project with empty IO signals. Key is
        /// false on failure, and Value the message to show.
        /// </summary>
        public KeyValuePair<bool, ErrorCode> Open(string filePath)
        {
            try
            {
                var source = ReadSource(filePath);
                if (source == null)
                {
                    return new KeyValuePair<bool, ErrorCode>(false, ErrorCode.E0005);
                }

                Player?.Stop();
                var isTelrevanFile = source is TelrevanFile;
                var telrevanFile = source as TelrevanFile ?? new TelrevanFile(source);
                telrevanFile.FormatArrange();
                if (!isTelrevanFile)
                {
                    // A new project takes the cues of its sound as marks.
                    telrevanFile.Marks = new ObservableCollection<Mark>(GuiFactory.ConvertCueToMark(telrevanFile).Item1);
                }

                Load(telrevanFile, isTelrevanFile);
                if (isTelrevanFile)
                {
                    HistoryFile.AddHistoryFile(filePath);
                }
                return new KeyValuePair<bool, ErrorCode>(true, ErrorCode.I0000);
            }
            catch (OutOfMemoryException)
            {
                return new KeyValuePair<bool, ErrorCode>(false, ErrorCode.E0013);
            }
            catch
            {
                return new KeyValuePair<bool, ErrorCode>(false, ErrorCode.E0005);
            }
        }

        /// <summary>
        /// Makes the file the open project: the selection and undo list start empty, every signal
        /// of the file is shown and the first one selected.
        /// </summary>
        internal void Load(TelrevanFile telrevanFile, bool isTelrevanFile)
        {
            TelrevanFile = telrevanFile;
            IsTelrevanFile = isTelrevanFile;
            UndoManager.Clear();
            Selected.Clear();
            Selected.MaxSampleCount.Value = telrevanFile.SampleDatas.Length;
            SyncsEnabled.Value = new ObservableCollection<bool>(Enumerable.Range(0, 32).Select(index => index < telrevanFile.FileInfo.SyncCount));
            SelectSyncIndexs.Value = new ObservableCollection<int> { 0 };
            SettingsViewModel.Iinitialization(false);
            ExportQIOViewModel.Syncs.Clear();
            ExportVioViewModel.Syncs.Clear();
            Editing.Value = false;
            TelrevanFile.ChangedSyncs();
        }

        /// <summary>
        /// Writes the project to the path; false when it could not be written.
        /// </summary>
        public bool Save(string filePath)
        {
            if (TelrevanFile == null)
            {
                return false;
            }

            try
            {
                if (!AudioManager.Write(TelrevanFile, filePath))
                {
                    return false;
                }
                Editing.Value = false;
                HistoryFile.AddHistoryFile(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes a copy of the project to the path; the open project keeps its own path.
        /// </summary>
        public bool CopyTo(string filePath)
        {
            if (TelrevanFile == null)
            {
                return false;
            }

            try
            {
                return AudioManager.Write(TelrevanFile.Clone(), filePath);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces the sound of the project with that of the file; the IO signals are rescaled to
        /// its length. The change can be undone.
        /// </summary>
        public KeyValuePair<bool, ErrorCode> ChangeVoice(string filePath)
        {
            try
            {
                var source = ReadSource(filePath);
                if (source == null)
                {
                    return new KeyValuePair<bool, ErrorCode>(false, ErrorCode.E0005);
                }

                Player?.Stop();
                var action = new ImportVoiceAction(this, source);
                if (!action.Execute())
                {
                    return new KeyValuePair<bool, ErrorCode>(false, ErrorCode.E0005);
                }
                UndoManager.Push(action);
                return new KeyValuePair<bool, ErrorCode>(true, ErrorCode.I0000);
            }
            catch (OutOfMemoryException)
            {
                return new KeyValuePair<bool, ErrorCode>(false, ErrorCode.E0013);
            }
            catch
            {
                return new KeyValuePair<bool, ErrorCode>(false, ErrorCode.E0005);
            }
        }

        /// <summary>
        /// Resamples the sound to the rate, on the caller's (worker) thread; the change is pushed
        /// to the undo list on the window's thread.
        /// </summary>
        internal KeyValuePair<bool, ErrorCode> ResampleVoice(Window window, IProgressHandler handler, CancellationTokenSource cancellationTokenSource, int sampleRate)
        {
            var configure = new AlgorithmConfigure(cancellationTokenSource.Token);
            var sampleDatas = TelrevanFile.SampleDatas.ReSampleRate(TelrevanFile.Format.SamplesPerSecond, sampleRate, configure);
            if (cancellationTokenSource.IsCancellationRequested || sampleDatas == null || sampleDatas.Length == 0)
            {
                return new KeyValuePair<bool, ErrorCode>(false, ErrorCode.E0013);
            }

            var action = new ResampleVoiceAction(this, sampleDatas, sampleRate, window);
            if (!action.Execute(cancellationTokenSource.Token, handler))
            {
                return new KeyValuePair<bool, ErrorCode>(false, ErrorCode.E0013);
            }
            (window?.Dispatcher ?? System.Windows.Threading.Dispatcher.CurrentDispatcher).Invoke(() => UndoManager.Push(action));
            return new KeyValuePair<bool, ErrorCode>(true, ErrorCode.I0000);
        }

        /// <summary>
        /// Removes the selected samples, inclusive at both ends, from the sound, every IO signal,
        /// the marks and the cue points; what follows moves forward.
        /// </summary>
        internal void DeleteSelection()
        {
            var start = Selected.StartAddress;
            var count = Selected.Length + 1;
            var end = start + count - 1;

            var telrevanFile = TelrevanFile.Clone();
            var datas = TelrevanFile.SampleDatas.ToList();
            datas.RemoveRange(start, count);
            telrevanFile.SampleDatas = datas.ToArray();
            telrevanFile.Format = new AudioSourceFormat(telrevanFile.Format, telrevanFile.Format.SampleCount - count);

            foreach (var sync in telrevanFile.Syncs)
            {
                var level = sync.Value.DataTurningPoints.GetData(end + 1, true);
                var nodes = sync.Value.DataTurningPoints.Where(node => node.Sample < start).Select(node => node.Clone()).ToList();
                if (end + 1 < TelrevanFile.SampleDatas.Length)
                {
                    nodes.Add(new TelrevanNode(start, level));
                }
                nodes.AddRange(sync.Value.DataTurningPoints.Where(node => node.Sample > end + 1).Select(node => new TelrevanNode(node.Sample - count, node.Level)));
                if (nodes.Count == 0 || nodes[0].Sample != 0)
                {
                    nodes.Insert(0, new TelrevanNode(0, level));
                }
                if (nodes[nodes.Count - 1].Sample != telrevanFile.SampleDatas.Length - 1)
                {
                    nodes.Add(new TelrevanNode(telrevanFile.SampleDatas.Length - 1, nodes[nodes.Count - 1].Level));
                }
                sync.Value.DataTurningPoints = nodes;
                sync.Value.SignalActionData.RemoveRange(start, Math.Min(count, sync.Value.SignalActionData.Count - start));
            }

            var marks = telrevanFile.Marks.Where(mark => mark.Position < start || mark.Position > end).Select(mark => mark.Position > end ? new Mark((uint)(mark.Position - count), mark.Number) : mark.Clone()).ToList();
            telrevanFile.Marks.Clear();
            foreach (var mark in marks)
            {
                telrevanFile.Marks.Add(mark);
            }
            telrevanFile.CuePoints = (telrevanFile.CuePoints ?? new Audio.Wave.WaveCue.WaveCuePoint[0])
                .Where(cuePoint => cuePoint.Position < start || cuePoint.Position > end)
                .Select(cuePoint => cuePoint.Position > end ? MoveCuePoint(cuePoint, -count) : cuePoint.Clone()).ToArray();

            TelrevanFile = telrevanFile;
            Selected.Clear();
            Selected.MaxSampleCount.Value = telrevanFile.SampleDatas.Length;
            Editing.Value = true;
            TelrevanFile.ChangedSyncs();
        }

        /// <summary>
        /// Inserts silence of the given number of samples at the selection start; the IO signals
        /// hold the level they had there, and what follows moves back.
        /// </summary>
        internal void InsertSilence(int length)
        {
            var start = Selected.StartAddress;

            var telrevanFile = TelrevanFile.Clone();
            var datas = TelrevanFile.SampleDatas.ToList();
            datas.InsertRange(start, new short[length]);
            telrevanFile.SampleDatas = datas.ToArray();
            telrevanFile.Format = new AudioSourceFormat(telrevanFile.Format, telrevanFile.Format.SampleCount + length);

            foreach (var sync in telrevanFile.Syncs)
            {
                var level = sync.Value.DataTurningPoints.GetData(start, true);
                var nodes = sync.Value.DataTurningPoints.Where(node => node.Sample < start).Select(node => node.Clone()).ToList();
                nodes.Add(new TelrevanNode(start, level));
                nodes.Add(new TelrevanNode(start + length, level));
                nodes.AddRange(sync.Value.DataTurningPoints.Where(node => node.Sample > start).Select(node => new TelrevanNode(node.Sample + length, node.Level)));
                AlgorithmUtil.ArrangeNodes(nodes);
                sync.Value.DataTurningPoints = nodes;
                var block = start < sync.Value.SignalActionData.Count ? sync.Value.SignalActionData[start] : new NormalSignalActionBlock(LevelType.LEVEL_LOW, start, start + length - 1);
                sync.Value.SignalActionData.InsertRange(Math.Min(start, sync.Value.SignalActionData.Count), Enumerable.Repeat(block, length));
            }

            var marks = telrevanFile.Marks.Select(mark => mark.Position >= start ? new Mark((uint)(mark.Position + length), mark.Number) : mark.Clone()).ToList();
            telrevanFile.Marks.Clear();
            foreach (var mark in marks)
            {
                telrevanFile.Marks.Add(mark);
            }
            telrevanFile.CuePoints = (telrevanFile.CuePoints ?? new Audio.Wave.WaveCue.WaveCuePoint[0])
                .Select(cuePoint => cuePoint.Position >= start ? MoveCuePoint(cuePoint, length) : cuePoint.Clone()).ToArray();

            TelrevanFile = telrevanFile;
            Selected.MaxSampleCount.Value = telrevanFile.SampleDatas.Length;
            Editing.Value = true;
            TelrevanFile.ChangedSyncs();
        }

        /// <summary>
        /// The sound of the file, or null when it cannot be read or holds no samples.
        /// </summary>
        private static IRawAudioSource ReadSource(string filePath)
        {
            var result = AudioManager.Read(filePath, new AudioReadConfigure());
            if (!result.IsReadOk || !(result.AudioSource is IRawAudioSource source) || source.SampleDatas == null || source.SampleDatas.Length == 0)
            {
                return null;
            }
            return source;
        }

        /// <summary>
        /// A copy of the cue point moved by the number of samples.
        /// </summary>
        private static Audio.Wave.WaveCue.WaveCuePoint MoveCuePoint(Audio.Wave.WaveCue.WaveCuePoint cuePoint, int offset)
        {
            var moved = cuePoint.Clone();
            moved.Position += offset;
            moved.SampleOffset += offset;
            return moved;
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }
            Player?.Stop();
            Player = null;
            _isDisposed = true;
            GC.SuppressFinalize(this);
        }
    }
}
