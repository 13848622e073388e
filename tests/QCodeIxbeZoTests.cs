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
    /// The IxbeZo (NY5+) Q-Code compiler, run as the editor runs it: 065's QCodeBuilder finds the
    /// compiler through its plugin attribute, with the editor's chip service as body filter. The
    /// compiler first asks for an installed assembler (a portable NYASM folder beside the library);
    /// the tests register one there. The assembler program and the chip's kernel are not in the
    /// tree, so a build ends with the generated assembly source.
    /// </summary>
    [Collection("NYASM portable install")]
    public class QCodeIxbeZoTests : IDisposable
    {
        readonly List<string> folders = new List<string>();

        public void Dispose()
        {
            foreach (var folder in folders.Where(Directory.Exists))
            {
                Directory.Delete(folder, true);
            }
        }

        const string Options = "[Option]\nICBody = NY5Q026A\nClient = Quaneno\nVoltage = 3.0V\n";

        class Run
        {
            public IBuildingResult Result;
            public List<string> Log = new List<string>();
            public string Folder;
            public IEnumerable<string> Errors
            {
                get { return Result.Messages.Where(m => m.Severity == Quaneno.Core.MessageSeverity.Error).Select(m => m.Message); }
            }
        }

        /// <summary>
        /// Builds the script in a fresh project folder with the editor's debug-mode settings (no
        /// built-in kernel, intermediate files kept in the project folder). With install set, an
        /// assembler 2.23 is registered beside the library when none is, and taken away after.
        /// </summary>
        Run Build(string script, bool install = true)
        {
            var run = new Run { Folder = Path.Combine(Path.GetTempPath(), "qc-ixbezo-" + Guid.NewGuid().ToString("N")) };
            folders.Add(run.Folder);
            Directory.CreateDirectory(run.Folder);
            var file = Path.Combine(run.Folder, "demo.qc");
            File.WriteAllText(file, script);
            var created = install && !Directory.Exists(PortableNyasm.Dir);
            if (created)
            {
                Directory.CreateDirectory(PortableNyasm.Dir);
                File.WriteAllText(Path.Combine(PortableNyasm.Dir, "version.txt"), "Version = 2.23\n");
            }
            var builder = new QCodeBuilder();
            builder.LogMessage += m => run.Log.Add(m);
            var config = new QCodeBuildConfig
            {
                UseBuiltinKernel = false,
                KeepIntermediateFiles = true,
                GenerateChecklist = false,
                BuildingDirectory = run.Folder,
            };
            config.ServiceInstance.Add(new Tuple<Type, object>(typeof(IBodyFilter), new ChipService()));
            run.Result = builder.Build(file, config);
            if (created)
            {
                Directory.Delete(PortableNyasm.Dir, true);
            }
            return run;
        }

        [Fact]
        public void MinimalProjectCompilesToAssembly()
        {
            var run = Build(Options + "\n[Path]\nPowerOn: Idle\nIdle: Idle\n");

            Assert.Empty(run.Errors);
            Assert.Equal(CompileResultCode.Success, run.Result.Result);
            var asm = File.ReadAllText(Path.Combine(run.Folder, "build", "demo.asm"));
            Assert.Contains("list p=NY5Q026A", asm);
            Assert.Contains("@@PATH_IDLE:", asm);
        }

        [Fact]
        public void MissingAssemblerStopsTheBuild()
        {
            // Runs only where no assembler is installed beside the library.
            if (Directory.Exists(PortableNyasm.Dir))
            {
                return;
            }
            var run = Build(Options + "\n[Path]\nPowerOn: Idle\nIdle: Idle\n", install: false);

            Assert.Equal(CompileResultCode.CompileError, run.Result.Result);
            Assert.Contains("Nyasm invalid.", run.Log);
            Assert.False(File.Exists(Path.Combine(run.Folder, "build", "demo.asm")));
        }

        [Fact]
        public void ExplicitRampDownDelayIsEmittedInMilliseconds()
        {
            // RAMPDNDELAY is given in microseconds, while D_SYS_RampDnDelay counts milliseconds,
            // as the delay worked out from split voices does: 20000 us gives 20 (0x14).
            var run = Build(Options + "RAMPDNDELAY = 20000\n\n[Path]\nPowerOn: Idle\nIdle: Idle\n");

            Assert.Empty(run.Errors);
            var asm = File.ReadAllLines(Path.Combine(run.Folder, "build", "demo.asm"));
            Assert.Equal(new[] { "D_SYS_RAMPDNDELAY\tEQU\t0x14" }, asm.Where(l => l.ToUpper().Contains("RAMPDN")));
        }

        [Theory]
        [InlineData("[Path]\nPowerOn: Idle\nIdle: Wakeup\nWakeup: Idle\n", "Is local path.")]
        [InlineData("[Path]\nPowerOn: Nowhere\n", "Nowhere")]
        [InlineData("I2cSdaPin = PA.1\n\n[Path]\nPowerOn: Idle\nIdle: Idle\n", "Necessary option missing: I2C_MODE.")]
        public void ScriptFaultsAreReported(string rest, string error)
        {
            var run = Build(Options + rest);

            Assert.Equal(CompileResultCode.CompileError, run.Result.Result);
            Assert.Contains(run.Errors, e => e.Contains(error));
        }

        [Theory]
        [InlineData("tx", null)]
        [InlineData("rx", "Option required e: QOP_RX_IR_DURATION.")]
        public void OnlyInfraredReceiveNeedsTheReceiveDuration(string ir, string error)
        {
            var run = Build(Options + "IR = " + ir + "\n\n[Path]\nPowerOn: Idle\nIdle: Idle\n");

            Assert.Equal(error == null ? new string[0] : new[] { error }, run.Errors);
        }

        [Fact]
        public void NestedCallIsReportedAfterBranchesToASelfLoopingPath()
        {
            // Each branch to P follows P's branch to itself down to the walk's depth limit; the
            // call of S2 through Q after nineteen of them is still seen.
            var branches = string.Join(", ", Enumerable.Repeat("Delay ? P", 19));
            var run = Build(Options + "\n[Path]\nPowerOn: S1, Idle\nIdle: Idle\nP: Delay ? P\nQ: S2\n\n[Subroutine]\nS1: "
                + branches + ", Delay ? Q\nS2: Idle\n");

            Assert.Equal(new[] { "Error E_QC_302." }, run.Errors);
        }

        [Fact]
        public void RegisterNamesResolveInAssignmentsAndComparisons()
        {
            var run = Build(Options + "\n[Path]\nPowerOn: R0 = R1, R0 = 1 ? Idle, Idle\nIdle: Idle\n");

            Assert.Empty(run.Errors);
            var asm = File.ReadAllText(Path.Combine(run.Folder, "build", "demo.asm"));
            Assert.Contains("M_QCI_VARTOVAR\t0x0, R0, R1, 0x0", asm);
            Assert.Contains("M_QCI_JMPVARNEQDAT\t0x0, FG, R0, 0x1, FG, @@PATH_IDLE, 0x0", asm);
        }
    }
}
