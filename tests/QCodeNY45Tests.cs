using System;
using System.IO;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Core.Service;
using Xunit;

namespace Quaneno.Tests
{
    /// <summary>
    /// Q-Code projects for an NY4 body, built through QCodeBuilder as the editor's build service
    /// does (its chip service as the body filter), so the NY4/NY5 compiler plug-in runs.
    /// </summary>
    [Collection("NYASM portable install")]
    public class QCodeNY45Tests
    {
        private const string Options = "[Option]\nICBody = NY4B105A\nClient = Quaneno\n";

        private static IBuildingResult Build(string source, out string dir)
        {
            dir = Path.Combine(Path.GetTempPath(), "qcny45-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Song.qc");
            File.WriteAllText(file, source);
            var config = new QCodeBuildConfig
            {
                GenerateChecklist = false,
                ShowNYASMDialog = false,
                PackSpiFlashData = true,
                KeepIntermediateFiles = true,
                BuildingDirectory = dir,
            };
            config.ServiceInstance.Add(new Tuple<Type, object>(typeof(IBodyFilter), new ChipService()));
            // The compiler asks the tool registry for NYASM 2.23 or later, here a portable folder
            // beside the library; its program is not in the tree, so nothing is assembled.
            using (PortableNyasm.Install("Version = 2.23\nExecutableName = nyasm.exe\n"))
            {
                return new QCodeBuilder().Build(file, config);
            }
        }

        [Fact]
        public void MinimalProjectIsCompiledToAssemblerSource()
        {
            string dir;
            var result = Build(Options + "Voltage = 3.0V\n\n[Path]\nPowerOn: PowerOn\n", out dir);

            Assert.DoesNotContain(result.Messages, m => m.Severity == MessageSeverity.Error);
            string asm = Directory.GetFiles(dir, "*.asm", SearchOption.AllDirectories).Single();
            string[] lines = File.ReadAllLines(asm);
            Assert.Equal("list p=NY4B105A,unlockrsvmem,c=off,m=y", lines[0].TrimStart('\uFEFF'));
            Assert.Contains("#include \"_NY4B_REG.h\"", lines);
            // The NY4 config block (pins from the chip profile) is written beside the source.
            Assert.Single(Directory.GetFiles(dir, "*.cb", SearchOption.AllDirectories));
        }

        [Fact]
        public void Ny4pBodyIsCompiledAsNy4b()
        {
            // An NY4P body has ports A and B (its mask profile is NY4B's), so it is built as NY4B.
            string dir;
            var result = Build(Options.Replace("NY4B105A", "NY4P045C") + "Voltage = 3.0V\n\n[Path]\nPowerOn: PowerOn\n", out dir);

            Assert.DoesNotContain(result.Messages, m => m.Severity == MessageSeverity.Error);
            string[] lines = File.ReadAllLines(Directory.GetFiles(dir, "*.asm", SearchOption.AllDirectories).Single());
            Assert.Equal("list p=NY4P045C,unlockrsvmem,c=off,m=y", lines[0].TrimStart('\uFEFF'));
            Assert.Contains("#define NY4B", lines);
            Assert.Single(Directory.GetFiles(dir, "*.cb", SearchOption.AllDirectories));
        }

        [Theory]
        [InlineData("Voltage = 9.9V\n\n[Path]\nPowerOn: PowerOn\n", 4, "Config option value expected")]
        [InlineData("Voltage = 3.0V\n\n[Path]\nPowerOn: Missing\n", 7, "Not found identifier: Missing")]
        [InlineData("Voltage = 3.0V\n\n[Path]\nPowerOn: PowerOn\n  Foo Bar (\n", 8, "Parse error")]
        // A two-word option name of the option table is read as that option, and its value checked.
        [InlineData("Voltage = 3.0V\nPWM Current = Huge\n\n[Path]\nPowerOn: PowerOn\n", 5, "Config option value not recognized")]
        // An assignment no instruction takes, even through the temporary, ends in an error.
        [InlineData("Voltage = 3.0V\n\n[Path]\nPowerOn: Vol = PB\n", 7, "Gen invalid result type")]
        public void ErrorIsReportedAtItsLine(string rest, int line, string text)
        {
            string dir;
            var result = Build(Options + rest, out dir);

            Assert.NotEqual(CompileResultCode.OK, result.Result);
            Assert.Contains(result.Messages, m => m.Severity == MessageSeverity.Error
                && m.Location.StartLine == line && m.Message.Contains(text));
        }

        [Theory]
        // The I/O section's Direction and InputType keys are the pin direction and input mode the
        // NY4/NY5 pin statement reads.
        [InlineData("Voltage = 3.0V\n\n[I/O]\nPA.0 = [Direction: Input, InputType: pull-high, Initial: low, Busy: low]\n\n[Path]\nPowerOn: PowerOn\n")]
        // A number is the data operand the NY4/NY5 subtraction takes.
        [InlineData("Voltage = 3.0V\n\n[Path]\nPowerOn: R4 = R5 - 1\n")]
        // An X register is the 8-bit register those instructions take.
        [InlineData("Voltage = 3.0V\n\n[Path]\nPowerOn: X0 = X1 - 1\n")]
        public void ScriptIsCompiledWithoutError(string rest)
        {
            string dir;
            var result = Build(Options + rest, out dir);

            Assert.DoesNotContain(result.Messages, m => m.Severity == MessageSeverity.Error);
        }

        [Fact]
        public void ConditionalStepsOnOneMacroGetTheirOwnLabels()
        {
            // Two conditional steps branch to the same macro with no macro expansion between
            // them; each inlined copy of the macro needs its own start and end labels.
            string dir;
            var result = Build(Options + "Voltage = 3.0V\n\n[Path]\nPowerOn: R1 = 1 ? Beep, R2 = 1 ? Beep\n\n[Macro]\nBeep: R3 = 1\n", out dir);

            Assert.DoesNotContain(result.Messages, m => m.Severity == MessageSeverity.Error);
            string[] labels = File.ReadAllLines(Directory.GetFiles(dir, "*.asm", SearchOption.AllDirectories).Single())
                .Where(l => l.StartsWith("@@MACRO_BEEP_", StringComparison.OrdinalIgnoreCase) && l.TrimEnd().EndsWith(":"))
                .ToArray();
            Assert.Equal(4, labels.Length);
            Assert.Equal(labels.Length, labels.Distinct(StringComparer.OrdinalIgnoreCase).Count());
        }
    }
}
