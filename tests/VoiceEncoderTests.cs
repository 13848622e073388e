using System;
using System.IO;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Gui.Core;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.VoiceEncoder.Core;
using Xunit;
using ChipSeries = Quaneno.VoiceEncoder.Core.ChipSeries;

namespace Quaneno.Tests
{
    /// <summary>
    /// Voice Encoder (031/032): a wave made here is added as a voice section the way the GUI's add
    /// command adds it (the section grid's project over the encoder project's sections, with the
    /// GUI's default factor, noise filter and optimizer), the noise filter and format options are
    /// set and the project is encoded as the encode command does; the encoded file beside the wave
    /// is read back.
    /// </summary>
    public class VoiceEncoderTests
    {
        private const string Waiting =
            "These stop at what is not in the tree. With the noise filter on (the GUI's default) NY4 and NY6 filter through the outside " +
            "Quick-IO.SoundDecoder.exe, which yields no samples here (NY4 then throws IndexOutOfRange, NY6 ends UNKNOWN_ERROR). NY5 and NY5 AD5 " +
            "read the NY5 quantization thresholds (047 NY5/Scale.cs: ScalerD4/ND4/D5/ND5) in NY5EncoderNoQio.EncodeSingleSample and " +
            "CNY5_AD5_5BitDND.OptimumValueD; NY5 PCT writes the NY5 step tables (Scale.ScaleTable) in FileOutputer.ExportPCT. IxbeZo: the grid's " +
            "factor levels are not among the IxbeZo encoder's levels (AUDIO256BIT_*), and its coder reads IxbeZo/Scale.cs (ScalerD4/D5). " +
            "VALRATRA reads VALRATRA/Scale.cs (Scalar_Table_6Bit) in Encoder_VALRATRA. NX1 hands every algorithm to the outside AudioLibraryX.exe " +
            "(Encoder_NX1.RunVoiceEncode), after DC removal or resampling through Quick-IO.SoundDecoder.exe; Quantization4 (Bit16_4) also has " +
            "no frame-size row in NX1 Constants.MaxFrameSize.";

        [Theory]
        [InlineData(ChipSeries.NY4)]
        [InlineData(ChipSeries.NY6)]
        public void EncodesWaveIntoEachFormat(ChipSeries series)
        {
            Encode(series, "", false);
        }

        [Theory(Skip = Waiting)]
        [InlineData(ChipSeries.NY4, "", true)]
        [InlineData(ChipSeries.NY6, "", true)]
        [InlineData(ChipSeries.NY5, "", false)]
        [InlineData(ChipSeries.NY5, "AD5", false)]
        [InlineData(ChipSeries.NY5, "PCT", false)]
        [InlineData(ChipSeries.IxbeZo, "", false)]
        [InlineData(ChipSeries.VALRATRA, "", false)]
        [InlineData(ChipSeries.NX1, "Subband_Float", false)]
        [InlineData(ChipSeries.NX1, "Subband_Float2", false)]
        [InlineData(ChipSeries.NX1, "Celp_2400_Float", false)]
        [InlineData(ChipSeries.NX1, "Quantization4", false)]
        [InlineData(ChipSeries.NX1, "ADPCM", false)]
        public void EncodesWaveIntoFormatsThatNeedWhatIsNotInTheTree(ChipSeries series, string option, bool noiseFilter)
        {
            Encode(series, option, noiseFilter);
        }

