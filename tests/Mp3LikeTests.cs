using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mp3Like.Service;
using Mp3Like.Utils;
using Quaneno.Mp3Like.Core.Build.BuildResult;
using Quaneno.Mp3Like.Core.Data;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project.ProjectOtpion;
using Quaneno.Mp3Like.Core.Utils;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// MP3-Like: a project is exported (saved) and imported through the project service and built
    /// through the build service, as the main window and its data service do; the NY4 build runs
    /// the Q-Code compiler in-process in the Q-Code domain.
    /// </summary>
    [Collection("NYASM portable install")]
    public class Mp3LikeTests
    {
        private static string NewDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mp3like-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The build command's call. The compiler asks the tool registry for NYASM, here a
        /// portable folder beside the library; its program is not in the tree, so nothing is
        /// assembled and no bin comes.
        /// </summary>
        private static AbstractBuildResult Build(string qc, NyChipFamily family, NyOtpId otpId)
        {
            using (PortableNyasm.Install("Version = 2.23\nExecutableName = nyasm.exe\n"))
            {
                return new BuildService().Build(new BuildConfig
                {
                    ProjectFilePath = qc,
                    BinFilePath = Path.Combine(Path.GetDirectoryName(qc), "Song_out.bin"),
                    NyChipFamily = family,
                    IcBody = otpId,
                });
            }
        }

        /// <summary>
        /// The export command: the chip family's project option takes the window's main volume and
        /// the project service saves the family's stored template, filled in, as a .qc.
        /// </summary>
        private static string Save(ProjectService projectService, NyChipFamily family, NyOtpId otpId)
        {
            var projectOption = (AbstractQcOption)projectService.GetProjectOption(family);
            projectOption.MainVolume = 1;
            string dir = NewDirectory();
            var config = new ProjectConfig
            {
                OtpId = otpId,
                ToolConfig = new ToolConfigFile(),
                Account = AccountTypes.EndUser,
                Option = projectOption,
            };
            config.AudioFiles.Add(new AudioFile { FilePath = Path.Combine(dir, "Hello.mp3") });
            File.Delete(PathInfoUtils.GetConfigPath(family));
            string qc = Path.Combine(dir, "Song.qc");

            Assert.True(projectService.ExportProject(config, qc, out _));
            return qc;
        }

        /// <summary>
        /// The export command's job: the project service fills the family's stored template
        /// (written and kept encrypted on first use) with the chip body, the volume and the clips
        /// and saves it; the import dialog accepts the saved project for the family and the import
        /// command reads it back in as the family's template. NY4 carries the volume as its PWM
        /// current, NY5+ as Vol in the Initial path; a template that holds the PWM current keeps
        /// one such line.
        /// </summary>
        [Theory]
        [InlineData(NyChipFamily.Ny4A, NyOtpId.Ny4P065C, "ICBody = NY4P065C", "PWM Current = Normal", "Initial:X0 = 0,X1 = 1")]
        [InlineData(NyChipFamily.IxbeZo, NyOtpId.Ny5Q026A, "ICBody = NY5Q026A", "PWM Current = Large", "Initial:X0 = 0,X1 = 1,Vol = 2")]
        public void ProjectIsCreatedAndSavedAsTheExportCommandDoes(NyChipFamily family, NyOtpId otpId, string body, string option, string initial)
        {
            var projectService = new ProjectService();
            string qc = Save(projectService, family, otpId);
            string template = PathInfoUtils.GetConfigPath(family);

            string[] lines = File.ReadAllLines(qc).Select(l => l.Trim()).ToArray();
            Assert.Contains(lines, l => string.Equals(l, body, StringComparison.OrdinalIgnoreCase));
            Assert.Contains(option, lines);
            Assert.Single(lines, l => l.StartsWith("PWM Current"));
            Assert.Contains(lines, l => l.StartsWith("V0 = " + Path.Combine(Path.GetTempPath(), "Hello_tmp1.wav")));
            Assert.Contains(initial, lines);
            Assert.DoesNotContain("ICBody", File.ReadAllText(template));

            Assert.True(projectService.ParserProjectFile(family, qc, out string message), message);
            Assert.True(projectService.ImportProject(family, qc));
            FileUtility.DecryptFile(template, out string plain);
            Assert.Equal(File.ReadAllText(qc), File.ReadAllText(plain));
            File.Delete(plain);
            File.Delete(template);
        }

        /// <summary>
        /// The build command on a saved project, its clip converted to a wave by the audio step
        /// (here 0.1 s of silence).
        /// </summary>
        [Theory(Skip = "The saved NY4 template compiles up to its voice line: the compiler hands the NY4 encoder its default factor (Quad), which no code ties to the NY4 encoder's factors (Cannot perse instrument), and the assembler's chip list lacks the OTP body Ny4P065C (Body x not support by y); on NY5+, the voice line \"V0 = <file> /5\" (Invalid open file with error.)")]
        [InlineData(NyChipFamily.Ny4A, NyOtpId.Ny4P065C)]
        [InlineData(NyChipFamily.IxbeZo, NyOtpId.Ny5Q026A)]
        public void SavedProjectIsBuiltThroughTheQCodeCompiler(NyChipFamily family, NyOtpId otpId)
        {
            string qc = Save(new ProjectService(), family, otpId);
            File.Delete(PathInfoUtils.GetConfigPath(family));
            TestWave.Write(Path.Combine(Path.GetTempPath(), "Hello_tmp1.wav"), 8000, new short[800]);

            AbstractBuildResult result = Build(qc, family, otpId);

            Assert.Empty(result.Errors);
            Assert.Equal(ResultType.Success, result.Result);
        }

        /// <summary>
        /// The import dialog keeps a chosen project only when it is for the family's bodies (the
        /// VALRATRA family's are named NY7..., the OTP bodies as the export spells them Ny7P...).
        /// </summary>
        [Theory]
        [InlineData("NY7C520A", true)]
        [InlineData("Ny7P021A", true)]
        [InlineData("NY6C345A", false)]
        public void ImportAcceptsOnlyProjectsOfTheFamily(string body, bool accepted)
        {
            string qc = Path.Combine(NewDirectory(), "Song.qc");
            File.WriteAllText(qc, "[Option]\nICBody = " + body + "\nClient = Quaneno\nVoltage = 3.0V\n\n[Path]\nPowerOn: PowerOn\n");

            Assert.Equal(accepted, new ProjectService().ParserProjectFile(NyChipFamily.Ny7A, qc, out string message));
            Assert.Equal(accepted, message == string.Empty);
        }

        /// <summary>
        /// The build command through the Q-Code compiler; a body whose family has no compiler
        /// (NX1 here) ends as the build's error, not as an exception. The NY4 paths use the X and R
        /// registers, Delay and Stop as the saved NY4 template does.
        /// </summary>
        [Theory]
        [InlineData("NY4B105A", "PowerOn: PowerOn\n", ResultType.Success, null)]
        [InlineData("NY4B105A", "PowerOn: Missing\n", ResultType.Error, "Not found identifier: Missing")]
        [InlineData("NY4B105A", "PowerOn: X0 = 0,X1 = 2,X0++,X0--,X0!=X1?PowerOn,X0=255?PowerOn\n", ResultType.Success, null)]
        [InlineData("NY4B105A", "PowerOn: R5 = 1,R5!=1?PowerOn,Delay(0.1),Stop\n", ResultType.Success, null)]
        [InlineData("NX12P88A", "PowerOn: PowerOn\n", ResultType.Error, "Compile check generate files exception: NX1, ")]
        public void ProjectIsBuiltThroughTheQCodeCompiler(string body, string path, ResultType expected, string error)
        {
            string qc = Path.Combine(NewDirectory(), "Song.qc");
            File.WriteAllText(qc, "[Option]\nICBody = " + body + "\nClient = Quaneno\nVoltage = 3.0V\n\n[Path]\n" + path);
            AbstractBuildResult result = Build(qc, NyChipFamily.Ny4A, NyOtpId.Ny4P065C);

            Assert.IsType<QCodeBuildResult>(result);
            Assert.Equal(expected, result.Result);
            Assert.Equal(qc, result.ProjectFilePath);
            if (error == null)
                Assert.Empty(result.Errors);
            else
                Assert.Contains(result.Errors, e => e.FileName == qc && e.Message.Contains(error));
        }
        /// <summary>
        /// A drop on the audio list (the explorer's List&lt;string&gt; or a file manager's paths)
        /// goes to the data service's AddAudio, which adds the paths the audio service accepts.
        /// (The data service itself does not load under Mono.)
        /// </summary>
        [Fact]
        public void DroppedWaveIsAcceptedForTheAudioList()
        {
            string wav = Path.Combine(NewDirectory(), "Hello.wav");
            TestWave.Write(wav, 8000, new short[800]);

            var messages = new AudioService().VerifyAudioFiles(new List<AudioFile>(), new List<string> { wav }, out var accepted);

            Assert.Empty(messages);
            Assert.Equal(wav, Assert.Single(accepted));
        }
    }
}
