using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Telrevan;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Core.Util;
using Quaneno.Util;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// Quick-IO (029/030): a project made from a sound, its IO table (one level timeline per IO
    /// signal) edited as the menu actions do, saved, opened again and exported per IO signal.
    /// The main window's view model needs WPF, so the tests make the calls it makes
    /// (ViewModel.Open, the actions' AlgorithmUtil calls, ViewModel.Save, ExportQIOViewModel).
    /// </summary>
    public class QuickIOTests
    {
        private const int Rate = 8000;

        private static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "quickio-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// 0.25 s of a 440 Hz tone, 16-bit mono PCM, written as a wave file; an extra chunk
        /// (identifier and data) follows the samples when given.
        /// </summary>
        private static string MakeWave(string dir, string name = "voice.wav", string chunkId = null, byte[] chunk = null)
        {
            var samples = Enumerable.Range(0, Rate / 4).Select(i => (short)(10000 * Math.Sin(2 * Math.PI * 440 * i / Rate))).ToArray();
            var path = Path.Combine(dir, name);
            TestWave.Write(path, Rate, samples, chunkId, chunk);
            return path;
        }

        /// <summary>ViewModel.Open of a sound file: a new project with empty IO signals.</summary>
        private static TelrevanFile OpenSound(string path)
        {
            var result = AudioManager.Read(path, new AudioReadConfigure());
            Assert.True(result.IsReadOk);
            return new TelrevanFile((IRawAudioSource)result.AudioSource);
        }

        [Fact]
        public void EditIoTableSaveAndOpenAgain()
        {
            var dir = TempDir();
            var file = OpenSound(MakeWave(dir));
            Assert.Equal(Rate / 4, file.SampleDatas.Length);
            Assert.Single(file.Syncs);

            // Settings: four IO signals, each updated at the default 80 Hz (SettingsAction.Chnage).
            for (var i = file.Syncs.Count; i < 4; i++)
            {
                file.Syncs.Add(i, new TelrevanSync(file.SampleDatas.Length, file.Format.SamplesPerSecond));
            }
            file.FileInfo.SyncCount = 4;
            foreach (var item in file.Syncs)
            {
                item.Value.Rate = file.Format.SamplesPerSecond / 80;
            }

            // Level High on IO 2 over samples 100..999, then Invert over 500..1499 (menu actions).
            var syncs = new ObservableCollection<int> { 1 };
            var selected = new Selected { EndAddress = 999, StartAddress = 100 };
            file.CalculateLevel(syncs, selected, LevelType.LEVEL_HIGH, 100);
            file.CalculateInvert(syncs, new Selected { EndAddress = 1499, StartAddress = 500 });
            var sync = file.Syncs[1];
            Assert.Equal(100, (int)sync.DataTurningPoints.GetData(300, true));
            Assert.Equal(0, (int)sync.DataTurningPoints.GetData(700, true));
            Assert.Equal(100, (int)sync.DataTurningPoints.GetData(1200, true));
            Assert.Equal(0, (int)sync.DataTurningPoints.GetData(1800, true));
            Assert.Equal(LevelType.INVERT, sync.SignalActionData[700].Type);

            // Save writes the project under the QIO extension; Open reads it back as a project.
            var project = Path.Combine(dir, "show." + FileType.QIO.GetFileTypeExtension());
            Assert.True(AudioManager.Write(file, project));
            var reopened = AudioManager.Read(project, new AudioReadConfigure());
            Assert.True(reopened.IsReadOk, reopened.Code.ToString());
            var again = Assert.IsType<TelrevanFile>(reopened.AudioSource);
            Assert.Equal(file.SampleDatas, again.SampleDatas);
            Assert.Equal(4, again.FileInfo.SyncCount);
            Assert.Equal(100, again.Syncs[1].Rate);
            Assert.Equal(sync.DataTurningPoints.Select(n => (n.Sample, n.Level)), again.Syncs[1].DataTurningPoints.Select(n => (n.Sample, n.Level)));
            Assert.Equal(LevelType.INVERT, again.Syncs[1].SignalActionData[700].Type);
        }

        /// <summary>
        /// Export QIO (ExportQIOViewModel.Verify): one file per selected IO signal through
        /// TelrevanFile.ExportSync; Import QIO reads such a file back through ImportSync.
        /// </summary>
        [Fact]
        public void ExportIoSignalAndImportIt()
        {
            var dir = TempDir();
            var file = OpenSound(MakeWave(dir));
            file.CalculateLevel(new ObservableCollection<int> { 0 }, new Selected { EndAddress = 1199, StartAddress = 400 }, LevelType.LEVEL_CONTROL, 60);

            var path = Path.Combine(dir, "voice_IO1." + FileType.QFileAttachedFile.GetFileTypeExtension());
            using (var stream = new FileStream(path, FileMode.Create))
            {
                Assert.True(file.ExportSync(0, file.Format.SamplesPerSecond, stream));
                Assert.False(file.ExportSync(5, file.Format.SamplesPerSecond, stream));
            }

            ExportQioFileResult result;
            using (var stream = new FileStream(path, FileMode.Open))
            {
                result = file.ImportSync(stream);
            }
            Assert.True(result.IsReadOk);
            Assert.Equal(0, result.Index);
            Assert.Equal(Rate, result.AverageBytesPerSecond);
            Assert.Equal(file.Syncs[0].DataTurningPoints.Select(n => (n.Sample, n.Level)), result.Sync.DataTurningPoints.Select(n => (n.Sample, n.Level)));
            Assert.Equal(60, ((LevelControlSignalActionBlock)result.Sync.SignalActionData[800]).Level);
        }

        /// <summary>
        /// The core's reader of sound files with a "gev2" event chunk (GeneralplusFileManager):
        /// one "geio" block for IO key 2 holding a Level Control record (level 255 over samples
        /// 200..799) becomes a timeline at 100 % there and 0 % elsewhere.
        /// </summary>
        [Fact]
        public void ReadsEventChunkIntoIoTimeline()
        {
            var events = new MemoryStream();
            using (var writer = new BinaryWriter(events))
            {
                writer.Write("geio".ToCharArray()); writer.Write(2 + 4 + 34);
                writer.Write((short)2); writer.Write(1);
                writer.Write((ushort)34); writer.Write((ushort)0x0001);
                writer.Write(200); writer.Write(799); writer.Write(0); writer.Write(0);
                writer.Write((ushort)0); writer.Write((ushort)0); writer.Write((ushort)255); writer.Write((ushort)0);
                writer.Write(0); writer.Write((ushort)255);
            }
            var dir = TempDir();
            var result = GeneralplusFileManager.Read(MakeWave(dir, "voice.wav", "gev2", events.ToArray()));

            Assert.True(result.Item1);
            var sync = result.Item2.Syncs[2];
            Assert.Equal(0, (int)sync.DataTurningPoints.GetData(100, true));
            Assert.Equal(100, (int)sync.DataTurningPoints.GetData(500, true));
            Assert.Equal(0, (int)sync.DataTurningPoints.GetData(1500, true));
            Assert.Equal(LevelType.LEVEL_HIGH, sync.SignalActionData[500].Type);

            // A plain sound without the event chunk is refused.
            Assert.False(GeneralplusFileManager.Read(MakeWave(dir, "plain.wav")).Item1);
        }

        /// <summary>
        /// Ascend dialog, OK (AscendViewModel.Verify, AscendAction): AlgorithmUtil.CalculateSlope
        /// of the selection from the initial to the final level. Descend and Cue to QIO's ramps
        /// take the same call.
        /// </summary>
        [Fact]
        public void AscendRampsTheSelection()
        {
            var file = OpenSound(MakeWave(TempDir()));
            file.CalculateSlope(new ObservableCollection<int> { 0 }, new Selected { EndAddress = 1999, StartAddress = 1000 }, LevelType.ASCEND, 20, 80);

            var sync = file.Syncs[0];
            Assert.Equal(0, (int)sync.DataTurningPoints.GetData(500, true));
            Assert.Equal(20, (int)sync.DataTurningPoints.GetData(1000, true));
            Assert.InRange((int)sync.DataTurningPoints.GetData(1500, true), 45, 55);
            Assert.Equal(80, (int)sync.DataTurningPoints.GetData(1999, true));
            Assert.Equal(LevelType.ASCEND, sync.SignalActionData[1500].Type);
        }

        /// <summary>Offset dialog, OK (OffsetAction): CalculateOffsetLevel raises the selection's levels.</summary>
        [Fact]
        public void OffsetRaisesTheSelection()
        {
            var file = OpenSound(MakeWave(TempDir()));
            var syncs = new ObservableCollection<int> { 0 };
            file.CalculateLevel(syncs, new Selected { EndAddress = 1999, StartAddress = 0 }, LevelType.LEVEL_CONTROL, 40);
            file.CalculateOffsetLevel(syncs, new Selected { EndAddress = 999, StartAddress = 500 }, 20);

            var sync = file.Syncs[0];
            Assert.Equal(60, (int)sync.DataTurningPoints.GetData(700, true));
            Assert.Equal(40, (int)sync.DataTurningPoints.GetData(1500, true));
        }

        /// <summary>
        /// Shift dialog, OK (ShiftAction): CalculateShifterLeft moves the selection's curve by the
        /// length, a positive length to later samples.
        /// </summary>
        [Fact]
        public void ShiftMovesTheCurve()
        {
            var file = OpenSound(MakeWave(TempDir()));
            var syncs = new ObservableCollection<int> { 0 };
            file.CalculateLevel(syncs, new Selected { EndAddress = 1499, StartAddress = 1000 }, LevelType.LEVEL_HIGH, 100);
            file.CalculateShifterLeft(syncs, new Selected { EndAddress = 1999, StartAddress = 0 }, 200);

            var sync = file.Syncs[0];
            Assert.Equal(0, (int)sync.DataTurningPoints.GetData(1100, true));
            Assert.Equal(100, (int)sync.DataTurningPoints.GetData(1600, true));
        }

        /// <summary>
        /// Q-Color take-turn dialog, OK (ColorTakeTurnViewModel.Verify, QColorTakeTurnAction):
        /// each colour's level curve goes to its IO signal through AlgorithmUtil.CalculateTakeTurn,
        /// ramping between the colour points. The on-route and power-gauge dialogs end in the
        /// same call.
        /// </summary>
        [Fact]
        public void TakeTurnRampsTheColourCurve()
        {
            var file = OpenSound(MakeWave(TempDir()));
            var curve = new ObservableCollection<TelrevanNode> { new TelrevanNode(1000, 0), new TelrevanNode(1999, 100) };
            file.CalculateTakeTurn(0, new Selected { EndAddress = 1999, StartAddress = 1000 }, curve);

            var sync = file.Syncs[0];
            Assert.Equal(0, (int)sync.DataTurningPoints.GetData(500, true));
            Assert.InRange((int)sync.DataTurningPoints.GetData(1500, true), 45, 55);
            Assert.Equal(100, (int)sync.DataTurningPoints.GetData(1999, true));
        }
            /// <summary>
        /// The bindings of a window's XAML (its DataContext is the main view model): each path
        /// resolves to a member of the main view model, and each bound attribute of the given
        /// panel's element is a dependency property the panel registers.
        /// </summary>
        private static void PanelBindsTheViewModel(string window, string panel, params string[] properties)
        {
            var gui = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(Source())), "029_QuanenoQuickIO/src/Gui/");
            var xaml = File.ReadAllText(gui + window + ".xaml");
            Assert.All(QCodeEditorWindowTests.BindingPaths(xaml), p => Assert.True(QCodeEditorWindowTests.Resolves(typeof(Quaneno.Quick_IO.Gui.ViewModel), p), p));
            var element = Regex.Match(xaml, "<local:" + panel + @"\b.*?/>", RegexOptions.Singleline).Value;
            var code = File.ReadAllText(gui + panel + (File.Exists(gui + panel + ".cs") ? ".cs" : ".xaml.cs"));
            var bound = Regex.Matches(element, @"(\w+)=""\{Binding ([^,}]*)").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
            Assert.Equal(properties.OrderBy(p => p), bound.Keys.OrderBy(p => p));
            foreach (var pair in bound)
            {
                Assert.True(code.Contains("Register(\"" + pair.Key + "\"") || code.Contains("Register(nameof(" + pair.Key + ")"), pair.Key);
                Assert.True(QCodeEditorWindowTests.Resolves(typeof(Quaneno.Quick_IO.Gui.ViewModel), pair.Value), pair.Value);
            }
        }

        private static string Source([System.Runtime.CompilerServices.CallerFilePath] string file = "") => file;

        /// <summary>
        /// View > Frequency Analysis (FrequencyAnalysisCommand): the window places the spectrum panel
        /// on the view model's spectrum of the open sound, its Scan and LinearView, the selection and
        /// the sound's sample rate. The spectrum the panel shows (GenerateDisplaySpectrum: the
        /// selection's range while scanning, else the frame at its start) is computed by the outside
        /// Quick-IO.SoundDecoder.exe (Algorithm.FFTSpectrum), which is not in the tree: it stops there.
        /// </summary>
        [Fact]
        public void FrequencyAnalysisPanelShowsTheSpectrumOfTheSelection()
        {
            PanelBindsTheViewModel("FrequencyAnalysisWindow", "FrequencyAnalysisPanel", "FrequencyAnalysis", "Scan", "LinearView", "Selected", "SampleRate");

            var spectrum = new Spectrum(OpenSound(MakeWave(TempDir())));
            Assert.Equal(512, new Spectrum(null)[100].Length);
            var stop = Record.Exception(() => spectrum.GetRange(100, 900));
            Assert.IsType<System.ComponentModel.Win32Exception>(stop);
        }

        /// <summary>
        /// Signal > Non-Linear (NonLinearCommand): the window places the curve editor on the
        /// NonLinearViewModel's nodes and type, the selection and the sample rate; OK
        /// (NonLinearVerifyCommand, NonLinearAction) applies the edited nodes of the selection to
        /// the selected IO signals through AlgorithmUtil.CalculateNonLinear, a straight ramp from
        /// node to node.
        /// </summary>
        [Fact]
        public void NonLinearPanelCurveIsAppliedByOk()
        {
            PanelBindsTheViewModel("NonLinearWindow", "NonLinearPanel", "CoordinateCollection", "NonLinearType", "Selected", "SampleRate");

            var file = OpenSound(MakeWave(TempDir()));
            var curve = new ObservableCollection<TelrevanNode> { new TelrevanNode(1000, 0), new TelrevanNode(1500, 100), new TelrevanNode(1999, 20) };
            file.CalculateNonLinear(new ObservableCollection<int> { 0 }, new Selected { EndAddress = 1999, StartAddress = 1000 }, curve);

            var sync = file.Syncs[0];
            Assert.Equal(0, (int)sync.DataTurningPoints.GetData(500, true));
            Assert.InRange((int)sync.DataTurningPoints.GetData(1250, true), 49, 51);
            Assert.Equal(100, (int)sync.DataTurningPoints.GetData(1500, true));
            Assert.InRange((int)sync.DataTurningPoints.GetData(1750, true), 59, 61);
            Assert.Equal(20, (int)sync.DataTurningPoints.GetData(1999, true));
        }

        /// <summary>0.25 s of 16-bit mono PCM: silence, then a loud 440 Hz tone from sample 165.</summary>
        private static string QuietThenLoudWave()
        {
            var samples = Enumerable.Range(0, Rate / 4).Select(i => i < 165 ? (short)0 : (short)(30000 * Math.Sin(2 * Math.PI * 440 * i / Rate))).ToArray();
            var path = Path.Combine(TempDir(), "voice.wav");
            TestWave.Write(path, Rate, samples);
            return path;
        }

        /// <summary>
        /// Power dialog, Capture (PowerViewModel.Capture): AlgorithmUtil.CalculatePower on a
        /// selection of 330 samples (ten envelope blocks), silence and then a loud tone: the light
        /// goes on with the tone.
        /// </summary>
        [Fact]
        public void PowerCaptureOfAShortSelection()
        {
            var file = OpenSound(QuietThenLoudWave());
            var sync = new List<TelrevanNode> { new TelrevanNode(0, 0), new TelrevanNode(file.SampleDatas.Length - 1, 0) };
            AlgorithmUtil.CalculatePower(file.SampleDatas, sync, Rate, 50, 0, 100, new Selected { EndAddress = 329, StartAddress = 0 });

            Assert.Equal(0, (int)sync.GetData(20, true));
            Assert.Equal(100, (int)sync.GetData(300, true));
            Assert.Equal(0, (int)sync.GetData(1500, true));
        }

        /// <summary>
        /// Shift dialog, OK (ShiftAction) while the IO selection still names a channel that the
        /// project does not have: the project's own channels are shifted.
        /// </summary>
        [Fact]
        public void ShiftSkipsAChannelThatIsNotThere()
        {
            var file = OpenSound(MakeWave(TempDir()));
            file.CalculateLevel(new ObservableCollection<int> { 0 }, new Selected { EndAddress = 1499, StartAddress = 1000 }, LevelType.LEVEL_HIGH, 100);
            file.CalculateShifterLeft(new ObservableCollection<int> { 0, 3 }, new Selected { EndAddress = 1999, StartAddress = 0 }, 200);

            Assert.Equal(0, (int)file.Syncs[0].DataTurningPoints.GetData(1100, true));
            Assert.Equal(100, (int)file.Syncs[0].DataTurningPoints.GetData(1600, true));
        }

        /// <summary>
        /// A header with encrypted chunks, as the other Quaneno writers make it, so that the reader
        /// decrypts what the writer encrypted.
        /// </summary>
        private static QuanenoRiffFileInfo SignalHeader(FileType fileType)
        {
            return new QuanenoRiffFileInfo(new QuanenoRiffFileInfo.QuanenoRiffFileType(fileType), true);
        }

        /// <summary>
        /// A pix and a pdx file saved through SignalFileManager.Write open again with their mode and
        /// sample period.
        /// </summary>
        [Fact]
        public void SavedPixAndPdxFilesOpenAgain()
        {
            var dir = TempDir();
            var pix = new Quaneno.Signal.PixFile(SignalHeader(FileType.PIX)) { Datas = new byte[] { 1, 2, 3 } };
            pix.Info.Mode = true;
            pix.Info.SamplePeriod = 0.25;
            Assert.True(Quaneno.Signal.SignalFileManager.Write(Path.Combine(dir, "a.pix"), pix));
            var pdx = new Quaneno.Signal.PdxFile(SignalHeader(FileType.PDX)) { Datas = new byte[] { 4, 5 } };
            pdx.Info.Mode = true;
            pdx.Info.SamplePeriod = 0.5;
            pdx.Info.ChannelCount = 3;
            Assert.True(Quaneno.Signal.SignalFileManager.Write(Path.Combine(dir, "a.pdx"), pdx));

            var pixResult = Quaneno.Signal.SignalFileManager.Read(Path.Combine(dir, "a.pix"));
            Assert.True(pixResult.IsReadOk);
            var pixInfo = ((Quaneno.Signal.PixFile)pixResult.SignalFile).Info;
            Assert.True(pixInfo.Mode);
            Assert.Equal(0.25, pixInfo.SamplePeriod);
            var pdxResult = Quaneno.Signal.SignalFileManager.Read(Path.Combine(dir, "a.pdx"));
            Assert.True(pdxResult.IsReadOk);
            var pdxInfo = ((Quaneno.Signal.PdxFile)pdxResult.SignalFile).Info;
            Assert.True(pdxInfo.Mode);
            Assert.Equal(0.5, pdxInfo.SamplePeriod);
            Assert.Equal(3u, pdxInfo.ChannelCount);
        }

        /// <summary>
        /// A vdx file saved on a machine with a decimal comma and opened on one with a decimal point
        /// keeps its frame rate and time base.
        /// </summary>
        [Fact]
        public void VdxSavedUnderACommaLocaleOpensUnderADotLocale()
        {
            var path = Path.Combine(TempDir(), "a.vdx");
            var vdx = new Quaneno.Signal.VdxFile(SignalHeader(FileType.VDX)) { Datas = new byte[] { 1, 2, 3 } };
            vdx.Info.FrameRate = 29.97;
            vdx.Info.TimeBase = 0.5;
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                Assert.True(Quaneno.Signal.SignalFileManager.Write(path, vdx));
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                var result = Quaneno.Signal.SignalFileManager.Read(path);

                Assert.True(result.IsReadOk);
                var info = ((Quaneno.Signal.VdxFile)result.SignalFile).Info;
                Assert.Equal(29.97, info.FrameRate);
                Assert.Equal(0.5, info.TimeBase);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