        /// <summary>
        /// The section grid: its rows are the section project's items (the grid's ItemsSource), and a
        /// row the user selects sets the section's IsSelected (the row style), which Remove reads and
        /// removes from the encoder project's sections.
        /// </summary>
        [Fact]
        public void GridRowSelectedIsRemoved()
        {
            var directory = Path.Combine(Path.GetTempPath(), "venc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                var project = new VoiceEncoderProject(ChipSeries.NY4);
                var sections = new VoiceSectionProject(Quaneno.Tools.ToolId.VoiceEncoder, Quaneno.VoiceEncoder.Factory.OptionFactory.GetChipFamily(ChipSeries.NY4), project.VoiceSection);
                project.Initialize();
                sections.AddVoiceSection(WriteWave(directory, "a.wav", 16000), VoiceEncodingFactor.NyLmExtG0_24, true, NoiseFilterEqOptimizerType.Optimizer3);
                sections.AddVoiceSection(WriteWave(directory, "b.wav", 16000), VoiceEncodingFactor.NyLmExtG0_24, true, NoiseFilterEqOptimizerType.Optimizer3);
                var row = sections.VoiceSection.Items[1];
                Assert.Equal("b.wav", row.FileName);
                Assert.Equal(16000, row.SampleRate);
                Assert.Contains(row.Factor.Value, row.Factor.List.Keys);

                row.IsSelected.Value = true;
                // Section_RemoveCommand: the selected items, by descending index.
                foreach (var item in sections.VoiceSection.Items.Where(item => item.IsSelected.Value).OrderByDescending(item => item.Index).ToList())
                {
                    sections.RemoveVoiceSection(item.Index);
                }

                Assert.Single(sections.VoiceSection.Items);
                Assert.Single(project.VoiceSection);
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        /// <summary>
        /// NY2 demo export: the Export dialog's OK binds the play list's Export OK command with the
        /// dialog as parameter; that command (without its file and progress dialogs, which are WPF)
        /// names the file from the chip's demo export option and builds the project with a voice
        /// and a mute step as a Q-Tone project, which it hands to Q-Tone (the program built beside
        /// the library, found through a portable tool folder); Q-Tone writes the bin beside it.
        /// </summary>
        [Fact]
        public void NY2DemoExportBuildsThroughQTone()
        {
            var xaml = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(SourceFile())), "031_QuanenoVoiceEncoder/src/Gui/ExportForm.xaml"));
            var ok = System.Text.RegularExpressions.Regex.Match(xaml, @"Command=""\{Binding Commands\[(\w+)\]\.Command\}"" CommandParameter=""\{Binding RelativeSource=\{RelativeSource AncestorType=Window\}\}""");
            Assert.Equal(Quaneno.VoiceEncoder.Core.MenuItemType.PlayList_Export_Ok, Enum.Parse(typeof(Quaneno.VoiceEncoder.Core.MenuItemType), ok.Groups[1].Value));

            var library = Path.GetDirectoryName(new Uri(typeof(VoiceEncoderProject).Assembly.CodeBase).LocalPath);
            var qtone = Path.Combine(library, "Q-Tone.exe");
            var tool = Path.Combine(library, Quaneno.Tools.ToolId.QTone.GetDescription());
            Assert.False(Directory.Exists(tool));
            var directory = Path.Combine(Path.GetTempPath(), "venc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            Directory.CreateDirectory(tool);
            try
            {
                File.WriteAllText(Path.Combine(tool, "version.txt"), "Version = 1.78\nExecutableName = " + qtone + "\n");
                var wavePath = WriteWave(directory, "a.wav", 8000);
                var project = new VoiceEncoderProject(ChipSeries.NY2);
                var sections = new VoiceSectionProject(Quaneno.Tools.ToolId.VoiceEncoder, Quaneno.VoiceEncoder.Factory.OptionFactory.GetChipFamily(ChipSeries.NY2), project.VoiceSection);
                project.Initialize();
                project.AddSentence();
                sections.AddVoiceSection(wavePath, VoiceEncodingFactor._4, false, NoiseFilterEqOptimizerType.Optimizer3);
                project.AddStep(0, new Quaneno.VoiceEncoder.Core.Section(sections.VoiceSection.Items[0].InternalGuiVoiceSection));
                project.AddMuteStep(0);

                // Gui_PlayList_Export_OkCommand.Execute: the save dialog's file name, the build,
                // and the bin it then checks for.
                var option = Quaneno.VoiceEncoder.Factory.OptionFactory.GetDemoExportOption(project.Info.Chip.Value);
                var prjPath = Path.Combine(directory, option.FileName + "." + option.Extension.ToLower());
                project.Build(prjPath, new System.Threading.CancellationTokenSource(), false, false);

                Assert.Equal(ExportTypes.WithBinFile, project.Info.Export.Value);
                Quaneno.VoiceEncoder.GuiFactory.VerifyHasBinFile(Path.ChangeExtension(prjPath, EnumEx.GetFileTypeExtension(FileType.Bin)), false);
            }
            finally
            {
                Directory.Delete(tool, true);
                Directory.Delete(directory, true);
            }
        }

