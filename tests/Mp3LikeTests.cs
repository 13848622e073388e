using System;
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
        private static readonly string NyasmDir =
            Path.Combine(Path.GetDirectoryName(new Uri(typeof(BuildService).Assembly.CodeBase).LocalPath), "NYASM");

        private static string NewDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mp3like-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The export command's job: the chip family's project option takes the window's main
        /// volume, the project service fills the family's stored template (written and kept
        /// encrypted on first use) with the chip body, the volume and the clips and saves it as a
        /// .qc; the import command reads the saved project back in as the family's template. NY4
        /// carries the volume as its PWM current, NY5+ as Vol in the Initial path.
        /// </summary>
        [Theory]
        [InlineData(NyChipFamily.Ny4A, NyOtpId.Ny4P065C, "ICBody = NY4P065C", "PWM Current = Normal", "Initial:X0 = 0,X1 = 1")]
        [InlineData(NyChipFamily.IxbeZo, NyOtpId.Ny5Q026A, "ICBody = NY5Q026A", "PWM Current = Large", "Initial:X0 = 0,X1 = 1,Vol = 2")]
        public void ProjectIsCreatedAndSavedAsTheExportCommandDoes(NyChipFamily family, NyOtpId otpId, string body, string option, string initial)
        {
            var projectService = new ProjectService();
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
            string template = PathInfoUtils.GetConfigPath(family);
            File.Delete(template);
            string qc = Path.Combine(dir, "Song.qc");

            Assert.True(projectService.ExportProject(config, qc, out _));

            string[] lines = File.ReadAllLines(qc).Select(l => l.Trim()).ToArray();
            Assert.Contains(lines, l => string.Equals(l, body, StringComparison.OrdinalIgnoreCase));
            Assert.Contains(option, lines);
            Assert.Contains(lines, l => l.StartsWith("V0 = " + Path.Combine(Path.GetTempPath(), "Hello_tmp1.wav")));
            Assert.Contains(initial, lines);
            Assert.DoesNotContain("ICBody", File.ReadAllText(template));

            Assert.True(projectService.ImportProject(family, qc));
            FileUtility.DecryptFile(template, out string plain);
            Assert.Equal(File.ReadAllText(qc), File.ReadAllText(plain));
            File.Delete(plain);
            File.Delete(template);
        }

        /// <summary>
        /// The import dialog keeps a chosen project only when it is for the family's bodies (the
        /// VALRATRA family's are named NY7...).
        /// </summary>
        [Theory]
        [InlineData("NY7C520A", true)]
        [InlineData("NY6C345A", false)]
        public void ImportAcceptsOnlyProjectsOfTheFamily(string body, bool accepted)
        {
            string qc = Path.Combine(NewDirectory(), "Song.qc");
            File.WriteAllText(qc, "[Option]\nICBody = " + body + "\nClient = Quaneno\nVoltage = 3.0V\n\n[Path]\nPowerOn: PowerOn\n");

            Assert.Equal(accepted, new ProjectService().ParserProjectFile(NyChipFamily.Ny7A, qc, out string message));
            Assert.Equal(accepted, message == string.Empty);
        }

        [Theory]
        [InlineData("PowerOn: PowerOn\n", ResultType.Success, null)]
        [InlineData("PowerOn: Missing\n", ResultType.Error, "Not found identifier: Missing")]
        public void ProjectIsBuiltThroughTheQCodeCompiler(string path, ResultType expected, string error)
        {
            string dir = NewDirectory();
            string qc = Path.Combine(dir, "Song.qc");
            File.WriteAllText(qc, "[Option]\nICBody = NY4B105A\nClient = Quaneno\nVoltage = 3.0V\n\n[Path]\n" + path);
            // The compiler asks the tool registry for NYASM, here a portable folder beside the
            // library; its program is not in the tree, so nothing is assembled and no bin comes.
            bool created = !Directory.Exists(NyasmDir);
            AbstractBuildResult result;
            try
            {
                if (created)
                {
                    Directory.CreateDirectory(NyasmDir);
                    File.WriteAllText(Path.Combine(NyasmDir, "version.txt"), "Version = 2.23\nExecutableName = nyasm.exe\n");
                }
                result = new BuildService().Build(new BuildConfig
                {
                    ProjectFilePath = qc,
                    BinFilePath = Path.Combine(dir, "Song_out.bin"),
                    NyChipFamily = NyChipFamily.Ny4A,
                    IcBody = NyOtpId.Ny4P065C,
                });
            }
            finally
            {
                if (created)
                    Directory.Delete(NyasmDir, true);
            }

            Assert.IsType<QCodeBuildResult>(result);
            Assert.Equal(expected, result.Result);
            Assert.Equal(qc, result.ProjectFilePath);
            if (error == null)
                Assert.Empty(result.Errors);
            else
                Assert.Contains(result.Errors, e => e.FileName == qc && e.Message.Contains(error));
        }
    }
}
