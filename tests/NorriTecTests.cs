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
    }
}
