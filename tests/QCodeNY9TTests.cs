using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Core.Service;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// The Q-Code compiler for NY9T bodies, reached as the Q-Code editor's build command reaches
    /// it: 065's QCodeBuilder with the editor's debug-mode build settings and its chip service as
    /// the body filter. The NYASM assembler is an outside program: a portable NYASM folder beside
    /// the library (a version.txt, no program) lets the compiler run up to it.
    /// </summary>
    [Collection("NYASM portable install")]
    public class QCodeNY9TTests
    {
        private const string Options = "[Option]\nICBody = NY9T004A\nClient = Quaneno\nVoltage = 3.0V\n";
        private const string Minimal = Options + "\n[Path]\nPowerOn: PowerOn\n";

        private static IBuildingResult Build(string text, string nyasmVersion, List<string> log, out string dir)
        {
            dir = Path.Combine(Path.GetTempPath(), "qc-ny9t-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "Project.qc");
            File.WriteAllText(file, text);
            var created = !Directory.Exists(PortableNyasm.Dir);
            var aside = PortableNyasm.Dir + ".aside";
            try
            {
                if (nyasmVersion == null && !created)
                {
                    // A portable install left by another run is put aside for this build.
                    Directory.Move(PortableNyasm.Dir, aside);
                }
                if (nyasmVersion != null)
                {
                    Directory.CreateDirectory(PortableNyasm.Dir);
                    File.WriteAllText(Path.Combine(PortableNyasm.Dir, "version.txt"), nyasmVersion + "\nExecutableName = nyasm.exe\n");
                }
                var builder = new QCodeBuilder();
                builder.BuildMessageAdded += (location, severity, message) => log.Add(message);
                var config = PortableNyasm.DebugConfig(dir);
                return builder.Build(file, config);
            }
            finally
            {
                if (created && Directory.Exists(PortableNyasm.Dir))
                {
                    Directory.Delete(PortableNyasm.Dir, true);
                }
                if (Directory.Exists(aside))
                {
                    Directory.Move(aside, PortableNyasm.Dir);
                }
            }
        }

        /// <summary>
        /// Code generation that stops part-way (here at the touch-key debounce alias, which a
        /// project without that option has no value for) fails the build instead of handing on
        /// the cut assembler source as a success.
        /// </summary>
        [Fact]
        public void FailedCodeGenerationFailsTheBuild()
        {
            var log = new List<string>();
            string dir;
            var result = Build(Minimal, "Version = 2.23", log, out dir);
            Assert.Equal(CompileResultCode.Fail, result.Result);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void MinimalProjectCompilesToAssembler()
        {
            var log = new List<string>();
            string dir;
            Build(Minimal, "Version = 2.23", log, out dir);
            var asm = File.ReadAllText(Path.Combine(dir, "build", "Project.asm"));
            Assert.StartsWith("list p=NY9T004A", asm.TrimStart('\uFEFF'));
            Assert.Contains("#include \"_NY9T_REG.h\"", asm);
            Assert.Contains("TIMEBASE\tEQU\t0x200", asm);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void PathJumpsAndPortsReachTheAssemblerSource()
        {
            var log = new List<string>();
            string dir;
            Build(Options + "TouchKeyDebounceInFrame = 2\n\n[Path]\nPowerOn: Idle\nIdle: Idle\n", "Version = 2.23", log, out dir);
            Assert.Empty(log);
            var asm = File.ReadAllText(Path.Combine(dir, "build", "Project.asm"));
            // Port aliases carry the assembler's port names (PA..PF).
            Assert.Contains("PA_BUSYLOW\tEQU\t0x0", asm);
            Assert.Contains("@@PATH_POWERON:\n\tJMP\t\t\t@@PATH_IDLE", asm.Replace("\r\n", "\n"));
            Assert.Contains("@@PATH_IDLE:", asm);
            Assert.EndsWith("end", asm.TrimEnd());
            // The config block file is written beside the assembler source.
            Assert.True(File.Exists(Path.Combine(dir, "build", "ny9t.cb")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void RegisterAssignmentReachesTheAssemblerSource()
        {
            var log = new List<string>();
            string dir;
            Build(Options + "TouchKeyDebounceInFrame = 2\n\n[Path]\nPowerOn: r1 = 3, Idle\nIdle: Idle\n", "Version = 2.23", log, out dir);
            Assert.Empty(log);
            var asm = File.ReadAllText(Path.Combine(dir, "build", "Project.asm"));
            Assert.Contains("@@PATH_POWERON:\n\tRI_DATA\t\tPAGE0, R1, 0x3", asm.Replace("\r\n", "\n"));
            Directory.Delete(dir, true);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("Version = 2.22")]
        public void RefusesWithoutAssembler(string nyasmVersion)
        {
            var log = new List<string>();
            string dir;
            var result = Build(Minimal, nyasmVersion, log, out dir);
            Assert.Equal(CompileResultCode.ErrorOccurred, result.Result);
            Assert.Contains("9T nyasm require version.", log);
            Assert.Empty(Directory.GetFiles(dir, "*.asm", SearchOption.AllDirectories));
            Directory.Delete(dir, true);
        }

        [Theory]
        [InlineData("Colour = Red\n\n[Path]\nPowerOn: PowerOn\n", "Qcbpo comp NY9 option invalid: Colour.")]
        [InlineData("\n[Path]\nStart: Start\n", "Not entry power on path.")]
        [InlineData("\n[Path]\nPowerOn: Missing\n", "Not found identifier: Missing.")]
        public void ErrorsStopBeforeCodeGeneration(string rest, string message)
        {
            var log = new List<string>();
            string dir;
            var result = Build(Options + rest, "Version = 2.23", log, out dir);
            Assert.Equal(CompileResultCode.Failed, result.Result);
            Assert.Contains(message, log);
            Assert.Empty(Directory.GetFiles(dir, "*.asm", SearchOption.AllDirectories));
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A version 4 touch-key layout (one key, enlarge code 0 = Double) has no global enlarge
        /// flag: it is taken from the keys, as for version 5.
        /// </summary>
        [Fact]
        public void T9xVersion4KeyEnlargeSetsEnlargeEnable()
        {
            var values = new[] { 1, 0, 10, 4, 1000, 100, 200, 30, 40, 50, 0, 0, 0, 300, 400, 0, 0, 0 }.Concat(new int[16]);
            var bytes = values.SelectMany(BitConverter.GetBytes).ToArray();

            var info = new Quaneno.QFile.T9xGuiInfo(new BinaryReader(new MemoryStream(bytes)), new Quaneno.Core.RiffChunk(0, bytes.Length, 0, false), 4);

            Assert.Equal(Quaneno.Core.TouchKeyScanTimeFactor.Double, info.KeyInfoList.Single().EnlargeMode);
            Assert.True(info.EnlargeEnable);
        }
    }
}
