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
    /// The Q-Code compiler for VALRATRA (NY7) bodies, reached as the Q-Code editor's build command
    /// reaches it: 065's QCodeBuilder with the editor's debug-mode build settings and its chip
    /// service as the body filter. The NYASM assembler is an outside program: a portable NYASM
    /// folder beside the library (a version.txt, no program) lets the compiler run up to it.
    /// </summary>
    [Collection("NYASM portable install")]
    public class QCodeValratraTests
    {
        private const string Minimal = "[Option]\nICBody = NY7C520A\nClient = Quaneno\nVoltage = 3.0V\n\n[Path]\nPowerOn: PowerOn\n";

        private static IBuildingResult Build(string text, string nyasmVersion, List<string> log, out string dir)
        {
            dir = Path.Combine(Path.GetTempPath(), "qc-ny7-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "Project.qc");
            File.WriteAllText(file, text);
            var created = !Directory.Exists(PortableNyasm.Dir);
            try
            {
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
            }
        }

        [Fact]
        public void MinimalProjectCompilesToAssembler()
        {
            var log = new List<string>();
            string dir;
            var result = Build(Minimal, "Version = 2.23", log, out dir);
            // The compiler writes the assembler source for the body; the build then stops where
            // the assembler's listing is missing.
            var asm = File.ReadAllText(Path.Combine(dir, "build", "Project.asm"));
            Assert.StartsWith("list p=NY7C520A", asm.TrimStart('\uFEFF'));
            Assert.Contains("#include \"Header\\VALRATRA.h\"", asm);
            Assert.Contains("D_SYS_CLK", asm);
            Assert.Equal(CompileResultCode.GeneralError, result.Result);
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
            Assert.Equal(CompileResultCode.FatalError, result.Result);
            Assert.Contains("Cannot find nyasm tool.", log);
            Assert.Empty(Directory.GetFiles(dir, "*.asm", SearchOption.AllDirectories));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void UnknownOptionStopsBeforeCodeGeneration()
        {
            var log = new List<string>();
            string dir;
            var result = Build(Minimal.Replace("Voltage = 3.0V\n", "Voltage = 3.0V\nColour = Red\n"), "Version = 2.23", log, out dir);
            Assert.NotEqual(CompileResultCode.Success, result.Result);
            Assert.Contains("Unknown option: Colour.", log);
            Assert.Empty(Directory.GetFiles(dir, "*.asm", SearchOption.AllDirectories));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SubroutineCallInInlineBranchOfSubroutineIsReported()
        {
            // A subroutine may not call another one, also not from an inline branch of a
            // conditional, and a conditional without an else branch is walked as well.
            var log = new List<string>();
            string dir;
            var text = Minimal.Replace("PowerOn: PowerOn\n", "PowerOn: Sub1\n\n[Subroutine]\nSub1: r0 = 1 ? {Sub2}\nSub2: r1 = 1\n");
            var result = Build(text, "Version = 2.23", log, out dir);
            Assert.Equal(CompileResultCode.ExceptionError, result.Result);
            Assert.Contains("Invalid subroutine in subroutine.", log);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void NewerAssemblerIsAccepted()
        {
            // 3.0 is newer than the 2.23 the compiler needs, though its minor number is lower.
            var log = new List<string>();
            string dir;
            var result = Build(Minimal, "Version = 3.0", log, out dir);
            Assert.DoesNotContain("Cannot find nyasm tool.", log);
            Assert.True(File.Exists(Path.Combine(dir, "build", "Project.asm")));
            Assert.Equal(CompileResultCode.GeneralError, result.Result);
            Directory.Delete(dir, true);
        }
    }
}
