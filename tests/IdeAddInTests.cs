using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Debugger.DebugInfomation;
using Miviria.AsmNy9TBinding;
using Miviria.ValneBex.BuildWorker;
using Miviria.ValneBex.BuildWorker.DaldeLin;
using Miviria.ValneBex.Debugging;
using Miviria.ValneBex.Device;
using Miviria.ValneBex.Project;
using Miviria.ValneBex.ResourceManager;
using Miviria.ValneBex.ResourceManager.FileInformation;
using Miviria.ValneBex.ResourceManager.VoiceConverter;
using Quaneno.Core;
using Quaneno.Core.Getopt;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The IDE add-ins (002/014 debugger, 010 build worker, 011 device, 015 resource manager,
    /// 016-018 chip configuration views) run through their own classes as the host stand-in
    /// (stubs/MiviriaHost) calls them.
    /// </summary>
    [Collection("NYASM portable install")]
    public class IdeAddInTests : IDisposable
    {
        private const string Source = "start:\n\tMVLA\t5\n\tMVAM\t0x10\n\tNOP\n\tJMP\tstart\n";

        private readonly string dir = Path.Combine(Path.GetTempPath(), "ide-" + Guid.NewGuid().ToString("N"));

        public IdeAddInTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private class ErrorLogger : ILogger
        {
            public readonly List<string> Errors = new List<string>();

            public void Initialize(EventSource eventSource)
            {
                eventSource.ErrorRaised += (sender, e) => Errors.Add(e.Message);
            }
        }

        private string Write(string name, string text)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void DebuggerReadsAssemblerDebugInfoAndSetsBreakpointOnNoDevice()
        {
            // An ELF-family body: the assembler's -g output holds the line table the debugger reads.
            var src = Write("t.asm", Source);
            Assert.Equal(0, new Quaneno.Assembly.Cmd.Runner(new NullWriter()).Run(new[] { "-p", "NY6C345A", "-g", "-o", Path.Combine(dir, "t.elf"), src }));
            var projectFile = Write("t.prj", "<Project><PropertyGroup><ChipId>NY6C345A</ChipId><EntryPath>t.asm</EntryPath></PropertyGroup></Project>");
            ProjectService.OpenSolution = new Solution { StartupProject = new AsmNy9TLanguageBinding().LoadProject(projectFile, "t") };

            // The provider the debugger picks for the body reads the file: line 2 (MVLA) is at PC 0.
            IDebugInformationProvider provider = DebugInfomationFactory.CreateDebugInformationProvider("NY6C345A");
            Assert.True(provider.ParseDebugInformation(Path.Combine(dir, "t.elf")));
            int fileIndex;
            int[] pcs;
            Assert.True(provider.GetFileIndexByFileName(src, out fileIndex));
            Assert.True(provider.GetPcBySourceLine(fileIndex, 2, out pcs));
            Assert.Equal(new[] { 0 }, pcs);

            // The breakpoint on that line (0-based 1) goes to the ICE through the device add-in,
            // whose emulators (stand-ins) answer that no device is there.
            var bookmark = new BreakpointBookmark(src, null, 1, 0, true);
            Assert.False(DebuggerService.CurrentDebugger.AddBreakpoint(bookmark));
            Assert.False(DeviceService.IsAnyDeviceConnected);
        }

        [Fact]
        public void BuildWorkerBuildsProjectUpToTheAssembler()
        {
            var job = new BuildJob();
            job.Properties["BodyName"] = "NY4B105A";
            job.Properties["ProjectName"] = "t.prj";
            job.Properties["ProjectDir"] = dir;
            job.Properties["ClientName"] = "Quaneno";
            job.Properties["ConfigFilePath"] = Write("t.cb", "");
            job.Properties["EntryPath"] = Write("t.asm", Source);
            job.Properties["ProgramChecksum"] = "";
            job.Properties["CodeChecksum"] = "";
            var logger = new ErrorLogger();
            IDaldeLin builder = QuanenoBuilderFactory.CreateBuilder(job, logger);

            // The assembler is outside code the tool registry looks for (a portable NYASM folder
            // beside the library, or an installed copy); without it the build stops with E0080
            // after the body, project, client and config block checks passed.
            Assert.False(builder.Build());
            Assert.Equal(new[] { "E0080" }, logger.Errors);
        }

        [Fact]
        public void ResourceManagerConvertsVoiceUpToTheMissingCodecTables()
        {
            const int rate = 16000;
            var samples = Enumerable.Range(0, rate / 2).Select(i => (short)(12000 * Math.Sin(2 * Math.PI * 440 * i / rate))).ToArray();
            var wav = Path.Combine(dir, "voice.wav");
            TestWave.Write(wav, rate, samples);
            var info = new VoiceFileInformation("Voice1", wav, dir, rate, VoiceEncodingFactor.Sample11_51952Hz, NY4VoiceFrameSize.FrameSize32, false, false, 0);

            // The converter hands a copy of the wave to the NY5 encoder, whose quantization tables
            // are not in the source: it reports the encoding error and keeps no encoded data.
            Assert.Equal(ResourceManagerErrorMsg.VoiceConvertError, new VoiceConverterNy5().Convert(info));
            Assert.Null(info.EncodedData);
            Assert.False(File.Exists(Path.Combine(dir, "voice.v5x")));
        }

        [Fact]
        public void DeviceConvertsNy5IceRomRecord()
        {
            // One 34-byte record of the ICE's ROM read (32 data bytes, 2 extra-bit bytes) gives 32
            // bytes: each word 0x3FF as 0xFF, 0x03.
            var ny5 = IceMemoryDataProcessorFactory.CreateIceMemoryDataProcessor(null, "ny5c185b");
            var receive = Enumerable.Repeat((byte)0x3F, 32).Concat(new byte[2]).ToArray();
            byte[] rom;
            Assert.True(ny5.UpdateRomData(receive));
            Assert.True(ny5.GetRomData(out rom));
            Assert.Equal(Enumerable.Repeat(new byte[] { 0xFF, 0x03 }, 16).SelectMany(b => b), rom);
        }

        [Fact]
        public void DeviceConvertsEveryNy8IceRomWord()
        {
            var ny8 = IceMemoryDataProcessorFactory.CreateIceMemoryDataProcessor(null, "ny8a051a");
            byte[] rom;
            Assert.True(ny8.UpdateRomData(new byte[] { 0x00, 0xFF, 0x00, 0xFF, 0x00, 0xFF, 0x00, 0xFF }));
            Assert.True(ny8.GetRomData(out rom));
            Assert.Equal(new byte[] { 0x00, 0x3F, 0x00, 0x3F, 0x00, 0x3F, 0x00, 0x3F }, rom);
        }

        [Fact]
        public void DeviceShowsPortsOfTheNewNy4Body()
        {
            // The body changes from an NY4B (ports A and B) to an NY4A (port A alone).
            IceRegister[] ports;
            IceMemoryDataProcessorFactory.CreateIceMemoryDataProcessor(null, "ny4b105a");
            var ny4a = IceMemoryDataProcessorFactory.CreateIceMemoryDataProcessor(null, "ny4a008a");
            Assert.True(ny4a.GetRegisterGroup(IceRegisterType.Port, out ports));
            Assert.Equal(new[] { "PA" }, ports.Select(r => r.Name));
        }

        [Fact]
        public void ConfigOptionPagesReadAndWriteChipOptions()
        {
            // The option pages of the wizards (their chip pages use WPF brushes, which Mono lacks):
            // each loads the body's options, takes an edit as the view's binding sets it and
            // saves it into the body when the wizard finishes.
            var ny4 = (NY4MaskRom)MaskRomManager.GetBody("NY4B105A");
            object page = OptionPage(typeof(Miviria.Config.Ny4.ViewModel.WizardViewModel), ny4);
            Assert.Equal("V3_0", page.GetType().GetProperty("Voltage").GetValue(page).ToString());
            Save(page, "Voltage", "V4_5");
            Assert.Equal(VddVoltage.HighVdd, ny4.Vdd);

            var ny5 = (NY5MaskRom)MaskRomManager.GetBody("NY5C185B");
            Save(OptionPage(typeof(Miviria.Config.Ny5.ViewModel.WizardViewModel), ny5), "Clock", "C2M");
            Assert.Equal(SystemClock.C2M, ny5.SystemClock);

            var ny7 = (NY7MaskRom)MaskRomManager.GetBody("NY7C520A");
            Save(OptionPage(typeof(Miviria.Config.Valratra.ViewModel.WizardViewModel), ny7), "Clock", "C4M");
            Assert.Equal(SystemClock.C4M, ny7.SystemClock);
        }

        private static object OptionPage(Type wizard, IMaskRom rom)
        {
            return Activator.CreateInstance(wizard.Assembly.GetType(wizard.Namespace + ".OptionPageViewModel"),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { rom }, null);
        }

        /// <summary>Sets a page's option as the view's binding does, then saves the page.</summary>
        private static void Save(object page, string name, string value)
        {
            var property = page.GetType().GetProperty(name);
            property.SetValue(page, Enum.Parse(property.PropertyType, value));
            page.GetType().GetMethod("Save").Invoke(page, null);
        }
    }
}
