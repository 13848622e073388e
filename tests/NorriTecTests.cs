using System;
using System.IO;
using System.Linq;
using Quaneno.NorriTec.Core;
using Quaneno.NorriTec.Generator;
using Quaneno.NorriTec.Services.Project;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// NorriTec (Q-Light): the project jobs of the main form's menu (new, save as, open, build)
    /// through the form's own project service, ProjectServices, without the GUI.
    /// </summary>
    public class NorriTecTests
    {
        private static string NewProjectFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), "norritec-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, "Demo.prj");
        }

        /// <summary>
        /// A new NY1B007A project as File/New makes it; with a client name and sentence 1 of the
        /// OKY, IO1 and IO2 pins playing the default section Sec1, as the sentence table sets them.
        /// </summary>
        private static void CreateProject(bool withClient, bool withSentences)
        {
            Assert.True(ProjectServices.CreateProject(IcSeries.NY1B007A));
            var project = ProjectServices.CurrentProject;
            if (withClient)
            {
                project.Informations.Client = "Test";
            }
            if (withSentences)
            {
                foreach (var pin in project.Pins.Where(p => p.Name == "OKY" || p.Name == "IO1" || p.Name == "IO2"))
                {
                    var group = pin.SentenceGroup[0];
                    var sentence = new DefaultSentence("1");
                    sentence.AddStep(new DefaultStep("Sec1") { IsEnd = true });
                    group.Sentences.Add(sentence);
                    group.StartSentenceName = "1";
                    group.EndSentenceName = "1";
                }
            }
        }

        [Fact]
        public void NewProjectSavesAndLoadsBack()
        {
            var file = NewProjectFile();
            CreateProject(true, true);
            int channels = ProjectServices.CurrentProject.Sections[0].Channels.Count;
            ProjectServices.SaveAsProject(file);
            ProjectServices.CloseProject();
            Assert.True(ProjectServices.IsNullProject);

            Assert.True(ProjectServices.LoadProject(file));
            var project = ProjectServices.CurrentProject;
            Assert.Equal(IcSeries.NY1B007A, project.IcName);
            Assert.Equal(file, ProjectServices.CurrentProjectFilePath);
            Assert.Equal("Test", project.Informations.Client);
            Assert.Equal("Sec1", project.Sections[0].Name);
            Assert.Equal(channels, project.Sections[0].Channels.Count);
            var oky = project.Pins.First(p => p.Name == "OKY").SentenceGroup[0];
            Assert.Equal("1", oky.EndSentenceName);
            Assert.Equal("Sec1", oky.Sentences[0].Steps[0].SectionName);
            ProjectServices.CloseProject();
        }

        /// <summary>
        /// The checks the Build command runs on the saved project file before it converts it
        /// (ProjectServices.BuildProject: NY1BinFile's project file through NY1VerifyProject).
        /// </summary>
        [Theory]
        [InlineData(false, true, "Client Name is not set!")]
        [InlineData(true, false, "Section Sec1 is not used!")]
        [InlineData(true, true, "")]
        public void BuildChecksSavedProject(bool withClient, bool withSentences, string expected)
        {
            var file = NewProjectFile();
            CreateProject(withClient, withSentences);
            ProjectServices.SaveAsProject(file);
            try
            {
                var projectFile = new NY1BinFile(file).ProjectFile;
                bool ok = new NY1VerifyProject().Verify(projectFile, out string message);
                Assert.Equal(expected, message);
                Assert.Equal(expected == string.Empty, ok);
            }
            finally
            {
                ProjectServices.CloseProject();
            }
        }

        /// <summary>
        /// Open repairs a step that plays a mute section but is not marked mute: it is muted and
        /// all of its outputs are switched off (DefaultProject.RecorrectStepIsMute).
        /// </summary>
        [Fact]
        public void LoadMutesStepOfMuteSection()
        {
            var file = NewProjectFile();
            CreateProject(true, true);
            ProjectServices.CurrentProject.Sections[0].IsMute = true;
            ProjectServices.SaveAsProject(file);
            ProjectServices.CloseProject();

            Assert.True(ProjectServices.LoadProject(file));
            var step = ProjectServices.CurrentProject.Pins.First(p => p.Name == "OKY").SentenceGroup[0].Sentences[0].Steps[0];
            Assert.True(step.IsMute);
            Assert.DoesNotContain(true, step.EnableOutputs.Values);
            ProjectServices.CloseProject();
        }

        [Fact]
        public void BuildWritesBinBesideProject()
        {
            var file = NewProjectFile();
            CreateProject(true, true);
            ProjectServices.SaveAsProject(file);
            ProjectServices.BuildProject();
            ProjectServices.CloseProject();
            Assert.True(File.Exists(Path.ChangeExtension(file, ".bin")));
        }

        /// <summary>
        /// The external ROM header carries the project's options: the light-dimming flag of the
        /// BInf block (marker FF 04, length 1, then the flag) comes from the project settings.
        /// </summary>
        [Fact]
        public void ExternalRomWritesLightDimmingOption()
        {
            var file = NewProjectFile();
            CreateProject(true, true);
            ProjectServices.SaveAsProject(file);
            try
            {
                var projectFile = new NY1BinFile(file).ProjectFile;
                projectFile.Settings.EnLightDimming = true;
                var dataRom = new NY1DataRom(projectFile.IcName, 0, projectFile.Sections);
                Assert.True(new NY1ExternalRom(projectFile, dataRom, 0).GetBinaryCode(out var data, projectFile));
                int at = Enumerable.Range(26, data.Count - 29).First(i => data[i] == 0xff && data[i + 1] == 0x04 && data[i + 2] == 0x01);
                Assert.Equal(1, data[at + 3]);
            }
            finally
            {
                ProjectServices.CloseProject();
            }
        }

        /// <summary>
        /// Undo or redo of a record in which no channel has a before or after state (a Draw with no
        /// channel picked) keeps the action window's length (ActionWindowControl.DataUndo).
        /// </summary>
        [Fact]
        public void UndoWithoutChannelStateKeepsSignalLength()
        {
            XDisplay.Ensure();
            var channel = new Quaneno.Action.Core.DefaultChannel { Label = "A", Name = "A" };
            channel.Nodes.Add(new Quaneno.Action.Core.GeneralNode(0, 0));
            channel.Nodes.Add(new Quaneno.Action.Core.GeneralNode(1000, 50));
            var section = new Quaneno.Action.Core.DefaultSection("Sec1");
            section.Channels.Add(channel);
            var window = new Quaneno.NorriTec.Gui.ActionWindow.ActionWindowControl();
            Assert.True(window.LoadData(section));
            window.DataUndo(new System.Collections.Generic.Dictionary<string, Quaneno.NorriTec.Gui.BeforeAfter>());
            Assert.Equal(1000, window.SignalLength);
            window.DataRedo(new System.Collections.Generic.Dictionary<string, Quaneno.NorriTec.Gui.BeforeAfter>());
            Assert.Equal(1000, window.SignalLength);
        }

        /// <summary>
        /// The section name box of the Section Properties dialog takes letters.
        /// </summary>
        [Fact]
        public void SectionNameBoxTakesLetters()
        {
            XDisplay.Ensure();
            CreateProject(true, false);
            try
            {
                var dialog = new Quaneno.NorriTec.Gui.Dialog.SectionPropertiesDialog("Sec1");
                var box = dialog.Controls.OfType<System.Windows.Forms.TextBox>().Single();
                var key = new System.Windows.Forms.KeyPressEventArgs('a');
                typeof(System.Windows.Forms.Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(box, new object[] { key });
                Assert.False(key.Handled);
            }
            finally
            {
                ProjectServices.CloseProject();
            }
        }

        /// <summary>
        /// Offset pushing the first selected node above 100 where its right neighbour is a spline
        /// node clamps it on the spline from that node on (GuiHandler.DrawOffset2).
        /// </summary>
        [Fact]
        public void OffsetClampsFirstNodeBeforeSplineNode()
        {
            var nodes = new System.Collections.Generic.List<Quaneno.Action.Core.INode> { new Quaneno.Action.Core.GeneralNode(0, 80), new Quaneno.Action.Core.GeneralNode(500, 20, Quaneno.Action.Core.NodeType.CubicSpline), new Quaneno.Action.Core.GeneralNode(1000, 80) };
            var result = Quaneno.NorriTec.Gui.GuiHandler.DrawOffset2(nodes, new Quaneno.Action.Gui.ActionComponent.Range(0, 1000), 30, out _);
            Assert.All(result.Nodes, n => Assert.InRange(n.Level, 0, 100));
            Assert.Contains(result.Nodes, n => n.Level == 100 && n.Time > 0 && n.Time < 500);
        }
    }
}

