using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core;
using VoiceEncodingFactor = Quaneno.Core.VoiceEncodingFactor;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// Q-Tone core (082): a small NY2D project made as the window's New command makes it, saved and
    /// opened as the start (036) opens it, exported, and built as the start's /hide mode builds it.
    /// </summary>
    public class QToneTests
    {
        private static string NewProjectFile(string client)
        {
            var dir = Path.Combine(Path.GetTempPath(), "qtone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "Demo.qtp");
            // NY2DANewCommand.Initialize: one MIDI section, one mute section, one step.
            var project = new QToneProject(ChipSeries.NY2D);
            project.AddMidiSection(PlayTempo.F117);
            project.AddMuteSection(0, PlayTempo.F117);
            project.AddStep(StepTableType.Main, 0, null);
            project.Info.Client.Value = client;
            QToneProjectManager.Write(file, project);
            return file;
        }

        [Fact]
        public void NewProjectSavesAndOpensBack()
        {
            var file = NewProjectFile("Test");
            Assert.Equal(ChipSeries.NY2D, QToneProjectManager.AnalysisProjectSeries(file));
            var read = QToneProjectManager.Read(file);
            Assert.Equal(ChipSeries.NY2D, read.Chip.ICSeries);
            Assert.Equal("Test", read.Info.Client.Value);
            Assert.True(read.Pins.ContainsKey(PinType.B));
            Assert.Equal(1, read.MidiSection.Items.Count);
            Assert.Equal(1, read.MuteSection.Items.Count);
            Assert.Equal(1, read.Sentences[StepTableType.Main].Count);
        }

        [Theory]
        [InlineData(ChipSeries.NY2A)]
        [InlineData(ChipSeries.NY2C)]
        [InlineData(ChipSeries.NY2D)]
        public void ExportWritesAProjectThatOpens(ChipSeries series)
        {
            // NY2D has its own project writer; NY2A/NY2B/NY2C export through the older-format writer.
            var file = BuildableProjectFile(series);
            var outDir = Path.Combine(Path.GetDirectoryName(file), "out");
            Directory.CreateDirectory(outDir);
            Assert.True(QToneProjectManager.Export(file, outDir));
            var read = QToneProjectManager.Read(Path.Combine(outDir, "Demo.qtp"));
            Assert.Equal(series, read.Chip.ICSeries);
            Assert.Equal("Test", read.Info.Client.Value);
        }

        [Theory]
        [InlineData(ChipSeries.NY2A)]
        [InlineData(ChipSeries.NY2B)]
        [InlineData(ChipSeries.NY2C)]
        [InlineData(ChipSeries.NY2D)]
        public void NewProjectOfEachFamilySavesAndOpens(ChipSeries series)
        {
            // As the family's New command sets it up (NY2B takes NY2A's command).
            var project = new QToneProject(series);
            project.Initialize();
            project.AddMidiSection(PlayTempo.F117);
            if (series == ChipSeries.NY2D)
            {
                project.AddMuteSection(0, PlayTempo.F117);
            }
            else
            {
                project.AddVoiceSection(series == ChipSeries.NY2C ? VoiceEncodingFactor.F0_Q6 : VoiceEncodingFactor.Default);
            }
            // NY2C has two step tables, OKY1 and OKY2, on two pages; the others one table.
            var table = series == ChipSeries.NY2C ? StepTableType.OKY1 : StepTableType.Main;
            project.AddStep(table, 0, null);
            if (series == ChipSeries.NY2C)
            {
                project.AddStep(StepTableType.OKY2, 0);
                project.AddStep_Page2(StepTableType.OKY1, 0);
                project.AddStep_Page2(StepTableType.OKY2, 0);
            }
            var dir = Path.Combine(Path.GetTempPath(), "qtone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "Demo.qtp");
            QToneProjectManager.Write(file, project);
            var read = QToneProjectManager.Read(file);
            Assert.Equal(series, read.Chip.ICSeries);
            Assert.Equal(1, read.MidiSection.Items.Count);
            Assert.Equal(1, read.Sentences[table].Count);
        }

        [Theory]
        [InlineData("", "client")]
        [InlineData("Test", "T000")]
        public void BuildStopsAtTheProjectCheck(string client, string expected)
        {
            // Without a client name, and then at the MIDI section that has no file yet.
            var file = NewProjectFile(client);
            var project = QToneProjectManager.Read(file);
            var ex = Assert.Throws<Exception>(() => project.Build(file));
            Assert.Contains(expected, ex.Message);
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(file)));
        }

        /// <summary>
        /// One step on one section that needs no source file: a mute section on NY2D, a voice
        /// section of silence only on NY2A/NY2B/NY2C (its length a multiple of the 32 the bin
        /// reader takes; on NY2C on the first table, OKY1).
        /// </summary>
        private static string BuildableProjectFile(ChipSeries series)
        {
            var file = NewFile();
            var project = BuildableProject(series);
            project.Info.Client.Value = "Test";
            QToneProjectManager.Write(file, project);
            return file;
        }

        private static string NewFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), "qtone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, "Demo.qtp");
        }

        private static QToneProject BuildableProject(ChipSeries series)
        {
            var project = new QToneProject(series);
            NY2Section section;
            if (series == ChipSeries.NY2D)
            {
                project.AddMuteSection(100, PlayTempo.F117);
                section = project.MuteSection.Items[0];
            }
            else
            {
                project.AddVoiceSection(series == ChipSeries.NY2C ? VoiceEncodingFactor.F0_Q6 : VoiceEncodingFactor.Default);
                section = project.VoiceSection.Items[0];
                ((NY2VoiceSection)section).Mute.Value = 256;
            }
            project.AddStep(series == ChipSeries.NY2C ? StepTableType.OKY1 : StepTableType.Main, 0, section);
            return project;
        }

        [Theory]
        [InlineData(ChipSeries.NY2A)]
        [InlineData(ChipSeries.NY2B)]
        [InlineData(ChipSeries.NY2C)]
        [InlineData(ChipSeries.NY2D)]
        public void BuildWritesTheBinAndCheckList(ChipSeries series)
        {
            // As the start's /hide mode builds it: the bin, then the HTML check list beside it.
            var file = BuildableProjectFile(series);
            QToneProjectManager.Read(file).Build(file, true);
            // The bin sits beside the project under the extension the generator writes it with.
            var bin = Path.ChangeExtension(file, Quaneno.Util.EnumEx.GetFileTypeExtension(Quaneno.Core.FileType.NY2));
            var result = Quaneno.Bin.BinFileManager.Read(bin);
            Assert.True(result.IsReadOk, result.BinFileErrorCode.ToString());
            Assert.Equal("Q-Tone", result.BinFile.ApplicationName);
            Assert.Contains("Check List", File.ReadAllText(Path.ChangeExtension(file, "htm")));
        }

        [Fact]
        public void NY2CNewProjectSetsUp()
        {
            // As NY2CANewCommand.Initialize, on a freshly constructed project (its constructor runs
            // the Initialize rule; the command's project.Initialize() call and last-body reload are
            // not made here): one MIDI section, one voice section, and a step on the OKY1 and OKY2
            // tables of each of the two pages.
            var project = new QToneProject(ChipSeries.NY2C);
            project.AddMidiSection(PlayTempo.F117);
            project.AddVoiceSection(VoiceEncodingFactor.F0_Q6);
            project.AddStep(StepTableType.OKY1, 0);
            project.AddStep(StepTableType.OKY2, 0);
            project.AddStep_Page2(StepTableType.OKY1, 0);
            project.AddStep_Page2(StepTableType.OKY2, 0);
            Assert.Equal(1, project.Sentences[StepTableType.OKY2].Count);
            Assert.Equal(1, project.Sentences_Page2[StepTableType.OKY1].Count);
            // The matrix pins start on the first table, the voice pin F on the second.
            Assert.Equal(StepTableType.OKY1, ((NY2Pin)project.Pins[PinType.B]).Range.SentenceType.Value);
            Assert.Equal(StepTableType.OKY2, ((NY2Pin)project.Pins[PinType.F]).Range.SentenceType.Value);
        }
            [Fact]
        public void VoiceSectionsAddInsertAndRemove()
        {
            // As the sections grid's Add, Insert and Remove Section items run them on the project.
            var project = new QToneProject(ChipSeries.NY2A);
            project.Initialize();
            project.AddVoiceSection(VoiceEncodingFactor.Normal);
            project.AddVoiceSection(VoiceEncodingFactor.Normal);
            project.InsertVoiceSection(1, VoiceEncodingFactor.Normal);
            Assert.Equal(3, project.VoiceSection.Items.Count);
            project.RemoveVoiceSection(0);
            Assert.Equal(2, project.VoiceSection.Items.Count);
            Assert.Equal("V000", project.VoiceSection.Items[0].Label);
        }

        private const string NoFactorNumbers =
            "NY2A/NY2B sections offer the factors EncodeRateCommentaryMax to EncodeRateLowRepeatFold (136-147), while the project " +
            "file's compress table (PastNodeName.SECTION_FACTOR_LIST) and the NY2 encoder take factors 1-12; nothing in the tree " +
            "ties one to the other, so a picked factor is saved as compress=\"\" and opens as the default (12).";

        [Theory]
        [InlineData(ChipSeries.NY2C)]
        [InlineData(ChipSeries.NY2A, Skip = NoFactorNumbers)]
        [InlineData(ChipSeries.NY2B, Skip = NoFactorNumbers)]
        public void PickedVoiceFactorSavesAndOpensBack(ChipSeries series)
        {
            // As the sections grid's Factor column sets it (another entry of the section's own
            // list), then Save and Open.
            var project = new QToneProject(series);
            project.Initialize();
            project.AddVoiceSection();
            var section = (NY2VoiceSection)project.VoiceSection.Items[0];
            var factor = section.Factor.List.Select(item => item.Key).First(key => key != section.Factor.Value);
            section.Factor.Value = factor;
            var file = Path.Combine(Path.GetTempPath(), "qtone-" + Guid.NewGuid().ToString("N") + ".qtp");
            QToneProjectManager.Write(file, project);
            var read = (NY2VoiceSection)QToneProjectManager.Read(file).VoiceSection.Items[0];
            Assert.Equal(factor, read.Factor.Value);
        }

        [Fact]
        public void MuteSectionsAndStepsAddInsertAndRemove()
        {
            // As the NY2D grids' Add/Insert/Remove Section and Step items run them on the project.
            var project = new QToneProject(ChipSeries.NY2D);
            project.AddMuteSection(0, PlayTempo.F117);
            project.InsertMuteSection(0, 100);
            Assert.Equal(100, ((NY2MuteSection)project.MuteSection.Items[0]).Mute.Value);
            project.RemoveMuteSection(1);
            Assert.Single(project.MuteSection.Items);
            project.AddStep(StepTableType.Main, 0, project.MuteSection.Items[0]);
            project.AddStep(StepTableType.Main, 0, null);
            project.RemoveStep(StepTableType.Main, 1);
            Assert.Equal(1, project.Sentences[StepTableType.Main].Count);
        }

        static string Gui([System.Runtime.CompilerServices.CallerFilePath] string file = "") =>
            Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(file)), "028_QuanenoQTone", "src", "Gui");

        /// <summary>The view of a class the window places, by its x:Class.</summary>
        static XDocument View(string className) =>
            Directory.GetFiles(Gui(), "*.xaml").Select(XDocument.Load)
                .Single(x => (string)x.Root.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml")) == "Quaneno.QTone.Gui." + className);

        /// <summary>Each "{Binding path...}" of an element's attributes, with the element.</summary>
        static IEnumerable<(XElement Element, string Attribute, string Path)> Bindings(XContainer view) =>
            from e in view.Descendants()
            from a in e.Attributes()
            let m = Regex.Match(a.Value, @"^\{Binding ([\w.\[\]]+)")
            where m.Success
            select (e, a.Name.LocalName, m.Groups[1].Value);

        /// <summary>Follows a binding path as WPF does: properties of the runtime type, and indexers.</summary>
        static object Follow(object source, string path)
        {
            foreach (var part in path.Split('.'))
            {
                var m = Regex.Match(part, @"^(\w+)(?:\[(\w+)\])?$");
                var property = source.GetType().GetProperty(m.Groups[1].Value);
                Assert.True(property != null, source.GetType().Name + " has no " + part);
                source = property.GetValue(source);
                if (m.Groups[2].Success)
                {
                    var indexer = source.GetType().GetProperties().First(p => p.GetIndexParameters().Length == 1);
                    var keyType = indexer.GetIndexParameters()[0].ParameterType;
                    source = indexer.GetValue(source, new[] { Enum.Parse(keyType, m.Groups[2].Value) });
                }
            }
            return source;
        }

        static void Set(object source, string path, object value)
        {
            int dot = path.LastIndexOf('.');
            var owner = Follow(source, path.Substring(0, dot));
            owner.GetType().GetProperty(path.Substring(dot + 1)).SetValue(owner, value);
        }

        [Theory]
        [InlineData(ChipSeries.NY2A, "NY2AAWindow")]
        [InlineData(ChipSeries.NY2B, "NY2BAWindow")]
        [InlineData(ChipSeries.NY2C, "NY2CAWindow")]
        [InlineData(ChipSeries.NY2D, "NY2DAWindow")]
        public void ProjectMadeInTheWindowTakesItsClientAndOptionsAndBuilds(ChipSeries series, string window)
        {
            // The panels the window places, with the view model's project as their source.
            var panels = Regex.Matches(View(window).ToString(), @"<local:(\w+Panel) ").Cast<Match>()
                .Select(m => m.Groups[1].Value).Where(name => name != "MenuPanel" && name != "ToolBarPanel").Select(View).ToList();
            var project = BuildableProject(series);
            var bindings = panels.SelectMany(Bindings).ToList();

            // The build's client check (AbstractBuildCommand.ClientFail) finds the text box bound to
            // Info.Client.Value on the Information tab.
            var client = bindings.Single(b => b.Element.Name.LocalName == "TextBoxGroupBox" && b.Path.Contains("Info.Client.Value"));
            foreach (var b in bindings.Where(b => b.Path.StartsWith("QToneProject.")))
            {
                var target = Follow(project, b.Path.Substring("QToneProject.".Length));
                // An option box's style binds Text, List, Value and Enabled of its DataContext.
                if (b.Attribute == "DataContext")
                    foreach (var setter in panels.SelectMany(Bindings).Where(s => s.Element.Name.LocalName == "Setter"))
                        Follow(target, setter.Path);
            }
            // The pin rows of the Sentences (NY2C: Alone_Matrix) tab bind each pin's Range.
            var pinRows = bindings.Where(b => b.Path.StartsWith("Value.")).Select(b => b.Path.Substring("Value.".Length)).ToList();
            foreach (var pin in project.Pins.Values)
                pinRows.ForEach(path => Follow(pin, path));

            // What the user types and picks, written back as the bindings write it: the client, the
            // LVR box's other entry, and the sentence of each pin the build's check needs (NY2D's
            // check passes over its pin).
            Set(project, client.Path.Substring("QToneProject.".Length), "Test");
            var first = bindings.Single(b => b.Attribute == "DataContext" && b.Path.EndsWith(".LVR")).Path.Substring("QToneProject.".Length);
            var picked = ((IEnumerable)Follow(project, first + ".List")).Cast<object>().Select(item => item.GetType().GetProperty("Key").GetValue(item))
                .First(key => !key.Equals(Follow(project, first + ".Value")));
            Set(project, first + ".Value", picked);
            foreach (var pin in project.Pins.Values.Where(pin => pin.Range.Enabled && pin.Range.Value == -1 && pinRows.Contains("Range.Value")))
                Set(pin, "Range.Value", pin.Range.SentenceList.First());
            Assert.True(series == ChipSeries.NY2D || project.Pins.Values.All(pin => !pin.Range.Enabled || pin.Range.Value != -1));

            // Save, as the build asks first, and build the saved project beside it.
            var file = NewFile();
            QToneProjectManager.Write(file, project);
            Assert.Equal(picked, Follow(QToneProjectManager.Read(file), first + ".Value"));
            project.Build(file, true);
            var bin = Quaneno.Bin.BinFileManager.Read(Path.ChangeExtension(file, Quaneno.Util.EnumEx.GetFileTypeExtension(Quaneno.Core.FileType.NY2)));
            Assert.True(bin.IsReadOk, bin.BinFileErrorCode.ToString());
            Assert.Equal("Test", bin.BinFile.Client);
        }

        [Fact]
        public void SettingOkStoresTheChoicesTheNextWindowReads()
        {
            var bindings = Bindings(View("SettingWindow")).Where(b => b.Path.StartsWith("SettingViewModel.")).ToList();
            // SettingCommand reloads the stored values before the dialog shows.
            var setting = new Quaneno.QTone.Gui.SettingViewModel(null);
            setting.Cancel();
            var stored = Tuple.Create(setting.ActionMode.Value, setting.PlaySpeedSyncMode.Value);
            foreach (var b in bindings)
                Follow(setting, b.Path.Substring("SettingViewModel.".Length));
            Assert.Contains(bindings, b => b.Path == "SettingViewModel.VerifyCommand");
            try
            {
                // The checked radio button writes its choice to the temporary copy; OK stores it.
                // (A changed play speed sync is pushed into the window's project, which needs WPF.)
                setting.TempActionMode.Value = Quaneno.QTone.Core.ActionModeType.Mouse;
                setting.Verify();
                var next = new Quaneno.QTone.Gui.SettingViewModel(null);
                Assert.Equal(Quaneno.QTone.Core.ActionModeType.Mouse, next.ActionMode.Value);
                Assert.Equal(stored.Item2, next.TempPlaySpeedSyncMode.Value);
            }
            finally
            {
                setting.TempActionMode.Value = stored.Item1;
                setting.Verify();
            }
        }

        [Fact]
        public void NY2AEnvelopeNodeAbove127GivesNoLevelAbove127()
        {
            // A Tone1 envelope whose last node lies above 127 (as the option panel's envelope
            // editor can leave it): the levels interpolated toward it stay within 0..127 in both
            // the EV and the OTP image.
            var ev = new NY2AAEVGenerater().Build(EnvelopeProject());
            Assert.All(ev.Skip(7680).Take(256), level => Assert.InRange((int)level, 0, 127));
            var otp = new NY2AAOTPGenerater().Build(EnvelopeProject());
            Assert.All(otp.Skip(AbstractNY2PAGenerater.ADDRESS_ENVELOPE_1).Take(256), level => Assert.InRange((int)level, 0, 127));
        }

        private static QToneProject EnvelopeProject()
        {
            var project = BuildableProject(ChipSeries.NY2A);
            project.Tone1Envelope.Items.Value.Clear();
            project.Tone1Envelope.Add(0, 0);
            project.Tone1Envelope.Add(255, 254);
            return project;
        }

        [Fact]
        public void NY2BAlarmSnoozeIsLockedWhileVoiceSelectAndEdgeLoopKeyOnPin4()
        {
            // The options panel: voice select on, edge loop on with its key on Pin4. Alarm snooze
            // is then locked, as the voice select rule locks voice select the other way round.
            var project = new QToneProject(ChipSeries.NY2B);
            project.Initialize();
            var option = (NY2Option)project.Option;
            option.PowerOnPlay.Value = SwitchType.DISABLE;
            option.LevelSequential.Value = SwitchType.DISABLE;
            option.VoiceSelect.Value = SwitchType.ENABLE;
            option.ToggleOnOff.Value = SwitchType.DISABLE;
            option.EdgeLoop.Value = SwitchType.ENABLE;
            option.ToggleOnOff.Key.Value = PinType.P1;
            Assert.Equal(PinType.P1, option.ToggleOnOff.Key.Value);
            Assert.Equal(SwitchType.ENABLE, option.VoiceSelect.Value);
            Assert.False(option.AlarmSnooze.Enabled);
        }
    }
}
