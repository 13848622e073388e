using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The SPI encoder's command-line compiler (100_SPIEncoderCompiler, SPI_EncoderCompiler.exe): its own
    /// Main run on a tiny NY6 project with one resource (user-defined data) section.
    /// </summary>
    [Collection("SPI encoder compiler")]
    public class SpiEncoderTests
    {
        internal const string Project =
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
            "<Project version=\"1.00\" product=\"SPI_Encoder\" productMajor=\"2\" productMinor=\"14\" productNyBuild=\"250828\" productRevision=\"00\">\n" +
            "  <InformationGroup>\n" +
            "    <Information name=\"Series\" text=\"Ny6\" />\n" +
            "    <Information name=\"SPIFlashSize\" text=\"Unlimited\" />\n" +
            "    <Information name=\"ProjectDir\" text=\"{0}\" />\n" +
            "    <Information name=\"ToneFile\" text=\"\" />\n" +
            "    <Information name=\"ToneFileAgeStamp\" text=\"0\" />\n" +
            "    <Information name=\"TimeBase\" text=\"SU256\" />\n" +
            "  </InformationGroup>\n" +
            "  <SectionGroup>\n" +
            "    <Section name=\"Voice\">{1}</Section>\n" +
            "    <Section name=\"Midi\" />\n" +
            "    <Section name=\"Mute\" />\n" +
            "    <Section name=\"Mark\" />\n" +
            "    <Section name=\"Action\" />\n" +
            "    <Section name=\"Resource\" alignment=\"0\" padding=\"0\">\n" +
            "      <Node songFile=\"{0}/data.bin\" ageStamp=\"0\" />\n" +
            "    </Section>\n" +
            "  </SectionGroup>\n" +
            "  <SentenceGroup />\n" +
            "</Project>\n";

        internal static string NewDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "spienc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "data.bin"), new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 });
            return dir;
        }

        /// <summary>Runs SPI_EncoderCompiler's Main (built beside the tests in bin/) and returns its exit code and error output.</summary>
        internal static int RunCompiler(out string error, params string[] args)
        {
            var exe = System.Reflection.Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SPI_EncoderCompiler.exe"));
            var main = exe.GetType("SPI_EncoderCompiler.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            var oldError = Console.Error;
            var writer = new StringWriter();
            Console.SetError(writer);
            try
            {
                return (int)main.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetError(oldError);
                error = writer.ToString();
            }
        }

        [Fact]
        public void CompilerWritesSpiImageOfProject()
        {
            var dir = NewDir();
            var project = Path.Combine(dir, "tiny.spiprj");
            File.WriteAllText(project, string.Format(Project, dir, ""));

            var exitCode = RunCompiler(out var error, project);
            Assert.True(exitCode == 0, error);

            // Default image name as the encoder's Build command gives it: <project>_SPI.bin beside the project.
            var image = File.ReadAllBytes(Path.Combine(dir, "tiny_SPI.bin"));
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(image, 0, 4));
            Assert.Equal(image.Length - 8, BitConverter.ToInt32(image, 4));
        }

        /// <summary>
        /// A file that is no SPI encoder project, one of another product, and a voice node without the
        /// factor the NY6 reader requires are refused with the invalid-project message (exit code 1),
        /// writing no image; a wrong command line gives the usage (exit code 2).
        /// </summary>
        [Theory]
        [InlineData("not xml", 1)]
        [InlineData("other-product", 1)]
        [InlineData("voice-without-factor", 1)]
        [InlineData("wrong-extension", 2)]
        public void CompilerRefusesBadProject(string kind, int exitCode)
        {
            var dir = NewDir();
            var project = Path.Combine(dir, kind == "wrong-extension" ? "tiny.xml" : "tiny.spiprj");
            var text = string.Format(Project, dir, kind == "voice-without-factor" ? "<Node songFile=\"tone.wav\" ageStamp=\"0\" noiseFilter=\"True\" />" : "");
            if (kind == "not xml")
                text = "not xml";
            else if (kind == "other-product")
                text = text.Replace("product=\"SPI_Encoder\"", "product=\"Other\"");
            File.WriteAllText(project, text);

            Assert.Equal(exitCode, RunCompiler(out var error, project));

            Assert.Contains(exitCode == 1 ? "is not a valid SPI Encoder project file" : "Usage:", error);
            Assert.False(File.Exists(Path.Combine(dir, "tiny_SPI.bin")));
        }

        /// <summary>
        /// Undo of a step edit puts the step table back as the encoder's snapshot holds it: two steps
        /// that the edit had joined into one sentence are again in sentences 0 and 1.
        /// </summary>
        [Fact]
        public void UndoRestoresTheSentenceNumbersOfTheSnapshot()
        {
            var library = typeof(Quaneno.SpiEncoder.Core.SpiEncoderProject).Assembly;
            var project = new Quaneno.SpiEncoder.Core.SpiEncoderProject(Quaneno.Core.ChipSeries.Ny6);
            project.Initialize();
            project.AddStep(0, null);
            project.AddStep(1, null);
            var snapshot = library.GetType("Quaneno.SpiEncoder.Factory.ProjectFactory", true)
                .GetMethod("BackupSteps", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { project.Sentences.Items });

            // The edit: both steps now in sentence 0.
            project.RemoveStep(1);
            project.AddStep(0, null);
            Assert.Equal(new[] { 0, 0 }, project.Sentences.Items.Select(step => step.SentenceNO));

            library.GetType("Quaneno.SpiEncoder.Abstract_StepAction", true)
                .GetMethod("UpdateSteps", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { project, snapshot });

            Assert.Equal(new[] { 0, 1 }, project.Sentences.Items.Select(step => step.SentenceNO));
        }

        /// <summary>
        /// Saving an NY6 project keeps each resource item's own alignment and padding on its node, where
        /// the project reader takes them from.
        /// </summary>
        [Fact]
        public void SavedNy6ProjectKeepsAlignmentAndPaddingOfEachResourceItem()
        {
            var dir = NewDir();
            File.WriteAllBytes(Path.Combine(dir, "data2.bin"), new byte[] { 1, 2, 3, 4 });
            var project = Path.Combine(dir, "tiny.spiprj");
            File.WriteAllText(project, string.Format(Project, dir, "").Replace(
                "<Node songFile=\"" + dir + "/data.bin\" ageStamp=\"0\" />",
                "<Node songFile=\"" + dir + "/data.bin\" ageStamp=\"0\" alignment=\"4\" padding=\"2\" />" +
                "<Node songFile=\"" + dir + "/data2.bin\" ageStamp=\"0\" alignment=\"16\" padding=\"8\" />"));

            var series = Quaneno.SpiEncoder.Core.Factory.ProjectFactory.GetChipSeries(project);
            var spiProject = new Quaneno.SpiEncoder.Core.SpiEncoderProject(series);
            spiProject.Initialize();
            Quaneno.SpiEncoder.Core.Factory.ProjectFactory.XmlDocumentToProject(spiProject, Quaneno.SpiEncoder.Core.Factory.ProjectFactory.ReaderXml(project), series, false);
            var saved = new System.Xml.XmlDocument();
            using (var stream = new MemoryStream())
            {
                spiProject.WriterXmlDocument(stream);
                saved.LoadXml(System.Text.Encoding.UTF8.GetString(stream.ToArray()).TrimStart('\uFEFF'));
            }

            var nodes = saved.SelectNodes("//Section[@name='Resource']/Node");
            Assert.Equal(2, nodes.Count);
            Assert.Equal(new[] { "4", "2", "16", "8" }, new[] {
                ((System.Xml.XmlElement)nodes[0]).GetAttribute("alignment"), ((System.Xml.XmlElement)nodes[0]).GetAttribute("padding"),
                ((System.Xml.XmlElement)nodes[1]).GetAttribute("alignment"), ((System.Xml.XmlElement)nodes[1]).GetAttribute("padding") });
        }
    }
}