        /// <summary>
        /// Export of the script alone (the Export dialog's choice without the bin) with a mute step
        /// of 1250 ms, on a thread whose culture writes decimals with a comma (the culture the
        /// start sets from /language= or the system): the delay must stay a decimal point, as a
        /// comma separates the steps of a sentence.
        /// </summary>
        [Theory]
        [InlineData(ChipSeries.NY4)]
        [InlineData(ChipSeries.NY5)]
        [InlineData(ChipSeries.IxbeZo)]
        [InlineData(ChipSeries.NY6)]
        [InlineData(ChipSeries.VALRATRA)]
        [InlineData(ChipSeries.NX1)]
        public void MuteDelayIsWrittenWithADecimalPoint(ChipSeries series)
        {
            var directory = Path.Combine(Path.GetTempPath(), "venc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                var project = new VoiceEncoderProject(series);
                project.Initialize();
                project.AddMuteStep(0);
                project.Sentences[0][0].MuteLength.Value = 1250;
                project.Info.Export.Value = ExportTypes.WithoutBinFile;
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                var qcPath = Path.Combine(directory, "a.qc");
                project.Build(qcPath);

                Assert.Contains(File.ReadAllLines(qcPath), line => line.EndsWith(" delay(1.250s)"));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                Directory.Delete(directory, true);
            }
        }

