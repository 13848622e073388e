using System;
using System.IO;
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
    /// MP3-Like: a project is exported (saved) through the project service and built through the
    /// build service, as the main window's data service does; the NY4 build runs the Q-Code
    /// compiler in-process in the Q-Code domain.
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

        [Fact]
        public void ExportKeepsTheChipTemplateEncrypted()
        {
            var projectService = new ProjectService();
            var option = (AbstractQcOption)projectService.GetProjectOption(NyChipFamily.Ny4A);
            option.MainVolume = 1;
            var config = new ProjectConfig
            {
                OtpId = NyOtpId.Ny4P065C,
                ToolConfig = new ToolConfigFile(),
                Account = AccountTypes.EndUser,
                Option = option,
            };
            string template = PathInfoUtils.GetConfigPath(NyChipFamily.Ny4A);
            File.Delete(template);

            // The .qc itself is filled through the Q-Code editor's parser (074), whose generated
            // tables are not in the source: only the stored template is checked here.
            projectService.ExportProject(config, Path.Combine(NewDirectory(), "Song.qc"), out _);

            Assert.DoesNotContain("ICBody", File.ReadAllText(template));
            FileUtility.DecryptFile(template, out string plain);
            Assert.Contains("ICBody = NY4B105A", File.ReadAllLines(plain));
            File.Delete(plain);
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