namespace Quaneno.Tests
{
    using System.Collections.Generic;
    using System.Globalization;
    using Quaneno.Action;
    using Quaneno.Action.ActionConverter;
    using Quaneno.Action.Core;

    /// <summary>
    /// The shared lighting-action library (044) under Q-Light's jobs: its action files and
    /// converters.
    /// </summary>
    public class ActionLibraryTests
    {
        /// <summary>
        /// A vio file saved and opened again on a machine whose culture writes a comma as the
        /// decimal separator keeps its node times and levels (VioFile.Load).
        /// </summary>
        [Fact]
        public void VioFileLoadsItsSavedNodesUnderCommaCulture()
        {
            var path = Path.Combine(Path.GetTempPath(), "action-" + Guid.NewGuid().ToString("N") + ".vio");
            var channel = new DefaultChannel { Label = "A", Name = "A" };
            channel.Nodes.Add(new GeneralNode(0, 0));
            channel.Nodes.Add(new GeneralNode(12.5, 37.5));
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var file = new VioFile(new List<IChannel> { channel }) { ProductName = "Q-Light", ProductVersion = "1.80 [Build 180511.00]", FilePath = path };
                Assert.True(file.Save());
                var node = new VioFile(path).Channels[0].Nodes[1];
                Assert.Equal(12.5, node.Time);
                Assert.Equal(37.5, node.Level);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                File.Delete(path);
            }
        }

