using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.QCode;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Core.Service;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Service;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The Q-Code editor's open and build jobs without its WPF window: File > Open loads the project
    /// into the DataService; Build runs the BuildService's own builder with the config it makes (the
    /// line its worker thread runs before handing the result to the WPF dispatcher), in the editor's
    /// debug mode, which keeps the intermediate files in the project folder. The build log is what
    /// the build message view shows; its summary texts (MessageService) hold WPF types, not read here.
    /// </summary>
    [Collection("NYASM portable install")]
    public class QCodeEditorTests
    {
        [Fact]
        public void OpenedProjectIsBuiltForItsChipAndReportsItsMessages()
        {
            string dir = Path.Combine(Path.GetTempPath(), "qcedit-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Song.qc");
            File.WriteAllText(file, "[Option]\nICBody = NY4B105A\nClient = Quaneno\nVoltage = 3.0V\n\n[Path]\nPowerOn: PowerOn\n");
            IDisposable nyasm = null;
            try
            {
                // Open: File > Open loads the project of the file. (Its content comes from the
                // editor parser's next pass.)
                var data = new DataService();
                data.LoadProject(file);
                Assert.Equal(file, data.CurrentProject.FileName);

                // Build: as BuildService.Build sets its project and its worker runs the builder.
                nyasm = PortableNyasm.Install("Version = 2.23\nExecutableName = nyasm.exe\n");
                ApplicationSetting.AsDebugMode = true;
                var build = new BuildService();
                typeof(BuildService).GetProperty("CurrentProject").SetValue(build, data.CurrentProject);
                var log = new List<string>();
                build.Builder.LogMessage += log.Add;
                var result = build.Builder.Build(data.CurrentProject.FileName, build.CreateConfig(new ChipService()));

                string asm = Directory.GetFiles(Path.Combine(dir, "build"), "*.asm").Single();
                Assert.Equal("list p=NY4B105A,unlockrsvmem,c=off,m=y", File.ReadLines(asm).First().TrimStart('\uFEFF'));
                // The log the build message view shows, up to where the assembler (outside
                // program, absent here) takes over.
                Assert.Equal(new[] { "Encoding data.", "Validating.", "Build references.", "Flow codegen start.", "Flow codegen completed." }, log);
                Assert.DoesNotContain(result.Messages, m => m.Severity == Quaneno.Core.MessageSeverity.Error);
            }
            finally
            {
                ApplicationSetting.AsDebugMode = false;
                nyasm?.Dispose();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The Echo rows of the Sound Effect dialog: a total echo length (delay x repeats) over
        /// 800 ms allows only 8 kHz, so a row at 16 kHz whose repeats make it longer falls to
        /// 8 kHz, the rate the dialog then writes.
        /// </summary>
        [Fact]
        public void EchoLongerThan800msDropsA16kHzRowTo8kHz()
        {
            var echo = new Quaneno.QCode.Wpf.ViewModel.Option.SoundEffect.EchoModel { SamplingRate = 16000 };
            echo.DelayTime = 300;
            Assert.Equal(16000, echo.SamplingRate);

            echo.RepeatTimes = 3;

            Assert.False(echo.Enabled_10K);
            Assert.Equal(8000, echo.SamplingRate);
        }

        /// <summary>
        /// The NY9T Direct Key dialog of a project: a GPIO pin turned to input gets the input type
        /// FALL, which its input-type cell offers, so a click steps through the offered types and
        /// comes back to it.
        /// </summary>
        [Fact]
        public void NY9TPinTurnedToInputOffersTheInputTypeItGets()
        {
            var project = new Quaneno.QCode.Project.DefaultProject(ParserService.Parse(Path.Combine(Path.GetTempPath(), "test.qc"),
                "[Option]\nICBody = NY9T004A\nClient = Quaneno\n").ParseInfo);
            var vm = Quaneno.QCode.Wpf.ViewModel.DirectKey.NY9T.NY9TDirectViewModel.CreateViewModelCollection(project);
            var pin = vm.Pins.OfType<Quaneno.QCode.Wpf.ViewModel.DirectKey.NY9T.NY9TIOViewModel_EF>().First();

            pin.Mode.Current = Quaneno.QCode.Core.IOPinUsedType.Gpio;
            pin.Direct.Current = Quaneno.QCode.Core.IOPinUsedType.GpioOutput;
            pin.Direct.Current = Quaneno.QCode.Core.IOPinUsedType.GpioInput;

            Assert.Equal(Quaneno.QCode.Core.IOArgumentType.FALL, pin.InputType.Current);
            Assert.Contains(pin.InputType.Current, pin.InputType.Options);
            for (int i = 0; i < pin.InputType.Options.Length; i++)
                pin.InputType.Next();
            Assert.Equal(Quaneno.QCode.Core.IOArgumentType.FALL, pin.InputType.Current);
        }

        [Fact]
        public void ABodyWithNoCompilerPluginKeepsTheDefaultKeywordsAndGetsNoAutoComplete()
        {
            var keywords = new KeywordInfoProvider();
            keywords.SetBody("NY2A001A");
            Assert.Equal(Quaneno.Core.ChipFamily.NY2A, keywords.Body.Family);
            Assert.Null(new Quaneno.QCode.IntelliSense.AutoCompleteInfoProvider().GetProvider(keywords.Body));
        }
    }
}