        /// <summary>
        /// A sentence that begins with a mute step and then plays a voice with the noise filter off:
        /// its script line must set the filter, or the chip keeps the state of the sentence before.
        /// </summary>
        [Theory]
        [InlineData(ChipSeries.NY6)]
        [InlineData(ChipSeries.VALRATRA)]
        public void SentenceStartingWithMuteSetsTheNoiseFilter(ChipSeries series)
        {
            var directory = Path.Combine(Path.GetTempPath(), "venc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                var project = new VoiceEncoderProject(series);
                var sections = new VoiceSectionProject(Quaneno.Tools.ToolId.VoiceEncoder, Quaneno.VoiceEncoder.Factory.OptionFactory.GetChipFamily(series), project.VoiceSection);
                project.Initialize();
                sections.AddVoiceSection(WriteWave(directory, "a.wav", 16000), series == ChipSeries.NY6 ? VoiceEncodingFactor.Celpz2k : VoiceEncodingFactor.AdpcmExt_0, true, NoiseFilterEqOptimizerType.Optimizer3);
                project.VoiceSection.Single().NoiseFilter.Value = false;
                project.AddMuteStep(0);
                project.AddStep(0, new Quaneno.VoiceEncoder.Core.Section(sections.VoiceSection.Items[0].InternalGuiVoiceSection));
                project.Info.Export.Value = ExportTypes.WithoutBinFile;
                var qcPath = Path.Combine(directory, "a.qc");
                project.Build(qcPath);

                Assert.Contains("NoiseFilter_Off,", File.ReadAllLines(qcPath).Single(line => line.StartsWith("SS1:")));
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        /// <summary>
        /// An IxbeZo build with the bin (Build in the play list's Download) checks first for the
        /// Q-Code compiler version it needs; none is installed here, so it asks for that update.
        /// </summary>
        [Fact]
        public void IxbeZoBuildAsksForTheCompilerItNeeds()
        {
            var directory = Path.Combine(Path.GetTempPath(), "venc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                var project = new VoiceEncoderProject(ChipSeries.IxbeZo);
                project.Initialize();
                project.AddMuteStep(0);

                var error = Assert.Throws<Exception>(() => project.Build(Path.Combine(directory, "a.qc"), null, true, false));
                Assert.Equal(Quaneno.VoiceEncoder.Core.Factory.MessageFactory.GetMaessage(Quaneno.VoiceEncoder.Core.Collection.ErrorCode.E0002,
                    Quaneno.Tools.ToolId.QCodeCompiler.GetDescription(), new ProductVersion("6", "60", "0", "00").MainVersion), error.Message);
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        private static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string file = "") => file;

        private static string WriteWave(string directory, string name, int sampleRate)
        {
            var wavePath = Path.Combine(directory, name);
            var samples = Enumerable.Range(0, 4000).Select(i => (short)(Math.Sin(i / 5.0) * 12000 + (i % 7) * 10)).ToArray();
            using (var stream = File.Create(wavePath))
            {
                Assert.True(AudioManager.Write(new WavFile(sampleRate, samples), stream));
            }
            return wavePath;
        }

        private static void Encode(ChipSeries series, string option, bool noiseFilter)
        {
            var directory = Path.Combine(Path.GetTempPath(), "venc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                var wavePath = Path.Combine(directory, "a.wav");
                var samples = Enumerable.Range(0, 4000).Select(i => (short)(Math.Sin(i / 5.0) * 12000 + (i % 7) * 10)).ToArray();
                using (var stream = File.Create(wavePath))
                {
                    Assert.True(AudioManager.Write(new WavFile(16000, samples), stream));
                }

                // As the ViewModel joins them: the encoder project and the section grid's project
                // over the same section list.
                var project = new VoiceEncoderProject(series);
                var sections = new VoiceSectionProject(Quaneno.Tools.ToolId.VoiceEncoder, Quaneno.VoiceEncoder.Factory.OptionFactory.GetChipFamily(series), project.VoiceSection);
                project.Initialize();
                // Section_AddCommand, with a factor and optimizer of the section grid's lists for the family.
                sections.AddVoiceSection(wavePath, series == ChipSeries.NY6 ? VoiceEncodingFactor.Celpz2k : series == ChipSeries.VALRATRA ? VoiceEncodingFactor.AdpcmExt_0 : VoiceEncodingFactor.NyLmExtG0_24, true, NoiseFilterEqOptimizerType.Optimizer3);
                var section = Assert.Single(project.VoiceSection);
                // The section's noise filter cell of the grid (a new section starts with it on).
                section.NoiseFilter.Value = noiseFilter;
                if (option == "AD5")
                {
                    section.AD5.Value = true;
                }
                else if (option == "PCT")
                {
                    section.PCT.Value = true;
                }
                else if (series == ChipSeries.NX1)
                {
                    section.Algorithm.Value = (VoiceEncodingAlgorithm)Enum.Parse(typeof(VoiceEncodingAlgorithm), option);
                }

                project.Encode();

                Assert.Equal(Quaneno.VoiceEncoder.Core.Factory.OptionFactory.GetOptionText(StatusType.OK), section.Status.Value);
                Assert.True(section.RomSize > 0);
                var encoded = Directory.GetFiles(directory).Where(path => path != wavePath)
                    .Select(path => AudioManager.Read(new MemoryStream(File.ReadAllBytes(path)), new AudioReadConfigure()))
                    .Where(result => result.IsReadOk)
                    .Select(result => result.AudioSource).OfType<IEncodedSource>().First();
                Assert.NotEmpty(encoded.GetData());
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }
    }

    /// <summary>
    /// Voice Encoder program (031): jobs of its commands that run without a window.
    /// </summary>
    public class VoiceEncoderAppTests
    {
        /// <summary>
        /// Menu > Language: WPF asks the language command before its command parameter is set
        /// (null); the item is disabled instead of CanExecute throwing.
        /// </summary>
        [Fact]
        public void LanguageItemWithoutParameterIsDisabled()
        {
            // As MenuItemWords.GetCommand makes it for English, Traditional and Simplified Chinese.
            var command = new Quaneno.VoiceEncoder.Command.Menu_LanguageCommand(null);
            Assert.False(command.CanExecute(null));
        }

        /// <summary>
        /// An option's shown text follows the value chosen for it.
        /// </summary>
        [Fact]
        public void OptionTextFollowsTheChosenValue()
        {
            // As the ViewModel makes its Optimizer option; the rule itself needs the window.
            var optimizer = new GuiListOption<NoiseFilterEqOptimizerType>(NoiseFilterEqOptimizerType.Optimizer3, true, Quaneno.VoiceEncoder.Core.ItemType.Optimizer, new Quaneno.VoiceEncoder.Rules.GuiRulesTable(null), true) { StopRule = true };
            optimizer.Value = NoiseFilterEqOptimizerType.Plus1;
            Assert.Equal("+1 Sharp", optimizer.Text);
        }
    }
}