        /// <summary>
        /// Q-Light's NY1 build converts a section with a fractional level to the same bytes on a
        /// machine whose culture writes a comma as the decimal separator (NY1Converter).
        /// </summary>
        [Fact]
        public void NY1ConverterGivesSameBytesUnderCommaCulture()
        {
            var channel = new DefaultChannel { Label = "A", Name = "A" };
            channel.Nodes.Add(new GeneralNode(0, 37.5));
            channel.Nodes.Add(new GeneralNode(100, 37.5));
            var section = new DefaultSection("Sec1");
            section.Channels.Add(channel);
            new Quaneno.ActionConverter.Action.NY1Converter().Convert(section, out List<byte> expected);
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                new Quaneno.ActionConverter.Action.NY1Converter().Convert(section, out List<byte> data);
                Assert.Equal(expected, data);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// A TELTENIX single-channel conversion writes a channel mark as its mark byte: "111" and
        /// the number in five bits, so mark 5 is 0xE5.
        /// </summary>
        [Fact]
        public void TeltenixWritesMarkFiveAsMarkByte()
        {
            var channel = new DefaultChannel { Label = "A", Name = "A" };
            channel.Nodes.Add(new GeneralNode(0, 100));
            channel.Nodes.Add(new GeneralNode(100, 100));
            channel.Marks.Add(new DefaultMark(1, 5, 50));
            var data = new TELTENIXActionConverter().ConvertSingleChannel(new TelteNixConvertSettings(), channel);
            Assert.Contains((byte)0xE5, data);
        }

        /// <summary>
        /// An IxbeZo single-channel slope conversion sends a step to 50 within one sample as a
        /// Set Duty of 50 (level byte 128: 0x01, 0x04, revision, 0x08).
        /// </summary>
        [Fact]
        public void IxbeZoSlopeStepWithinOneSampleSetsNewDuty()
        {
            var channel = new DefaultChannel { Label = "PIO_A0", Name = "PIO_A0" };
            channel.Nodes.Add(new GeneralNode(0, 0));
            channel.Nodes.Add(new GeneralNode(10.24, 0));
            channel.Nodes.Add(new GeneralNode(15.36, 50));
            channel.Nodes.Add(new GeneralNode(30.72, 50));
            var result = new Quaneno.ActionConverter.Action.IxbeZoConverter().ConvertPwmIO(new List<IChannel> { channel }, Quaneno.ActionConverter.Action.ConvertMode.Slope, 5.12);
            var data = result.Datas["PIO_A0"];
            Assert.Contains(Enumerable.Range(0, data.Count - 3), i => data[i] == 0x01 && data[i + 1] == 0x04 && data[i + 3] == 0x08);
        }

        /// <summary>
        /// A multi-channel NY4 or NY9T conversion in which one channel's first node lies after
        /// time 0 converts: before its first node the channel's level is 0 (NY4Converter,
        /// Ny9TActionConverter).
        /// </summary>
        [Fact]
        public void MultiChannelConvertsChannelStartingAfterZero()
        {
            foreach (IActionConvertSettings settings in new IActionConvertSettings[] { new Ny4ActionConvertSettings { ListFilePath = "motion" }, new Ny9TActionConvertSettings { ListFilePath = "motion" } })
            {
                var first = new DefaultChannel { Label = "A", Name = "A" };
                first.Nodes.Add(new GeneralNode(0, 100));
                first.Nodes.Add(new GeneralNode(100, 100));
                var later = new DefaultChannel { Label = "B", Name = "B" };
                later.Nodes.Add(new GeneralNode(50, 0));
                later.Nodes.Add(new GeneralNode(150, 100));
                var port = new OutputPort("PA", 2);
                port.OutputPins[0].ActionLabel = "A";
                port.OutputPins[1].ActionLabel = "B";
                var state = new OutputState();
                state.OutputPorts.Add(port);
                var result = new QuanenoActionConverter().ConvertMultiChannel(settings, new List<IChannel> { first, later }, state);
                Assert.Equal(Quaneno.Action.ConvertResult.Success, result.Result);
            }
        }
    }
}
