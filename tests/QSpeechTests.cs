using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;
using FileType = Quaneno.Core.FileType;
using VoiceEncodingFactor = Quaneno.Core.VoiceEncodingFactor;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Project;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// Q-Speech core (080): an NY3AD project made as the window's New command makes it, saved and
    /// opened as the start (097) opens it, a wave added as Add Voice Files adds it, and built as the
    /// start's /hide mode builds it.
    /// </summary>
    public class QSpeechTests
    {
        private const int Rate = 8000;

        private static string NewDirectory()
        {
            var dir = Path.Combine(Path.GetTempPath(), "qspeech-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>0.2 s tone: 16-bit mono PCM.</summary>
        private static string MakeWave(string dir)
        {
            var samples = Enumerable.Range(0, Rate / 5).Select(i => (short)(12000 * Math.Sin(2 * Math.PI * 440 * i / Rate))).ToArray();
            var path = Path.Combine(dir, "voice.wav");
            TestWave.Write(path, Rate, samples);
            return path;
        }

        /// <summary>NY3NewCommand.Initialize: New, one voice section, one step; then Save.</summary>
        private static string NewProjectFile(string dir, string client = "Test")
        {
            var project = new QSpeechProject(ChipSeries.NY3AD, true);
            project.New();
            project.AddVoiceSection(VoiceEncodingFactor.DefaultValue);
            project.AddStep(StepTableType.OKY1, 0, null);
            project.Info.Client.Value = client;
            var file = Path.Combine(dir, "Demo.qsp");
            QSpeechProjectManager.Write(file, project);
            return file;
        }

        [Fact]
        public void NewProjectSavesAndOpensBack()
        {
            var file = NewProjectFile(NewDirectory());
            Assert.Equal(ChipSeries.NY3AD, QSpeechProjectManager.AnalysisProjectSeries(file));
            var read = QSpeechProjectManager.Read(file);
            Assert.Equal(ChipSeries.NY3AD, read.Chip.ICSeries);
            Assert.Single(read.VoiceSection.Items);
        }

        [Fact]
        public void AddedVoiceFileIsSavedAndOpensBack()
        {
            var dir = NewDirectory();
            var file = NewProjectFile(dir);
            var wave = MakeWave(dir);
            var project = QSpeechProjectManager.Read(file);
            // AddVoiceFilesCommand: the blank last section takes the first file.
            var last = project.VoiceSection.Items[project.VoiceSection.Items.Count - 1];
            last.Path.Value = wave;
            Assert.Equal(wave, project.VoiceSection.Items[0].Path.Value);
            QSpeechProjectManager.Write(file, project);

            var back = QSpeechProjectManager.Read(file);
            Assert.Equal(wave, back.VoiceSection.Items[0].Path.Value);
        }

        [Fact]
        public void BuildWithAClientNameAndAVoiceWritesTheBin()
        {
            // As the start's /hide build runs it: open, encode the voices on load, build.
            var dir = NewDirectory();
            var file = NewProjectFile(dir);
            var project = QSpeechProjectManager.Read(file);
            project.VoiceSection.Items[project.VoiceSection.Items.Count - 1].Path.Value = MakeWave(dir);
            // The step grid's Section column: the new step plays the voice.
            project.Sentences[StepTableType.OKY1][0].Section.Value = project.VoiceSection.Items[0];
            QSpeechProjectManager.Write(file, project);

            project = QSpeechProjectManager.Read(file);
            project.Build(file, new QSpeechProjectBuildConfig(), CancellationToken.None);

            var bin = Path.ChangeExtension(file, FileType.NY.GetFileTypeExtension());
            Assert.True(File.Exists(bin));
            // A RIFF bin file, as BinFileManager writes it.
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(bin), 0, 4));
            Assert.True(Quaneno.Bin.BinFileManager.Read(bin).IsReadOk);
        }

        [Fact]
        public void BuildStopsWithoutAClientName()
        {
            // The start's /hide build (FormSingleton.Build, whose class holds a WPF window: its core calls).
            var dir = NewDirectory();
            var file = NewProjectFile(dir, "");
            var project = QSpeechProjectManager.Read(file);
            var ex = Assert.Throws<Exception>(() => project.Build(file, new QSpeechProjectBuildConfig(), CancellationToken.None));
            Assert.Contains("W0009", ex.Message);
            Assert.False(File.Exists(Path.ChangeExtension(file, FileType.NY.GetFileTypeExtension())));
        }

        [Fact]
        public void ExportCopiesTheSavedProjectToTheChosenFolder()
        {
            // ExportCommand: the saved project, to the folder the user picks.
            var dir = NewDirectory();
            var file = NewProjectFile(dir);
            var project = QSpeechProjectManager.Read(file);
            project.VoiceSection.Items[project.VoiceSection.Items.Count - 1].Path.Value = MakeWave(dir);
            QSpeechProjectManager.Write(file, project);
            var outDir = NewDirectory();

            Assert.True(QSpeechProjectManager.Export(ChipSeries.NY3AD, file, outDir, true));
            var exported = QSpeechProjectManager.Read(Path.Combine(outDir, Path.GetFileName(file)));
            Assert.True(File.Exists(exported.VoiceSection.Items[0].Path.Value));
        }

        [Fact]
        public void InsertVoiceAddsASectionAtTheRow()
        {
            // InsertVoiceCommand: a section at the current row's index, with the project's default factor.
            var project = QSpeechProjectManager.Read(NewProjectFile(NewDirectory()));
            var first = project.VoiceSection.Items[0];
            project.InsertVoiceSection(0, project.DefaultFactor);
            Assert.Equal(2, project.VoiceSection.Items.Count);
            Assert.Same(first, project.VoiceSection.Items[1]);
        }

        [Fact]
        public void RemoveVoiceTakesOutTheSectionAtTheRow()
        {
            // RemoveVoiceCommand: the section of the current row goes.
            var project = QSpeechProjectManager.Read(NewProjectFile(NewDirectory()));
            project.AddVoiceSection(project.DefaultFactor);
            var second = project.VoiceSection.Items[1];
            project.RemoveVoiceSection(0);
            Assert.Same(second, Assert.Single(project.VoiceSection.Items));
        }

        [Fact]
        public void MovingTheOnlyStepOfASentenceIntoTheNextKeepsItThere()
        {
            // SelectionChangedCommand on the step grid's Sentence column: a step alone in its
            // sentence gets the next sentence's number and goes to the front of that sentence.
            var project = QSpeechProjectManager.Read(NewProjectFile(NewDirectory()));
            var table = project.Sentences[StepTableType.OKY1];
            var s = table.SentenceCount;
            project.AddStep(StepTableType.OKY1, s, null);
            project.AddStep(StepTableType.OKY1, s + 1, null);
            var moved = table.SentenceCollection[s][0];
            var next = table.SentenceCollection[s + 1][0];

            project.ModifySentence_Insert_Front(StepTableType.OKY1, moved, s + 1);

            // The emptied sentence is gone, so the next one now has index s.
            Assert.Equal(s + 1, table.SentenceCount);
            Assert.Equal(new[] { moved, next }, table.SentenceCollection[s].ToArray());
            Assert.Equal(s, moved.SentenceNO);
        }

        [Fact]
        public void AddStepAppendsAStepToTheLastSentence()
        {
            // AddStepCommand on the window's step grid (the OKY1 table of NY3AD).
            var project = QSpeechProjectManager.Read(NewProjectFile(NewDirectory()));
            var table = project.Sentences[StepTableType.OKY1];
            var count = table.Count;
            project.AddStep(StepTableType.OKY1, project.Sentences[StepTableType.OKY1].SentenceCount - 1, null);
            Assert.Equal(count + 1, table.Count);
        }

        static string Gui([System.Runtime.CompilerServices.CallerFilePath] string file = "") =>
            Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(file)), "079_QuanenoQSpeech/src/Gui");

        /// <summary>The content of the window's tab whose Source binding carries the menu type (as TabItemFocus finds it).</summary>
        static string Tab(string windowXaml, string menuItemType)
        {
            var m = Regex.Match(windowXaml, @"<local:SpecialTabItem [^>]*MenuItemType\." + menuItemType + @"\}\}"">(.*?)</local:SpecialTabItem>", RegexOptions.Singleline);
            Assert.True(m.Success, menuItemType);
            return m.Groups[1].Value;
        }

        /// <summary>The binding paths of a view under the window's view model, from its QSpeechProject on.</summary>
        static string[] ProjectPaths(string xaml) =>
            Regex.Matches(xaml, @"\{Binding (QSpeechProject\.[\w.]+)").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToArray();

        /// <summary>Follows a path as WPF does, member by member, from the view model's project.</summary>
        static PropertyInfo Member(object project, string path, out object owner)
        {
            owner = project;
            PropertyInfo member = null;
            foreach (var name in path.Split('.').Skip(1))
            {
                if (member != null) owner = member.GetValue(owner);
                member = owner.GetType().GetProperty(name);
                Assert.True(member != null, path);
            }
            return member;
        }

        [Fact]
        public void ANewProjectGetsItsClientInTheInformationTabAndBuilds()
        {
            // The window's Information tab: the box ClientFail looks for (its Text bound to a path
            // with Info.Client.Value), written back to the project as the user types.
            var info = Tab(File.ReadAllText(Path.Combine(Gui(), "NY3ADWindow.xaml")), "Information");
            var client = Regex.Match(info, @"<local:TextBoxGroupBox [^>]*Text=""\{Binding (QSpeechProject\.[\w.]*Info\.Client\.Value), Mode=TwoWay\}""");
            Assert.True(client.Success);

            // NY3NewCommand: a new project, its voice section and step; the grids give them a wave.
            var dir = NewDirectory();
            var project = new QSpeechProject(ChipSeries.NY3AD, true);
            project.New();
            project.AddVoiceSection(VoiceEncodingFactor.DefaultValue);
            project.AddStep(StepTableType.OKY1, 0, null);
            project.VoiceSection.Items[0].Path.Value = MakeWave(dir);
            project.Sentences[StepTableType.OKY1][0].Section.Value = project.VoiceSection.Items[0];
            var file = Path.Combine(dir, "Demo.qsp");
            QSpeechProjectManager.Write(file, project);
            Assert.Contains("W0009", Assert.Throws<Exception>(() => QSpeechProjectManager.Read(file).Build(file, new QSpeechProjectBuildConfig(), CancellationToken.None)).Message);

            // The client typed into the box, then Save and Build (absBuildCommand: project.Build).
            Member(project, client.Groups[1].Value, out object owner).SetValue(owner, "Client A");
            QSpeechProjectManager.Write(file, project);
            project = QSpeechProjectManager.Read(file);
            Assert.Equal("Client A", project.Info.Client.Value);
            project.Build(file, new QSpeechProjectBuildConfig(), CancellationToken.None);
            Assert.True(Quaneno.Bin.BinFileManager.Read(Path.ChangeExtension(file, FileType.NY.GetFileTypeExtension())).IsReadOk);
        }

        [Fact]
        public void EveryWindowPlacesItsInformationAndOptionsBoundToTheProject()
        {
            var panels = Directory.GetFiles(Gui(), "*.xaml").ToDictionary(f => Regex.Match(File.ReadAllText(f), @"x:Class=""Quaneno\.QSpeech\.Gui\.(\w+)""").Groups[1].Value, File.ReadAllText);
            var windows = Directory.GetFiles(Gui(), "NY*Window.xaml");
            Assert.Equal(20, windows.Length);
            foreach (var window in windows)
            {
                string xaml = File.ReadAllText(window);
                var panel = Regex.Match(Tab(xaml, "Options"), @"<local:(\w+OptionsPanel) />").Groups[1].Value;
                var paths = ProjectPaths(Tab(xaml, "Information")).Concat(ProjectPaths(panels[panel])).ToArray();
                Assert.Contains("QSpeechProject.Chip.Value", paths);
                // The options object of the series' family, as OptionFactory.GetOption gives it.
                var option = Path.GetFileName(window).StartsWith("NY4") ? typeof(NY4Option) : typeof(NY3Option);
                foreach (var path in paths)
                {
                    Type type = typeof(QSpeechProject);
                    foreach (var name in path.Split('.').Skip(1))
                    {
                        type = name == "Option" && type == typeof(QSpeechProject) ? option : type.GetProperty(name)?.PropertyType;
                        Assert.True(type != null, Path.GetFileName(window) + ": " + path);
                    }
                }
            }
        }

        [Fact]
        public void AnOptionPickedInTheOptionsPanelIsSavedWithTheProject()
        {
            // NY3ADWindow's options panel: the VDD box lists the option's values and binds its Value.
            var xaml = File.ReadAllText(Path.Combine(Gui(), "NY3ACOptionsPanel.xaml"));
            Assert.Contains("ItemsSource=\"{Binding QSpeechProject.Option.VDD.List}\"", xaml);
            var dir = NewDirectory();
            var project = QSpeechProjectManager.Read(NewProjectFile(dir));
            var vdd = ((NY3Option)project.Option).VDD;
            var other = vdd.List.Keys.First(k => !k.Equals(vdd.Value));
            Member(project, "QSpeechProject.Option.VDD.Value", out object owner).SetValue(owner, other);
            var file = Path.Combine(dir, "Demo.qsp");
            QSpeechProjectManager.Write(file, project);
            Assert.Equal(other, ((NY3Option)QSpeechProjectManager.Read(file).Option).VDD.Value);
        }

        [Fact]
        public void OptimizeFindsNoFitWhenEvenTheSmallestEncodingIsOverTheBudget()
        {
            // GuiFactory.Optimize keeps the search's factors only when Item1 says they fit.
            var sizes = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<VoiceEncodingFactor, int>>
            {
                { "voice.wav", new System.Collections.Generic.Dictionary<VoiceEncodingFactor, int> { { VoiceEncodingFactor.V41, 600 }, { VoiceEncodingFactor.Dac5Bit, 400 } } },
            };
            var factors = new[] { VoiceEncodingFactor.V41, VoiceEncodingFactor.Dac5Bit };
            Assert.False(Quaneno.QSpeech.Core.Util.NY3RomSizeUtility.Combination(300, 0, sizes, factors).Item1);
            Assert.True(Quaneno.QSpeech.Core.Util.NY3RomSizeUtility.Combination(400, 0, sizes, factors).Item1);
        }
    }
}
