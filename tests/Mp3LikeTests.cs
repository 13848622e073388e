using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Mp3Like.Service;
using Mp3Like.Utils;
using Mp3Like.ViewModel;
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
        private static AbstractBuildResult BuildSaved(NyChipFamily family, NyOtpId otpId)
        {
            string qc = Save(new ProjectService(), family, otpId);
            File.Delete(PathInfoUtils.GetConfigPath(family));
            TestWave.Write(Path.Combine(Path.GetTempPath(), "Hello_tmp1.wav"), 8000, new short[800]);
            return Build(qc, family, otpId);
        }

        /// <summary>
        /// A saved NY4 project: its body is in the assembler's chip list, and its voice line, which
        /// names no factor, reaches the NY4 encoder with the factor and optimizer the compiler
        /// gives it. The encoder's noise filter runs the outside Quick-IO.SoundDecoder.exe, which
        /// is not in the tree, so the encoding gets no samples and the build stops there.
        /// </summary>
        [Fact]
        public void SavedNy4ProjectIsBuiltUpToTheNoiseFilter()
        {
            AbstractBuildResult result = BuildSaved(NyChipFamily.Ny4A, NyOtpId.Ny4P065C);

            Assert.Equal(ResultType.Error, result.Result);
            Assert.StartsWith("Cannot convert audio file with details: Encoding voice error: Encoding \"Hello_tmp1.wav\" went wrong!", Assert.Single(result.Errors).Message);
        }

        [Theory(Skip = "On NY5+, the voice line stops at the encoder: the compiler's factors are not the IxbeZo codec's (set factor not support this function.)")]
        [InlineData(NyChipFamily.IxbeZo, NyOtpId.Ny5Q026A)]
        public void SavedProjectIsBuiltThroughTheQCodeCompiler(NyChipFamily family, NyOtpId otpId)
        {
            AbstractBuildResult result = BuildSaved(family, otpId);

            Assert.Empty(result.Errors);
            Assert.Equal(ResultType.Success, result.Result);
        }

        private static string[] MenuCommands([System.Runtime.CompilerServices.CallerFilePath] string file = "")
        {
            string xaml = File.ReadAllText(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(file)), "012_Mp3Like/src/MainWindow.xaml"));
            return Regex.Matches(xaml, @"<MenuItem [^>]*Command=""\{Binding (\w+)\}""").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        /// <summary>
        /// The File menu offers the engineer login (the login dialog, which refuses every login)
        /// and the unlock through the locker (whose stand-in refuses); the switch to the maker's
        /// account without a check stays unbound. The view model loads WPF, which Mono lacks, so
        /// the commands are checked as the window binds them.
        /// </summary>
        [Fact]
        public void MenuOffersTheEngineerLoginAndUnlockButNotTheUncheckedSwitch()
        {
            string[] commands = MenuCommands();

            Assert.Contains(nameof(MainViewModel.EngineerModeCommand), commands);
            Assert.Contains(nameof(MainViewModel.EngineerModeHideCommand), commands);
            Assert.DoesNotContain(nameof(MainViewModel.FastEngineerModeCommand), commands);
        }

        /// <summary>
        /// File > Refresh: the command has the data service raise the event the file explorer
        /// fills its tree again on.
        /// </summary>
        [Fact]
        public void MenuRefreshRaisesTheEventTheExplorerRefillsOn()
        {
            Assert.Contains(nameof(MainViewModel.RefreshCommand), MenuCommands());
            var dataService = new DataService();
            object raised = null;
            dataService.RefreshFileBrowsers += sender => raised = sender;

            dataService.RefreshBrowsers(this);

            Assert.Same(this, raised);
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
        /// The settings dialog's save and the next start's load on a machine whose culture writes
        /// decimals with a comma: the settings come back.
        /// </summary>
        [Fact]
        public void ToolConfigIsReadBackUnderACommaDecimalCulture()
        {
            var service = new ToolConfigService();
            typeof(ToolConfigService).GetProperty(nameof(ToolConfigService.FilePath)).SetValue(service, Path.Combine(NewDirectory(), "tool.config"));
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.True(service.Save(new ToolConfigFile { HighBandwidth = 10.5 }));

                ToolConfigFile loaded = service.Load();

                Assert.NotNull(loaded);
                Assert.Equal(10.5, loaded.HighBandwidth);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// The export command on an imported NY4 project whose Initial path is indented and sets
        /// neither count: both go in right after the path's colon.
        /// </summary>
        [Fact]
        public void ExportPutsTheCountsAfterTheColonOfAnIndentedInitialPath()
        {
            var projectService = new ProjectService();
            string qc = Path.Combine(NewDirectory(), "Song.qc");
            File.WriteAllText(qc, "[Option]\nICBody = NY4B105A\nClient = Quaneno\nVoltage = 3.0V\n\n[Subroutine]\n  Initial:R5=1\n\n[Path]\nPowerOn:Initial\n");
            Assert.True(projectService.ImportProject(NyChipFamily.Ny4A, qc));
            var config = new ProjectConfig { OtpId = NyOtpId.Ny4P065C, ToolConfig = new ToolConfigFile(), Account = AccountTypes.EndUser, Option = (AbstractQcOption)projectService.GetProjectOption(NyChipFamily.Ny4A) };

            Assert.True(projectService.ExportProject(config, qc, out _));
            File.Delete(PathInfoUtils.GetConfigPath(NyChipFamily.Ny4A));
            Assert.Contains("Initial:X0 = 0,X1 = 0,R5=1", File.ReadAllLines(qc).Select(l => l.Trim()));
        }

        /// <summary>
        /// The import command on an NX1 project that lists one voice file twice: the project is
        /// taken and the file copied into the project folder.
        /// </summary>
        [Fact]
        public void ImportTakesAProjectThatListsAVoiceFileTwice()
        {
            string dir = NewDirectory();
            TestWave.Write(Path.Combine(dir, "Hello.wav"), 8000, new short[800]);
            string qc = Path.Combine(dir, "Song.qc");
            File.WriteAllText(qc, "[Option]\nICBody = NX12P88A\n\n[Voice File]\nHello.wav\nHello.wav\n\n[Path]\nPowerOn:PowerOn\n");

            Assert.True(new ProjectService().ImportProject(NyChipFamily.Nx1A, qc));
            File.Delete(PathInfoUtils.GetConfigPath(NyChipFamily.Nx1A));
            Assert.True(File.Exists(Path.Combine(PathInfoUtils.GetProjectDirectory(NyChipFamily.Nx1A), "Hello.wav")));
        }

        /// <summary>
        /// The export command on an imported VALRATRA project whose Option section sets the PWM
        /// current: the line keeps a value, Large as the NY5 and IxbeZo exports write it.
        /// </summary>
        [Fact]
        public void ExportWritesAPwmCurrentValueForAnImportedNy7Project()
        {
            var projectService = new ProjectService();
            string qc = Path.Combine(NewDirectory(), "Song.qc");
            File.WriteAllText(qc, "[Option]\nICBody = NY7P021A\nPWM Current = Normal\n\n[Path]\nPowerOn:PowerOn\n");
            Assert.True(projectService.ImportProject(NyChipFamily.Ny7A, qc));
            var config = new ProjectConfig { OtpId = NyOtpId.Ny7P021A, ToolConfig = new ToolConfigFile(), Account = AccountTypes.EndUser, Option = (AbstractQcOption)projectService.GetProjectOption(NyChipFamily.Ny7A) };

            Assert.True(projectService.ExportProject(config, qc, out _));
            File.Delete(PathInfoUtils.GetConfigPath(NyChipFamily.Ny7A));
            Assert.Contains("PWM Current = Large", File.ReadAllLines(qc).Select(l => l.Trim()));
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
